/*
 * Serializable settings applied when a new level begins, including coin spawn ranges. LevelData
 * multiplies the enemy VelocityZKof by EnemyVelocityKof after a level finish.
 */
using System;
using UnityEngine;

[Serializable]
public class NewLevelData
{
    [Serializable]
    public class CoinSpawnData
    {
        public float DistanceStart;
        public float DistanceFinish;
        public MKRangeIntValue Count;
        public MKRangeIntValue TurnCount;
    }

    public float FreeDistance;
    public float EnemySpawnDistanceKof;
    public float EnemyVelocityKof; // eneny velocity when a new level
    public CoinSpawnData CoinSpawn;
}
