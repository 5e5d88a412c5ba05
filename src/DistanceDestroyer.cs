/*
 * Removes an object once it is more than 50 units behind the main camera along z, checking only
 * periodically. With ToPool set, the object goes back to the pool; otherwise it is moved to the
 * origin and destroyed half a second later.
 */
using UnityEngine;

public class DistanceDestroyer : MonoBehaviour
{
    private const float k_Distance = 50;
    private const int k_CheckFrameCount = 50;

    public bool ToPool;

    private Transform m_CheckTransform;
    private int m_CheckFrameNow;

    private void OnEnable()
    {
        if (this.m_CheckTransform == null)
            this.m_CheckTransform = Camera.main.transform;

        this.m_CheckFrameNow = k_CheckFrameCount;
    }

    private void Update()
    {
        this.m_CheckFrameNow--;
        // Counting down from 50 and firing below zero means a check every 51 frames.
        if (this.m_CheckFrameNow < 0)
        {
            this.m_CheckFrameNow = k_CheckFrameCount;
            var distance = this.m_CheckTransform.position.z - this.transform.position.z;
            if (distance > k_Distance)
            {
                // Pushes the next check far away so removal isn't repeated; OnEnable resets the
                // countdown.
                this.m_CheckFrameNow = 99999;
                if (this.ToPool)
                {
                    MKObjectPool.Instance.PoolObject(this.gameObject);
                    return;
                }

                this.transform.position = Vector3.zero;
                Destroy(this.gameObject, 0.5f);
            }
        }
    }
}
