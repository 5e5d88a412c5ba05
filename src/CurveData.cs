/*
 * Keeps the bend on/off setting in PlayerPrefs, with the inspector value as the default, and
 * carries the tuning for a curve animation.
 */
using UnityEngine;

[System.Serializable]
public class CurveData
{
    private const string k_IsWork = "CurveData.IsWork";

    [SerializeField]
    private bool m_IsWork;
    public AnimationData Animation;

    public bool IsWork
    {
        get
        {
            return PlayerPrefs.GetInt(k_IsWork, m_IsWork ? 1 : 0) == 1;
        }
        set
        {
            // Nothing is saved or refreshed when the value is unchanged. Otherwise the
            // BendControllerRadial found in the scene, if there is one, is told to refresh its
            // shader data.
            if (value != IsWork)
            {
                PlayerPrefs.SetInt(k_IsWork, value ? 1 : 0);

                SnakeEater.BendControllerRadialHorizontal bendControllerRadial =
                    GameObject.FindObjectOfType<SnakeEater.BendControllerRadialHorizontal>();

                if (bendControllerRadial != null)
                {
                    bendControllerRadial.UpdateAllShaderData();
                }
            }
        }
    }

    [System.Serializable]
    public class AnimationData
    {
        public bool IsWork;
        public MKRangeValue PlusValue;
        public MKRangeValue MinusValue;
        public MKRangeValue Delay;
        public MKRangeValue TimeAnimation;
    }
}
