/*
 * Serializable enemy tuning, grouped into a spawn start plus RandomVelocity, PlayerFirst and
 * MoveWhenBrickOut settings, mostly given as ranges or chances. InitNewLevel fixes the runtime
 * PlayerPlaceIdNow from the configured PlayerPlaceId, so it has to run before that field is read.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelEnemyData
{
    [Serializable]
    public class PlayerFirstData
    {
        /// <summary>
        /// Runtime value hidden from the Inspector; it is set by InitNewLevel rather than by hand.
        /// </summary>
        [HideInInspector]
        public int PlayerPlaceIdNow;
        public MKRangeIntValue PlayerPlaceId;
        public MKRangeValue SpeedKof;
        public MKRangeValue TimeDelay;
        public MKRangeValue TimeToSpeed;
        public float SpawnNewBotDistance; // dinstance when all spawned bots die
    }

    [Serializable]
    public class RandomVelocityData
    {
        public MKRangeValue VelocityKof;
        public MKRangeValue Delay;
        public MKRangeValue TimeUpdate;
    }

    [Serializable]
    public class MoveWhenBrickOutData
    {
        public MKRangeValue DistanceStart;
        public MKChanceValue IgnoreSafePlace;
    }

    public MKRangeValue SpawnStart;
    public RandomVelocityData RandomVelocity;
    public PlayerFirstData PlayerFirst;
    public MoveWhenBrickOutData MoveWhenBrickOut;

    public void InitNewLevel()
    {
        // Stores whatever PlayerPlaceId.Value yields at this moment, so later reads of
        // PlayerPlaceIdNow see one fixed value for the level.
        this.PlayerFirst.PlayerPlaceIdNow = this.PlayerFirst.PlayerPlaceId.Value;
    }

}
