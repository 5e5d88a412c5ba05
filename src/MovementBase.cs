/*
 * Base ball-placement strategy holding the owning Snake. Subclasses override GetPoint and the
 * per-frame hooks; the base versions do nothing or return Vector3.zero.
 */
using UnityEngine;



public class MovementBase
{
    public enum MovementType
    {
        Damping,
        Line
    }



    protected Snake m_Snake;



    public MovementBase(Snake i_Snake)
    {
        this.m_Snake = i_Snake;
    }



    public virtual MovementType TypeMovement { get { return MovementType.Damping; } }



    public virtual void SnakeUpdated() { }
    public virtual void BallUpdate() { }

    public virtual Vector3 GetPoint(int i_Index, float i_Distance)
    {
        return Vector3.zero;
    }
}
