/*
 * Moves a 2D body with mirrored arrow keys: the right arrow sends it toward negative x and the
 * left arrow toward positive x, and Space jumps from the floor. Update reads keys and picks the
 * animation, and FixedUpdate turns the stored flags into velocity.
 */
using UnityEngine;

public class reverse : MonoBehaviour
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

    /// <summary>
    /// Space counts only while onFloor is true, so a press in mid-air is ignored.
    /// </summary>
    void Update()
    {
        // Input is read every frame here and applied to the body in FixedUpdate.
        // A jump press is kept until then.
        jump |= Input.GetKeyDown(KeyCode.Space) && onFloor;

        // The right arrow fills left and the left arrow fills right, which mirrors the controls;
        // with both held, left is checked last in FixedUpdate and wins, giving an x velocity of
        // -speed.
        left = Input.GetKey("right");
        right = Input.GetKey("left");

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
        // Horizontal speed restarts at 0 each step, so releasing both arrows stops the body at
        // once, while vertical speed is kept from physics.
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
            if (looking_right)
            {
                playerSR.flipX = !playerSR.flipX;
            }
            looking_right = false;
        }

        if (jump)
        {
            jump = false;
            y_velocity = jumpForce;
        }

        rb2d.velocity = new Vector2(x_velocity * speed, y_velocity);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Any trigger entry counts as floor and any exit clears it, with no tag check.
        onFloor = true;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        onFloor = false;
    }
}
