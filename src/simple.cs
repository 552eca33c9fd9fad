/*
 * Moves a 2D body with the arrow keys and jumps with Space while it touches a trigger. Update
 * samples input and chooses the Jump, Walk or Idle animation. FixedUpdate turns the stored flags
 * into velocity and flips the sprite when the direction changes.
 */
using UnityEngine;

public class simple : MonoBehaviour
{
    public float speed;
    public float jumpForce;

    private SpriteRenderer playerSR;
    private Animator anime;
    private Rigidbody2D rb2d;

    private bool jump;
    
    private bool onFloor;
    private bool left;
    private bool right;
    private bool looking_right = true;

    void Start()
    {
        anime = GetComponentInChildren<Animator>();
        rb2d = GetComponent<Rigidbody2D>();
        playerSR = GetComponentInChildren<SpriteRenderer>();
    }

    void Update()
    {
        // Space counts only while a floor trigger is touched, so there is no mid-air jump.
        // A press is kept until FixedUpdate applies it.
        jump |= Input.GetKeyDown(KeyCode.Space) && onFloor;

        // With both arrows held, left is checked after right in FixedUpdate and wins, so the x
        // velocity is -speed.
        right = Input.GetKey("right");
        left = Input.GetKey("left");

        //Animation Handling
        if (!onFloor)
        {
            anime.Play("Jump");
        }
        else if (left || right)
        {
            anime.Play("Walk");
        }
        else
        {
            anime.Play("Idle");
        }
    }
    void FixedUpdate()
    {
        // x starts at 0 every step, so the body stops as soon as no arrow is held; y keeps what
        // physics computed.
        float x_velocity = 0f;
        float y_velocity = rb2d.velocity.y;

        if (right)
        {
            x_velocity = 1f;
            if (!looking_right)
            {
                playerSR.flipX = !playerSR.flipX;
                looking_right = true;
            }
        }
        if (left)
        {
            x_velocity = -1f;
            // The sprite flips only when it was facing right; looking_right is then set false
            // either way.
            if (looking_right)
            {
                playerSR.flipX = !playerSR.flipX;
            }
            looking_right = false;
        }

        // The stored press is cleared here, so one Space press sets the y velocity to jumpForce
        // once.
        if (jump)
        {
            jump = false;
            y_velocity = jumpForce;
        }

        rb2d.velocity = new Vector2(x_velocity * speed, y_velocity);
    }

    /// <summary>
    /// Any trigger counts as floor; there is no tag or layer check, and any exit clears the flag.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        onFloor = true;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        onFloor = false;
    }
}
