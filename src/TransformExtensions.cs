/*
 * Destroys every child of a transform, walking from the last index down to the first.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void RemoveAllChild(this Transform i_Transform)
    {
        for (int i = i_Transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(i_Transform.GetChild(i).gameObject);
        }
    }
}
