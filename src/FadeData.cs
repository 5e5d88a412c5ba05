/*
 * Serializable fade settings holding a time, an alpha and a color.
 */
using UnityEngine;

[System.Serializable]
public class FadeData
{
    public float Time;
    public float Alpha;
    public Color Color;
}
