using UnityEngine;

public class MeshColor : MonoBehaviour
{
    public MeshRenderer MeshRenderer;

    public void SetColor(Color i_Color)
    {
        this.MeshRenderer.material.color = i_Color;
    }
}
