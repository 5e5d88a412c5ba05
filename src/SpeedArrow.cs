/*
 * Speed pad with a scrolling texture. Init copies the mesh and scales its v coordinates by
 * UVScale, then Update shifts them by AnimationSpeed per second. A collider tagged Snake raises
 * the static SpeedActivateListeners event.
 */
using UnityEngine;



public class SpeedArrow : MonoBehaviour
{
    public delegate void SpeedActivateListener(SpeedArrow i_SpeedArrow, Collider i_Collider);
    public static event SpeedActivateListener SpeedActivateListeners = delegate { };

    public float AnimationSpeed;
    public float UVScale;
    public MeshFilter MeshFilter;

    private Mesh m_Mesh;
    private Vector2[] m_UVs;



    private void Start()
    {
        this.Init();
    }
    private void Update()
    {
        for (int i = 0; i < this.m_UVs.Length; i++)
        {
            this.m_UVs[i].y += this.AnimationSpeed * Time.deltaTime;
        }
        this.m_Mesh.uv = this.m_UVs;
    }



    public void Init()
    {
        // Copying first keeps the UV edits off the mesh asset other arrows share.
        this.MeshFilter.sharedMesh = Instantiate(this.MeshFilter.sharedMesh);
        this.m_Mesh = this.MeshFilter.sharedMesh;
        this.m_UVs = this.m_Mesh.uv;

        for (int i = 0; i < this.m_UVs.Length; i++)
        {
            this.m_UVs[i].y *= this.UVScale;
        }
        this.m_Mesh.uv = this.m_UVs;
    }



    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Snake"))
        {
            SpeedActivateListeners(this, other);
        }
    }
}
