using UnityEngine;

[System.Serializable]
public class MKRangeIntValue
{
    public int Min;
    public int Max;

    public int Value { get { return Random.Range(this.Min, this.Max + 1); } }
}
