/*
 * Blinking arrow strip. A coroutine started in Start steps through MeshColors every TimeBlink
 * seconds. The active mesh is raised 0.01 and colored ColorBlink, while the others get
 * ColorNormal.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class SpeedArrow03 : MonoBehaviour
{
    public delegate void SpeedActivateListener(SpeedArrow i_SpeedArrow, Collider i_Collider);
    public static event SpeedActivateListener SpeedActivateListeners = delegate { };

    public List<MeshColor> MeshColors;
    public AnimationData Animation;

    private int m_MeshActiveIndex;
    private float m_NormalYPos;
    private float m_ActiveYPos;



    [Serializable]
    public class AnimationData
    {
        public float TimeBlink;
        public Color ColorBlink;
        public Color ColorNormal;
    }



    private void Start()
    {
        if (this.MeshColors.Count > 0)
        {
            // Every mesh takes the first mesh's initial y, so differing starting heights are
            // overwritten on the first step.
            this.m_NormalYPos = this.MeshColors[0].transform.localPosition.y;
            this.m_ActiveYPos = this.m_NormalYPos + 0.01f;
            // -1 because each step increments before use, so the first step lights index 0.
            this.m_MeshActiveIndex = -1;

            StartCoroutine(this.animationStepCoroutine());
        }
    }



    private IEnumerator animationStepCoroutine()
    {
        this.m_MeshActiveIndex++;

        // Wraps after the last mesh, e.g. with three meshes the order is 0, 1, 2, 0.
        if (this.m_MeshActiveIndex >= this.MeshColors.Count)
        {
            this.m_MeshActiveIndex = 0;
        }

        for (int i = 0; i < this.MeshColors.Count; i++)
        {
            this.MeshColors[i].transform.localPosition = new Vector3(this.MeshColors[i].transform.localPosition.x, i == this.m_MeshActiveIndex ? this.m_ActiveYPos : this.m_NormalYPos, this.MeshColors[i].transform.localPosition.z);
            this.MeshColors[i].SetColor(i == this.m_MeshActiveIndex ? this.Animation.ColorBlink : this.Animation.ColorNormal);
        }

        yield return new WaitForSeconds(this.Animation.TimeBlink);

        // Restarts itself instead of looping, so the cycle runs until the object is disabled or
        // destroyed.
        StartCoroutine(this.animationStepCoroutine());
    }



    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Snake"))
        {
        }
    }
}
