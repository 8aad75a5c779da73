using UnityEngine;
using System.Collections.Generic;

/// <summary>A line through points given in its object's local space.</summary>
public class LinePath : MonoBehaviour
{
    [SerializeField] private List<Vector3> points;

    public int PointCount { get { return points.Count; } }

    public Vector3 GetPoint(int index)
    {
        return transform.TransformPoint(points[index]);
    }
}
