/*
 * Makes balls follow the head's recorded path. SnakeUpdated appends the head position, and
 * GetPoint samples the path i_Distance back, ignoring the ball index.
 */
using UnityEngine;



public class MovementLine : MovementBase
{
    private PathData m_PathData;



    public MovementLine(Snake i_Snake) : base(i_Snake)
    {
        this.m_PathData = new PathData();

        // Seeds the path with a straight segment extending 20 units behind the starting head
        // position.
        this.m_PathData.AddFirstPoint(new Vector3(this.m_Snake.transform.position.x, this.m_Snake.transform.position.y, this.m_Snake.transform.position.z - 20));
        this.m_PathData.AddPoint(this.m_Snake.transform.position);
    }



    public override MovementType TypeMovement { get { return MovementType.Line; } }



    public override void SnakeUpdated()
    {
        base.SnakeUpdated();
        this.m_PathData.AddPoint(this.m_Snake.transform.position);
    }
    public override void BallUpdate()
    {
        base.BallUpdate();
    }
    public override Vector3 GetPoint(int i_Index, float i_Distance)
    {
        return this.m_PathData.GetPointBack(i_Distance);
    }
}
