using DG.Tweening;
using UnityEngine;

/// <summary>
/// The player's control, on the maze centre: a drag turns the maze under the ball, a tap makes the
/// ball jump, and the ball touching the centre completes the level.
/// </summary>
public class MazeMovement : MonoBehaviour
{
    public GameSceneManager _scene;
    public BallMovement ball;

    public bool freezeControls;

    /// <summary>
    /// World units the finger covers for each pixel it moves.
    /// </summary>
    public float unitsPerPixel = 0.1f;

    public Sprite CentreBlue;
    public Sprite CentreBrown;
    public Sprite CentreGray;
    public Sprite CentreGreen;
    public Sprite CentreRed;

    private float lastTouchX;
    private bool turned;
    private Tween levelupTween;

    void Update()
    {
        if (freezeControls || _scene.gameOver || _scene.gamePaused)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            _scene.GameStarted();
            lastTouchX = Input.mousePosition.x;
            turned = false;
        }
        else if (Input.GetMouseButton(0))
        {
            float moved = Input.mousePosition.x - lastTouchX;
            lastTouchX = Input.mousePosition.x;
            if (moved != 0f)
            {
                Turn(-moved * unitsPerPixel);
            }
        }
        else if (Input.GetMouseButtonUp(0) && !turned)
        {
            ball.Jump();
        }
    }

    /// <summary>
    /// distance is how far the maze surface under the ball moves, positive when the maze's top
    /// moves left, so the ball rolls right along it. A wall on that side refuses the turn.
    /// </summary>
    private void Turn(float distance)
    {
        turned = true;
        if (distance > 0f ? ball.isBlockedRight() : ball.isBlockedLeft())
        {
            return;
        }
        float radius = new Vector2(ball.transform.position.x - transform.position.x, ball.transform.position.y - transform.position.y).magnitude;
        if (radius > 0f)
        {
            transform.Rotate(0f, 0f, distance / radius * Mathf.Rad2Deg);
        }
        ball.RotateBallWithMaze(distance);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!freezeControls)
        {
            _scene.LevelCompleted();
        }
    }

    /// <summary>
    /// colour is 0 blue, 1 brown, 2 gray, 3 green, 4 red, from RingData.GetLevelColour.
    /// </summary>
    public void SetupCentreColour(int colour)
    {
        Sprite[] sprites = { CentreBlue, CentreBrown, CentreGray, CentreGreen, CentreRed };
        if (colour >= 0 && colour < sprites.Length)
        {
            GetComponent<SpriteRenderer>().sprite = sprites[colour];
        }
    }

    public void LevelupAnimationStart()
    {
        levelupTween = transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    public void LevelupAnimationStop()
    {
        levelupTween.Kill();
        transform.DOScale(1f, 0f);
    }
}
