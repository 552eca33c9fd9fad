/*
 * Drives a 2D player whose moves come from three key prompts, one each for left, right and jump.
 * Each prompt is a prefab picked at random from its array; its index decides which key answers it,
 * and until answered it follows the player at a fixed offset. Answering a prompt destroys it, sets
 * a flag so a fresh prompt spawns next frame, and sets the run direction or a jump. Update applies
 * the velocity and picks animation and sound. A spike trigger freezes the body, and die respawns
 * it at startingPosition after 0.35 seconds, leaving a chikenBody copy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QTE2 : MonoBehaviour
{
    /// <summary>
    /// Each array's order must match the key cases in the switches below, where indices 0 to 3 map
    /// to one key each; for example, right index 1 is the right bracket key.
    /// </summary>
    public GameObject[] QTEArrayL;
    public GameObject[] QTEArrayR;
    public GameObject[] QTEArrayU;
    /// <summary>
    /// Anchors placed in the scene; their offset from the player is read once in Start.
    /// </summary>
    public GameObject QTEPosL, QTEPosR, QTEPosU;
    public GameObject chikenBody;


    private SpriteRenderer playerSR;
    private Animator anime;
    /// <summary>
    /// Indices of the live prompts; each keeps its value after its prompt is destroyed, until the
    /// next spawn replaces it.
    /// </summary>
    private int randomQTEL;
    private int randomQTER;
    private int randomQTEU;
    private GameObject childObjectL;
    private GameObject childObjectR;
    private GameObject childObjectU;
    public float speed;
    public float jumpForce;
    private Rigidbody2D rb2d;
    /// <summary>
    /// Sticky run direction of -1, 0 or 1. It keeps its value between frames, so one answered
    /// prompt makes the player run until the other direction is answered or die resets it to 0.
    /// </summary>
    public float horizontal;
    private Vector3 offsetR;
    private Vector3 offsetL;
    private Vector3 offsetU;
    public Transform startingPosition;

    /// <summary>
    /// True means the prompt for that direction must be spawned; all start true, so the first
    /// Update creates all three.
    /// </summary>
    private bool right = true;
    private bool left = true;
    private bool up = true;
    private bool looking_right = true;
    /// <summary>
    /// Set by any trigger other than a spike and cleared by any trigger exit; it only selects
    /// animation and sound and does not gate jumping.
    /// </summary>
    private bool onFloor;

    public AudioClip flap;
    public AudioClip stand;

    private AudioSource sfx;


    // Start is called before the first frame update
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        playerSR = GetComponentInChildren<SpriteRenderer>();
        anime = GetComponentInChildren<Animator>();
        // Offsets are taken before the move to startingPosition, so prompts keep their
        // scene-layout distance from the player wherever it starts.
        offsetL = QTEPosL.transform.position - transform.position;
        offsetR = QTEPosR.transform.position - transform.position;
        offsetU = QTEPosU.transform.position - transform.position;
        transform.position = startingPosition.position;
        sfx = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Vertical speed defaults to what physics has, so gravity keeps acting unless a jump
        // prompt is answered this frame.
        float y_velocity = rb2d.velocity.y;
        if (left)
        {
            randomQTEL = Random.Range(0, QTEArrayL.Length);
            // Spawned 1.4 units right of the anchor; the switch below moves it onto the
            // player-relative offset in this same frame unless its key is already held.
            childObjectL = Instantiate(QTEArrayL[randomQTEL], new Vector2(QTEPosL.transform.position.x + 1.4f, QTEPosL.transform.position.y), Quaternion.identity);
            left = false;
        }
        if (right)
        {
            randomQTER = Random.Range(0, QTEArrayR.Length);
            childObjectR = Instantiate(QTEArrayR[randomQTER], new Vector2(QTEPosR.transform.position.x + 1.4f, QTEPosR.transform.position.y), Quaternion.identity);
            right = false;
        }

        if (up)
        {
            randomQTEU = Random.Range(0, QTEArrayU.Length);
            childObjectU = Instantiate(QTEArrayU[randomQTEU], new Vector2(QTEPosU.transform.position.x + 1.4f, QTEPosU.transform.position.y), Quaternion.identity);
            up = false;
        }

        // Keys for the right prompts: 0 is 9, 1 is the right bracket, 2 is K, 3 is O. GetKey is
        // true while held, so holding a key also answers each later prompt that needs it as soon
        // as that prompt spawns.
        switch (randomQTER)
        {
            case 0:
                if (Input.GetKey(KeyCode.Alpha9))
                {
                    Destroy(childObjectR);
                    right = true;
                    // The sprite flips only when turning, so repeated right answers keep it facing
                    // right.
                    if (!looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = true;
                    }
                    horizontal = 1f;
                }
                else
                {
                    // Unanswered prompts are repositioned every frame so they track the player.
                    childObjectR.transform.position = transform.position + offsetR;
                }
                break;

            case 1:
                if (Input.GetKey(KeyCode.RightBracket))
                {
                    Destroy(childObjectR);
                    right = true;
                    if (!looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = true;
                    }
                    horizontal = 1f;
                }
                else
                {
                    childObjectR.transform.position = transform.position + offsetR;
                }
                break;

            case 2:
                if (Input.GetKey(KeyCode.K))
                {
                    Destroy(childObjectR);
                    right = true;
                    if (!looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = true;
                    }
                    horizontal = 1f;
                }
                else
                {
                    childObjectR.transform.position = transform.position + offsetR;
                }
                break;

            case 3:
                if (Input.GetKey(KeyCode.O))
                {
                    Destroy(childObjectR);
                    right = true;
                    if (!looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = true;
                    }
                    horizontal = 1f;
                }
                else
                {
                    childObjectR.transform.position = transform.position + offsetR;
                }
                break;
        }

        // Keys for the left prompts: 0 is 1, 1 is 2, 2 is 3, 3 is A. Answering sets horizontal to
        // -1 and faces the sprite left.
        switch (randomQTEL)
        {
            case 0:
                if (Input.GetKey(KeyCode.Alpha1))
                {
                    Destroy(childObjectL);
                    left = true;
                    if (looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = false;
                    }
                    horizontal = -1f;
                }
                else
                {
                    childObjectL.transform.position = transform.position + offsetL;
                }
                break;

            case 1:
                if (Input.GetKey(KeyCode.Alpha2))
                {
                    Destroy(childObjectL);
                    left = true;
                    if (looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = false;
                    }
                    horizontal = -1f;
                }
                else
                {
                    childObjectL.transform.position = transform.position + offsetL;
                }
                break;

            case 2:
                if (Input.GetKey(KeyCode.Alpha3))
                {
                    Destroy(childObjectL);
                    left = true;
                    if (looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = false;
                    }
                    horizontal = -1f;
                }
                else
                {
                    childObjectL.transform.position = transform.position + offsetL;
                }
                break;

            case 3:
                if (Input.GetKey(KeyCode.A))
                {
                    Destroy(childObjectL);
                    left = true;
                    if (looking_right)
                    {
                        playerSR.flipX = !playerSR.flipX;
                        looking_right = false;
                    }
                    horizontal = -1f;
                }
                else
                {
                    childObjectL.transform.position = transform.position + offsetL;
                }
                break;
        }

        // Keys for the jump prompts: 0 is Space, 1 is N, 2 is B, 3 is F.
        switch (randomQTEU)
        {
            case 0:
                if (Input.GetKey(KeyCode.Space))
                {
                    Destroy(childObjectU);
                    up = true;
                    // There is no onFloor check, so a jump prompt can be answered in mid-air, and
                    // each answer resets vertical speed to jumpForce.
                    y_velocity = jumpForce;
                }
                else
                {
                    childObjectU.transform.position = transform.position + offsetU;
                }
                break;

            case 1:
                if (Input.GetKey(KeyCode.N))
                {
                    Destroy(childObjectU);
                    up = true;
                    y_velocity = jumpForce;
                }
                else
                {
                    childObjectU.transform.position = transform.position + offsetU;
                }
                break;

            case 2:
                if (Input.GetKey(KeyCode.B))
                {
                    Destroy(childObjectU);
                    up = true;
                    y_velocity = jumpForce;
                }
                else
                {
                    childObjectU.transform.position = transform.position + offsetU;
                }
                break;

            case 3:
                if (Input.GetKey(KeyCode.F))
                {
                    Destroy(childObjectU);
                    up = true;
                    y_velocity = jumpForce;
                }
                else
                {
                    childObjectU.transform.position = transform.position + offsetU;
                }
                break;
        }

        // Example: speed 5 and horizontal -1 give an x velocity of -5 every frame until horizontal
        // changes.
        rb2d.velocity = new Vector2(horizontal * speed, y_velocity);

        //Animation Handling
        if (!rb2d.simulated)
        {
            // In this class the body is made unsimulated only by a spike hit and re-enabled in
            // die, so this branch shows the death animation in silence.
            anime.Play("RIP");
            sfx.Stop();
        }
        else if (!onFloor)
        {
            anime.Play("Jump");
            // The clip restarts only when it is a different clip or has stopped, so reaching this
            // every frame does not restart it.
            if (sfx.clip != flap || !sfx.isPlaying)
            {
                sfx.clip = flap;
                sfx.Play();
            }
        }
        else if (rb2d.velocity.x != 0)
        {
            // The x velocity here is the value just written above, so any nonzero horizontal with
            // a nonzero speed counts as walking.
            anime.Play("Walk");
            sfx.Stop();
        }
        else
        {
            anime.Play("Idle");
            if (sfx.clip != stand || !sfx.isPlaying)
            {
                sfx.clip = stand;
                sfx.Play();
            }
        }

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Matched by tag string; any other trigger counts as floor.
        if (other.tag == "spike")
        {
            // Turning simulation off stops physics on the body and switches the animation to RIP
            // until die runs.
            rb2d.simulated = false;
            Invoke("die", 0.35f);
        }
        else
        {
            onFloor = true;
        }
    }

    void die()
    {
        // Leaves a chikenBody copy where the player died, then resets position, velocity and run
        // direction before physics resumes; the prompts are not reset, so unanswered ones carry
        // over.
        Instantiate(chikenBody, transform.position, Quaternion.identity);
        transform.position = startingPosition.position;
        rb2d.velocity = new Vector2();
        horizontal = 0;
        rb2d.simulated = true;


    }
    void OnTriggerExit2D(Collider2D collision)
    {
        // Any exit clears the flag, including leaving a spike, even if another trigger is still
        // overlapped.
        onFloor = false;
    }
}
