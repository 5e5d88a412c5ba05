/*
 * Sets the shared mesh's bounds extents to (1000, 1000, 0), keeping the center; every object using
 * that mesh sees it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetBounds : MonoBehaviour 
{
    public void SetBoundsFunc() 
    {
        MeshFilter l_meshFilter = gameObject.GetComponent<MeshFilter>();
        Bounds l_bound = l_meshFilter.sharedMesh.bounds;
        Debug.Log(l_bound.extents);
        l_bound.extents = (Vector3.up + Vector3.right) * 1000f;
        l_meshFilter.sharedMesh.bounds = l_bound;
        
    }
}
