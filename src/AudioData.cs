/*
 * Volume fades from 1 to 0 as a position's z lead over the player goes from Volume.Min to
 * Volume.Max.
 */
using UnityEngine;

[System.Serializable]
public class AudioData
{
    public MKRangeValue Volume;

    public float GetVolume(Vector3 i_Position)
    {
        return Mathf.Lerp(1f, 0f, (i_Position.z - PlayerSnake.PlayerPosition.z - Volume.Min) / (Volume.Max - Volume.Min));
    }
}
