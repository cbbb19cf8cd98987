/*
 * Drives the player ball's grounded, jumping, shield and death state, and turns collisions with
 * maze, kill, key and shield objects into calls on GameSceneManager. Collision callbacks set
 * isGrounded, which Jump requires before it sets isJumping, and Update clears isJumping once the
 * ball starts to fall. Update also times the shield out and reports the ball's height to the scene
 * every frame. RotateBallWithMaze spins the ball image and passes each distance to AddTrail.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallMovement : MonoBehaviour
{
    public GameObject goGroundCheck;
    public GameObject goWallLeftCheck;
    public GameObject goWallRightCheck;

    public bool isGrounded;

    public GameSceneManager _scene;
    public bool isJumping;
    public bool isShielded;
    public bool isKilled;
    public bool isDeactivate;

    /// <summary>
    /// Seconds the shield lasts from pickup; shieldDeactivateDelay is how long before that end the
    /// shields-down sound plays.
    /// </summary>
    private float shieldDuration = 3f;
    private float shieldDeactivateDelay = 0.3f;
    private float shieldEndTime;

    private Rigidbody2D _rigidBody;

    public Sprite ballNormal;
    public Sprite ballShield;
    public GameObject goBallImage;
    public SpriteRenderer ballRenderer;
    public SpriteRenderer ballBackRenderer;

    public Animator ballAnimator;

    public GameObject goDeathGoRoot;

    public ParticleSystem ballDeathParticles;
    public ParticleSystem ballLandParticles;

    public TrailRenderer trails;

    private int layerMaze;
    private int layerKill;
    private int layerShield;

    private static int mazeMask;

    void Start()
    {
        layerKill = LayerMask.NameToLayer("KillPlayer");
        layerMaze = LayerMask.NameToLayer("Maze");
        layerShield = LayerMask.NameToLayer("Shield");

        _rigidBody = GetComponent<Rigidbody2D>();
        mazeMask = LayerMask.GetMask("Maze");
    }

    void Update()
    {
        // Cleared once the ball moves downward, so anything reading isJumping only sees the rising
        // part of a jump.
        if (isJumping)
        {
            if (_rigidBody.velocity.y < 0)
            {
                isJumping = false;
            }
        }

        // Runs before the warning check, so a frame that skips past the end turns the shield off
        // without playing the warning sound.
        if (isShielded)
        {
            if (Time.time > shieldEndTime)
            {
                SwitchShield(false);
            }
        }

        // isDeactivate is cleared on pickup and set when the warning plays, so it plays once.
        if (isShielded && !isDeactivate)
        {
            // Example: a shield picked up at 10 s ends at 13 s, and the warning fires on the first
            // frame after 12.7 s.
            if (Time.time > shieldEndTime - shieldDeactivateDelay)
            {
                _scene.soundsObject.PlayShieldsDown();
                isDeactivate = true;
            }
        }
        _scene.LevelProgress(transform.localPosition.y);
    }

    public bool isBlockedLeft()
    {
        // The RaycastHit2D converts to true when a Maze-layer collider lies within 0.4 units of
        // the check object.
        return Physics2D.Raycast(goWallLeftCheck.transform.position, Vector3.left, 0.4f, mazeMask);
    }

    public bool isBlockedRight()
    {
        return Physics2D.Raycast(goWallRightCheck.transform.position, Vector3.right, 0.4f, mazeMask);
    }

    private static int nextTrail = 0;
    private List<float> trailDistances = new List<float>();
    /// <summary>
    /// Turns the image by minus three degrees per unit of distance, but only while grounded; the
    /// trail is updated either way. Example: distance 2 gives a -6 degree turn.
    /// </summary>
    public void RotateBallWithMaze(float distance)
    {
        AddTrail(distance);

        if (isGrounded)
        {
            goBallImage.transform.Rotate(0, 0, -distance * 3);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        int layer = collision.gameObject.layer;
        if (layer == layerKill)
        {
            if (!isShielded)
            {
                KillBall();
                _scene.GameOver();
            }
        }
        else if (collision.gameObject.name == "Key")
        {            
            // Matches the name CubeFactory gives key cubes; the key is hidden after blocks under
            // the scene's centre object are unlocked.
            _scene.soundsObject.PlayKeyClaimed();
            _scene._ringData.BlockUnlocked(_scene.goCentre);
            collision.gameObject.SetActive(false);
        }
        else if (layer == layerMaze)
        {
            // The drop sound, vibration and landing particles play only when the relative vertical
            // speed exceeds 20; gentler touches just ground the ball.
            if (collision.relativeVelocity.y > 20f)
            {
                _scene.soundsObject.PlayBallDrop();
                _scene.BallDropVibrate();
                ballLandParticles.Play();
            }
            ballAnimator.Play("Stationary");
            isGrounded = true;
        }
        else if (layer == layerShield)
        {
            Shield theShield = collision.gameObject.GetComponent<Shield>();
            if (theShield.CanShieldBeUsed())
            {
                SwitchShield(true);
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        int layer = collision.gameObject.layer;
        if (layer == layerMaze)
        {
            // Jump needs this flag, so after leaving a maze collider the ball cannot jump until
            // its next maze contact.
            isGrounded = false;
        }
    }

    public void Jump()
    {
        if (isGrounded)
        {
            // Cleared even when the velocity test below fails, so a grounded ball that is still
            // rising needs a new maze contact before it can jump.
            isGrounded = false;
            Rigidbody2D ballBody = gameObject.GetComponent<Rigidbody2D>();
            if (ballBody.velocity.y < 1f)
            {
                ballAnimator.Play("BallJump");
                ballBody.AddForce(new Vector2(0, 2800));
                _scene.soundsObject.PlayBallBounce();
                isJumping = true;
            }
        }
    }

    public void SwitchShield(bool shieldOn)
    {
        SpriteRenderer ballImage = goBallImage.GetComponent<SpriteRenderer>();
        if (shieldOn)
        {
            _scene.soundsObject.PlayShieldsUp();
            ballImage.sprite = ballShield;
            shieldEndTime = Time.time + shieldDuration;
            // Resets the warning latch, so each pickup gets its own shields-down sound.
            isDeactivate = false;
        }
        else
        {
            ballImage.sprite = ballNormal;
        }
        isShielded = shieldOn;
    }

    public void LevelReset()
    {
        SwitchShield(false);
        ResetBallDeath();
    }

    public void ResetBallDeath()
    {
        isKilled = false;
        trails.Clear();
        ballDeathParticles.Stop();
        ballRenderer.enabled = true;
        ballBackRenderer.enabled = true;

        goDeathGoRoot.SetActive(false);
    }

    public void KillBall()
    {
        isKilled = true;
        trails.Clear();
        ballRenderer.enabled = false;
        ballBackRenderer.enabled = false;

        goDeathGoRoot.SetActive(true);
        ballAnimator.Play("BallDeath");
        ballDeathParticles.Play();
        _scene.soundsObject.PlayBallDeath();
    }

    public void AddTrail(float distance)
    {
        const int trailCount = 2;
        // The post-increment makes the body run on every third call: counter values 0 and 1
        // return, and value 2 proceeds and resets the counter.
        if (nextTrail++ < trailCount)
        {
            return;
        }
        nextTrail = 0;
        Vector3[] positions = new Vector3[trails.positionCount];
        int posCount = trails.GetPositions(positions);

        // Drops the oldest stored distances until the list is no longer than the trail's current
        // point count; a negative count skips the loop.
        int removeCount = trailDistances.Count - posCount;
        for (int i = 0; i < removeCount; i++)
        {
            trailDistances.RemoveAt(0);
        }
        int trailCnt = trailDistances.Count;
        for (int i = 0; i < trailCnt; i++)
        {
            // Each kept point moves left by the distance stored at its index.
            positions[i].x -= trailDistances[i];
        }
        trails.SetPositions(positions);
        trailDistances.Add(distance);
        trails.AddPosition(new Vector3(transform.position.x - distance, transform.position.y, -9));
    }
}
