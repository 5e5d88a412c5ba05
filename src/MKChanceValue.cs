using UnityEngine;

[System.Serializable]
public class MKChanceValue
{
    [Range(0f, 1f)]
    public float Chance;

    public bool Value { get { return Random.value < this.Chance; } }

    public MKChanceValue Clone()
    {
        return new MKChanceValue() { Chance = this.Chance };
    }
}
