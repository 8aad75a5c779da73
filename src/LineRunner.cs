/*
 * Moves this object along line paths by handing the work to a LinePathAgent. Each frame, Update
 * eases the rotation toward the agent's Orientation and then calls Move. Pause sets the agent's
 * speed to zero but keeps the stored speed, so Resume can restore it.
 */
using UnityEngine;

public class LineRunner : MonoBehaviour
{
    [SerializeField]
    private LinePathAgent linePathAgent;
    [SerializeField]
    private float speed = 1;

    private void Awake()
    {
        linePathAgent.SetSpeed(speed);
    }

    private void Update()
    {
        // Using Time.deltaTime as the Lerp factor turns the object gradually; at 60 fps each frame
        // closes about 1/60 of the remaining angle.
        transform.rotation = Quaternion.Lerp(transform.rotation, linePathAgent.Orientation,Time.deltaTime);
        
        linePathAgent.Move();
        
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
        // Because the agent is updated immediately, calling this while paused also restarts
        // movement.
        linePathAgent.SetSpeed(speed);
    }

    public void SetLinePath(LinePath linePath)
    {
        linePathAgent.AddLinePath(linePath);
        linePathAgent.UpdatePosition();
        // Snaps the rotation rather than easing it, so the object starts aligned with the new
        // path.
        transform.rotation = linePathAgent.Orientation;
    }

    public void AddLinePath(LinePath linePath)
    {
        linePathAgent.AddLinePath(linePath);
    }

    public void AddLinePathAtBack(LinePath linePath)
    {
        linePathAgent.AddLinePathAtBack(linePath);
    }

    public void RemoveLinePath(LinePath linePath)
    {
        linePathAgent.RemoveLinePath(linePath);
    }

    public void ClearPath()
    {
        linePathAgent.ClearPath();
    }

    public void UpdatePosition()
    {
        linePathAgent.UpdatePosition();
    }

    public int GetPassedSegments()
    {
        return linePathAgent.Index;
    }

    public float GetSpeed()
    {
        return speed;
    }

    public void Pause()
    {
        linePathAgent.SetSpeed(0);
    }

    public void Resume()
    {
        linePathAgent.SetSpeed(speed);
    }
}
