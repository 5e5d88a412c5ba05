/*
 * Holds coin tuning: the coin prefab, a range for the coin grant count, and the pickup effect
 * prefab with its time range.
 */
using UnityEngine;

[System.Serializable]
public class CoinData
{
    public GameObject CoinPrefab;
    public MKRangeIntValue CoinGrantCount;
    public PickupAnimationData PickupAnimation;

    [System.Serializable]
    public class PickupAnimationData
    {
        public GameObject CoinPickupPrefab;
        public MKRangeValue Time;
    }
}
