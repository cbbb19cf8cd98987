using UnityEngine;

/// <summary>
/// Sends the ball to the level's other portal: the maze turns so that portal stands straight
/// under the ball, and the ball is put just inside that portal's ring.
/// </summary>
public class Portal : MonoBehaviour
{
    /// <summary>
    /// How far inside the other portal's ring the ball comes out, so it does not enter it again.
    /// </summary>
    private const float exitDepth = 3f;

    private GameObject _ball;
    private MazeMovement _maze;

    public void SetUpBall(GameObject goBall, MazeMovement maze)
    {
        _ball = goBall;
        _maze = maze;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Transform centre = _maze.transform;
        Portal other = null;
        for (int i = 0; i < centre.childCount; i++)
        {
            Portal p = centre.GetChild(i).GetComponent<Portal>();
            if (p != null && p != this && p.gameObject.activeInHierarchy)
            {
                other = p;
                break;
            }
        }
        if (other == null)
        {
            return;
        }
        Vector3 toBall = _ball.transform.position - centre.position;
        float ballAngle = Mathf.Atan2(-toBall.x, toBall.y) * Mathf.Rad2Deg;
        Vector3 local = other.transform.localPosition;
        float otherAngle = Mathf.Atan2(-local.x, local.y) * Mathf.Rad2Deg;
        centre.rotation = Quaternion.Euler(0f, 0f, ballAngle - otherAngle);
        float radius = new Vector2(local.x, local.y).magnitude - exitDepth;
        Vector3 exit = centre.position + Quaternion.Euler(0f, 0f, ballAngle) * new Vector3(0f, radius, 0f);
        _ball.transform.position = new Vector3(exit.x, exit.y, _ball.transform.position.z);
    }
}
