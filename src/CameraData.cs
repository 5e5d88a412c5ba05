/*
 * Holds the camera zoom tuning for boosting and for ball count.
 */
using UnityEngine;

[System.Serializable]
public class CameraData
{
    public CameraZoomBallCountData CameraZoomBallCount;
    public CameraZoomBoostData CameraZoomBoost;
    
    [System.Serializable]
    public class CameraZoomBallCountData
    {
        public bool IsWork;
        public float ZoomTime;
        public int ZoomBallStart;
        public float ZoomMultiple;
        public float ZoomMax;

        /// <summary>
        /// Multiplies by ZoomMultiple once for each ball above ZoomBallStart, capped at ZoomMax:
        /// with a start of 5, a multiple of 1.1 and 7 balls the result is 1.21. Returns 1 when
        /// disabled or at or below the start.
        /// </summary>
        public float GetZoom(int i_BallCount)
        {
            float zoom = 1f;

            if (i_BallCount > ZoomBallStart && IsWork)
            {
                for (int i = ZoomBallStart; i < i_BallCount; i++)
                {
                    zoom *= ZoomMultiple;
                }

                zoom = Mathf.Min(zoom, ZoomMax);
            }

            return zoom;
        }
    }

    [System.Serializable]
    public class CameraZoomBoostData
    {
        public bool IsWork;
        public float ZoomTime;
        public float Zoom;
    }
}
