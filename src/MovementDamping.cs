/*
 * Places each ball i_Distance behind the snake in z while its x eases toward the ball ahead. Ball
 * 0 follows the head's x exactly.
 */
using UnityEngine;



public class MovementDamping : MovementBase
{
    private SnakeData.MovementData.DampingData m_Damping;



    public MovementDamping(Snake i_Snake) : base(i_Snake)
    {
        this.m_Damping = GameConfiguration.Instance.Snake.Movement.Damping;
    }



    public override MovementType TypeMovement { get { return MovementType.Damping; } }



    public override Vector3 GetPoint(int i_Index, float i_Distance)
    {
        Vector3 l_Pos = this.m_Snake.SnakeBalls[i_Index].transform.position;

        if (i_Index == 0)
        {
            l_Pos.Set(this.m_Snake.transform.position.x, l_Pos.y, this.m_Snake.transform.position.z - i_Distance);
        }
        else
        {
            // The lerp step depends on frame time through Damping * deltaTime.
            l_Pos.Set(Mathf.Lerp(l_Pos.x, this.m_Snake.SnakeBalls[i_Index - 1].transform.position.x, this.m_Damping.Damping * Time.deltaTime), l_Pos.y, this.m_Snake.transform.position.z - i_Distance);

            // Clamps the lag, e.g. MaxXDelta 0.5, previous x 2 and lerped x 2.8 give 2.5.
            if (Mathf.Abs(l_Pos.x - this.m_Snake.SnakeBalls[i_Index - 1].transform.position.x) > this.m_Damping.MaxXDelta)
            {
                l_Pos.Set(this.m_Snake.SnakeBalls[i_Index - 1].transform.position.x + (l_Pos.x - this.m_Snake.SnakeBalls[i_Index - 1].transform.position.x > 0 ? this.m_Damping.MaxXDelta : -this.m_Damping.MaxXDelta), l_Pos.y, l_Pos.z);
            }
        }

        return l_Pos;
    }
}
