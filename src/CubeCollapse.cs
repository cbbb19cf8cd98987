/*
 * Shrinks a maze cube vertically in steps once the player touches it while not jumping, then
 * deactivates it. A collision from the Player layer whose BallMovement has isJumping false starts
 * the collapse. Update then lowers the y scale every collapseTime/collapseTicks seconds and hides
 * the object after the last tick.
 */
using UnityEngine;

public class CubeCollapse : MonoBehaviour
{
    private static int layerPlayer;

    public bool isCollapsing;
    public bool isCollapsed;
    private float nextCollapseTime;
    private static float collapseTime = 0.8f;
    private static int collapseTicks = 20;
    private int collapseTick;

    private SpriteRenderer _spriteRender;

    private void Awake()
    {
        layerPlayer = LayerMask.NameToLayer("Player");
    }

    // Start is called before the first frame update
    void Start()
    {
        _spriteRender = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isCollapsing)
        {
            if (Time.time > nextCollapseTime)
            {
                collapseTick++;
                // Example: with 20 ticks, tick 5 gives a scale of 1 - 0.05 * 5 = 0.75, and each
                // tick comes 0.8 / 20 = 0.04 s after the previous one.
                float collapseAmount = 1f - ((1f / collapseTicks) * collapseTick);
                _spriteRender.transform.localScale = new Vector3(_spriteRender.transform.localScale.x, collapseAmount, _spriteRender.transform.localScale.z);
                nextCollapseTime = Time.time + (collapseTime / collapseTicks);

                if (collapseTick > collapseTicks)
                {
                    isCollapsing = false;
                    isCollapsed = true;
                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Once a collapse has started or finished, further collisions are ignored, so the timer is
        // never restarted.
        if (isCollapsed || isCollapsing)
        {
            return;
        }

        int layer = collision.gameObject.layer;
        if (layer == layerPlayer) 
        {
            var ball = collision.gameObject.GetComponentInChildren<BallMovement>();
            if (!ball.isJumping)
            {
                isCollapsing = true;
                nextCollapseTime = Time.time + (collapseTime / collapseTicks);
            }
        }
    }
}
