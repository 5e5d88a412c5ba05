/*
 * Links one ball to its snake: Init sets the owner and colours the mesh, and trigger contacts are
 * handed to that snake to handle.
 */
using UnityEngine;



public class SnakeBall : MonoBehaviour
{
    public delegate void SnakeBallHitListener(SnakeBall i_SnakeBall, Collider i_Collider);
    public static event SnakeBallHitListener SnakeBallHitListeners = delegate { };

    public MeshColor MeshColor;

    private Snake m_Snake;



    public Snake Snake { get { return this.m_Snake; } }
    /// <summary>
    /// True only for the ball at index 0 of its snake's list, so the head role passes on when that
    /// ball is removed.
    /// </summary>
    public bool IsFirstBall { get { return this.m_Snake != null && this.m_Snake.BallCount > 0 && this.m_Snake.SnakeBalls[0] == this; } }



    public void Init(Snake i_Snake)
    {
        this.m_Snake = i_Snake;
        this.MeshColor.SetColor(GameConfiguration.Instance.Color.SnakeColors[i_Snake.ColorIndex]);
    }

    public void Hit(Collider i_Collider)
    {
        SnakeBallHitListeners(this, i_Collider);
    }



    void OnTriggerEnter(Collider other)
    {
        // A ball that Init has not yet given a snake ignores triggers.
        if (this.m_Snake != null)
        {
            this.m_Snake.BallTriggerEnter(this, other);
        }
    }
}
