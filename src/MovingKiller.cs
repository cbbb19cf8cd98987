using UnityEngine;

/// <summary>
/// A hazard that swings back and forth along its ring, as a child of the maze centre so it also
/// turns with the maze.
/// </summary>
public class MovingKiller : MonoBehaviour
{
    /// <summary>
    /// Degrees each way from the place it was set up at, and seconds for one swing there and back.
    /// </summary>
    public float swingAngle = 10f;
    public float swingTime = 2f;

    private float baseAngle;
    private float radius;

    public void Setup(Vector3 pos, GameObject goMazeCentre)
    {
        transform.SetParent(goMazeCentre.transform);
        transform.position = pos;
        Vector3 local = transform.localPosition;
        baseAngle = Mathf.Atan2(-local.x, local.y) * Mathf.Rad2Deg;
        radius = new Vector2(local.x, local.y).magnitude;
    }

    void Update()
    {
        float angle = baseAngle + swingAngle * Mathf.Sin(Time.time * 2f * Mathf.PI / swingTime);
        Quaternion turn = Quaternion.Euler(0f, 0f, angle);
        transform.localPosition = turn * new Vector3(0f, radius, transform.localPosition.z);
        transform.localRotation = turn;
    }
}
