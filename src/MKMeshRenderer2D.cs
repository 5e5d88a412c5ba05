using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MKMeshRenderer2D : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
	}
}
