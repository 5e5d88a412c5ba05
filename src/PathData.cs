/*
 * Records a moving point's path as a list of positions plus the length of each segment between
 * them, keeping only about the last 100 units. AddFirstPoint must be called once before AddPoint,
 * which appends a point and drops the oldest segment when the stored length runs over. GetPoint
 * measures a distance forward from the oldest stored point and GetPointBack measures backward from
 * the newest. Both walk the segments and interpolate within one of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathData
{
    private const float k_MaxDistance = 100.0f;
    private List<Vector3> m_Positions;
    /// <summary>
    /// Segment i joins m_Positions[i] and m_Positions[i + 1], so this list holds one entry fewer
    /// than m_Positions.
    /// </summary>
    private List<float> m_Distances;
    private float m_Distance;

    // Properties
    public float Distance { get { return this.m_Distance; } }

    // Constructors
    public PathData()
    {
        this.m_Positions = new List<Vector3>();
        this.m_Distances = new List<float>();
    }

    // Methods
    public void AddFirstPoint(Vector3 i_FirstPoint)
    {
        this.m_Positions.Add(i_FirstPoint);
    }

    public void AddPoint(Vector3 i_Point)
    {
        float l_distance = (i_Point - this.m_Positions[this.m_Positions.Count - 1]).magnitude;

        this.m_Positions.Add(i_Point);
        this.m_Distances.Add(l_distance);
        this.m_Distance += l_distance;

        // Drops at most one oldest segment per call, and only when the rest would still exceed
        // k_MaxDistance; with unit steps the window settles at 101 units.
        if(this.m_Distance - this.m_Distances[0] > PathData.k_MaxDistance)
        {
            this.m_Distance -= this.m_Distances[0];
            this.m_Distances.RemoveAt(0);
            this.m_Positions.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns the point i_Distance back along the path from the newest point. With a newest
    /// segment of 2 units and i_Distance 0.5, it lies a quarter of the way toward the previous
    /// point. A zero-length segment never matches, because the running total does not grow there.
    /// Beyond the stored length the result is Vector3.zero.
    /// </summary>
    public Vector3 GetPointBack(float i_Distance)
    {
        float l_distanceTotal = 0.0f;

        for(int i = this.m_Distances.Count - 1; i >= 0; i--)
        {
            l_distanceTotal += this.m_Distances[i];

            if(i_Distance < l_distanceTotal)
            {
                return Vector3.Lerp(this.m_Positions[i + 1], this.m_Positions[i], (i_Distance - (l_distanceTotal - this.m_Distances[i])) / this.m_Distances[i]);
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Same walk as GetPointBack but starting from the oldest point; with segments 3 and 4 long,
    /// i_Distance 5 lands halfway along the second one.
    /// </summary>
    public Vector3 GetPoint(float i_Distance)
    {
        float l_distanceTotal = 0.0f;

        for(int i=0;i<this.m_Distances.Count;i++)
        {
            l_distanceTotal += this.m_Distances[i];

            if(i_Distance < l_distanceTotal)
            {
                return Vector3.Lerp(this.m_Positions[i], this.m_Positions[i + 1], (i_Distance - (l_distanceTotal - this.m_Distances[i])) / this.m_Distances[i]);
            }
        }
            
        return Vector3.zero;
    }
}
