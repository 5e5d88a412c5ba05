using UnityEngine;

[System.Serializable]
public class MKRangeValue
{
    public float Min;
    public float Max;

    public float Value { get { return Random.Range(this.Min, this.Max); } }

    public MKRangeValue Clone()
    {
        return new MKRangeValue() { Min = this.Min, Max = this.Max };
    }
}
