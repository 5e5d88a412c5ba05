using UnityEngine;

public class EnemyBox : MonoBehaviour
{
    public MeshColor MeshColor;

    private int m_ColorIndex;

    public int GridIndexX { get { return GameConfiguration.Instance.Grid.GetIndexX(this.transform.position.x); } }
    public int ColorIndex { get { return this.m_ColorIndex; } }

    private void OnEnable()
    {
        StartCoroutine(this.initColorCoroutine());
    }

    private System.Collections.IEnumerator initColorCoroutine()
    {
        yield return new WaitForEndOfFrame();
        this.m_ColorIndex = GameConfiguration.Instance.Color.GetRandomUsedSnake();
        this.MeshColor.SetColor(GameConfiguration.Instance.Color.SnakeColors[this.m_ColorIndex]);
    }
}
