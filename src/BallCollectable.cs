/*
 * A pickup ball that takes a random snake color when enabled and reports snake contact through a
 * static event. A collider tagged Snake entering its trigger raises BallPickupListeners.
 * PickupFinish then plays a colored particle and a sound, and either pools or destroys the ball.
 */
using UnityEngine;



public class BallCollectable : MonoBehaviour
{
    public delegate void BallPickupListener(BallCollectable i_BallCollectable, Collider i_Collider);
    /// <summary>
    /// Starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public static event BallPickupListener BallPickupListeners = delegate { };

    public GameObject PickUpParticlePrefab;
    public MeshColor MeshColor;
    public bool ToPool;

    private bool m_IsCanPickup;
    private int m_ColorIndex;



    public int ColorIndex { get { return this.m_ColorIndex; } }



    private void OnEnable()
    {
        // Reset on every enable, so a pooled ball can be picked up again when it is reused.
        this.m_IsCanPickup = true;
        StartCoroutine(this.initColorCoroutine());
    }



    private System.Collections.IEnumerator initColorCoroutine()
    {
        // Until the end of the frame, ColorIndex keeps its previous value, which is 0 on first
        // use.
        yield return new WaitForEndOfFrame();
        this.m_ColorIndex = GameConfiguration.Instance.Color.GetRandomUsedSnake();
        this.MeshColor.SetColor(GameConfiguration.Instance.Color.SnakeColors[this.m_ColorIndex]);
    }



    public void PickupFinish()
    {
        // Makes the particle, sound and removal run once per activation, even if PickupFinish is
        // called twice.
        if (this.m_IsCanPickup == true)
        {
            this.m_IsCanPickup = false;

            GameObject l_Particle_GO = MKObjectPool.Instance.GetObjectForType(this.PickUpParticlePrefab);
            ParticleSystem l_Particle = l_Particle_GO.GetComponent<ParticleSystem>();

            l_Particle_GO.transform.position = this.transform.position;
            ParticleSystem.MainModule l_MainModule = l_Particle.main;
            l_MainModule.startColor = GameConfiguration.Instance.Color.SnakeColors[this.m_ColorIndex];
            l_Particle_GO.SetActive(true);

            MKAudioManager.Instance.PlaySound("BallPickup", GameConfiguration.Instance.AudioData.GetVolume(this.transform.position));

            if (this.ToPool == true)
            {
                MKObjectPool.Instance.PoolObject(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }



    void OnTriggerEnter(Collider other)
    {
        // The flag stops further events after PickupFinish has cleared it.
        if (other.CompareTag("Snake") && this.m_IsCanPickup == true)
        {
            BallPickupListeners(this, other);
        }
    }
}
