/*
 * Serializable snake settings: how the balls follow the head, how many balls a snake starts with,
 * and how far apart the balls are spaced.
 */
using UnityEngine;

[System.Serializable]
public class SnakeData
{
    [System.Serializable]
    public class MovementData
    {
        [System.Serializable]
        public class DampingData
        {
            public float Damping;
            public float MaxXDelta;
        }

        public MovementBase.MovementType Type;
        public DampingData Damping;
    }

    public MovementData Movement;
    public int StartBallCount;
    public float BallDistance;
    public float VelocityX;
}
