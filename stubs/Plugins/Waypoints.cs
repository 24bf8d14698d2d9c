// Stand-in for the Simple Waypoint System: a PathManager holds the waypoints; hoMove walks its
// object along them at a speed, waits StopAtPoint[i] seconds at waypoint i, sends the message the
// scene set for that waypoint, and loops.
using UnityEngine;

public class PathManager : MonoBehaviour
{
    public Transform[] waypoints;
}

public class hoMove : MonoBehaviour
{
    public float speed = 5f;
    public string[] messages;
    public float[] StopAtPoint;
    public int currentPoint;

    PathManager pathContainer;
    int nextPoint;
    bool moving;
    float waiting;

    public void SetPath(PathManager path)
    {
        pathContainer = path;
        StopAtPoint = new float[path.waypoints.Length];
        nextPoint = 0;
    }

    public void StartMove() { moving = true; }

    public void Stop() { moving = false; }

    void Update()
    {
        if (!moving || pathContainer == null)
            return;
        if (waiting > 0f)
        {
            waiting -= Time.deltaTime;
            return;
        }
        Vector3 target = pathContainer.waypoints[nextPoint].position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (transform.position == target)
        {
            currentPoint = nextPoint;
            waiting = StopAtPoint[currentPoint];
            nextPoint = (currentPoint + 1) % pathContainer.waypoints.Length;
            if (messages != null && currentPoint < messages.Length && !string.IsNullOrEmpty(messages[currentPoint]))
                SendMessage(messages[currentPoint]);
        }
    }
}
