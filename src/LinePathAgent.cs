using UnityEngine;
using System.Collections.Generic;

/// <summary>Moves its object along the queued line paths at its speed, into the next path at the end of one.</summary>
public class LinePathAgent : MonoBehaviour
{
    private readonly List<LinePath> paths = new List<LinePath>();
    /// <summary>
    /// current indexes paths; line is the segment from point line to point line + 1; along is the
    /// distance already covered on that segment.
    /// </summary>
    private int current;
    private int line;
    private float along;
    private float speed;

    /// <summary>The paths passed since the path was cleared.</summary>
    public int Index { get; private set; }

    /// <summary>Facing along the current line.</summary>
    public Quaternion Orientation
    {
        get
        {
            // With no path, or fewer than two points, the agent keeps its own rotation.
            if (current >= paths.Count || paths[current].PointCount < 2)
            {
                return transform.rotation;
            }
            LinePath path = paths[current];
            // At a path's last point, the final segment gives the facing.
            int from = line < path.PointCount - 2 ? line : path.PointCount - 2;
            return Quaternion.LookRotation(path.GetPoint(from + 1) - path.GetPoint(from));
        }
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    public void Move()
    {
        // At a speed of 10 and a frame of 1/30 s, the step is about 0.33 units. One step can cross
        // several lines and paths, carrying what is left of it over.
        float step = speed * Time.deltaTime;
        while (step > 0 && current < paths.Count)
        {
            LinePath path = paths[current];
            if (line >= path.PointCount - 1)
            {
                if (current + 1 >= paths.Count)
                {
                    // At the end of the last path the agent stays on the final point, and the rest
                    // of the step is dropped.
                    break;
                }
                current++;
                line = 0;
                along = 0;
                Index++;
                continue;
            }
            float left = Vector3.Distance(path.GetPoint(line), path.GetPoint(line + 1)) - along;
            // A step exactly as long as what is left lands on the start of the next line.
            if (step < left)
            {
                along += step;
                step = 0;
            }
            else
            {
                step -= left;
                line++;
                along = 0;
            }
        }
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        if (current < paths.Count)
        {
            LinePath path = paths[current];
            Vector3 start = path.GetPoint(line);
            // At the last point the direction is zero, so the agent sits on that point.
            Vector3 direction = line < path.PointCount - 1 ? (path.GetPoint(line + 1) - start).normalized : Vector3.zero;
            transform.position = start + direction * along;
        }
    }

    public void AddLinePath(LinePath linePath)
    {
        paths.Add(linePath);
    }

    public void AddLinePathAtBack(LinePath linePath)
    {
        paths.Insert(0, linePath);
        // Putting a path in front moves the current one up an index, so the agent stays on the
        // same path. With nothing before it, current stays 0.
        if (paths.Count > 1)
        {
            current++;
        }
    }

    public void RemoveLinePath(LinePath linePath)
    {
        int index = paths.IndexOf(linePath);
        if (index < 0)
        {
            return;
        }
        paths.RemoveAt(index);
        // When the current path is removed, the agent restarts at the start of the path that moves
        // into its place. Index is left unchanged either way.
        if (index < current)
        {
            current--;
        }
        else if (index == current)
        {
            line = 0;
            along = 0;
        }
    }

    public void ClearPath()
    {
        paths.Clear();
        current = 0;
        line = 0;
        along = 0;
        Index = 0;
    }
}
