/*
 * Drives the player: movement from the horizontal axis, a double-tap dash, jumping, facing and
 * trigger reactions. direction holds the dash state: 0 is idle, 1 is left and 2 is right. While a
 * dash runs, velocity is forced for startDash seconds and then zeroed. Dash charges, the countdown
 * and coins live on the shared GameManager, and sounds live on Music. Both are taken from their
 * instance fields in Start.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private GameManager gm;
    private Rigidbody2D body;
    private Music audio;
    public Animator anim;
    public AudioSource jumpsound;
    public AudioSource hurtmusic;
    public float MovementSpeed=1f;
    public float JumpForce=1f;
    public GameObject effect;
    public float dashSpeed;
    private float dashTime;
    public float startDash;
    private int direction;
    /// <summary>
    /// A second press of the same key within 0.2 seconds counts as a double tap.
    /// </summary>
    const float DClickTimeLeft = 0.2f;
    const float DClickTimeRight = 0.2f;
    float lastClickTimeLeft;
    float lastClickTimeRight;
    // Start is called before the first frame update
    void Start()
    {
        body = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        gm = GameManager.instance;
        audio = Music.instance;
        jumpsound.playOnAwake = false;
        dashTime = startDash;


    }

    // Update is called once per frame
    void Update()
    {
        //Make left & right movement
        float h = Input.GetAxis("Horizontal");
        // Walking moves the transform directly, not through the rigidbody's velocity.
        transform.position = transform.position + new Vector3(h, 0, 0) * Time.deltaTime * MovementSpeed;
        // dash movement
        if(direction==0)
        {
            if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            {
                // Presses at 1.00 and 1.15 seconds are 0.15 apart, inside the window, so a dash
                // starts if gm.dash is above 0.
                float timeSinceLastClick = Time.time - lastClickTimeLeft;

                if (timeSinceLastClick <= DClickTimeLeft && gm.dash > 0)
                {
                    direction = 1;
                    Instantiate(effect, transform.position, Quaternion.identity);
                    gm.dash -= 1;
                    audio.DashSFX();
                }
                else
                {
                    // A single press adds one more frame of axis movement on top of the step
                    // above.
                    transform.position = transform.position + new Vector3(h, 0, 0) * Time.deltaTime * MovementSpeed;
                }

                // Recorded on every press, dash or not, so the next press is timed from this one.
                lastClickTimeLeft = Time.time;
                
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            {
                float timeSinceLastClick = Time.time - lastClickTimeRight;

                if (timeSinceLastClick <= DClickTimeRight && gm.dash > 0)
                {
                    direction = 2;
                    Instantiate(effect, transform.position, Quaternion.identity);
                    gm.dash -= 1;
                    audio.DashSFX(); 
                    
                }
                else
                {
                    transform.position = transform.position + new Vector3(h, 0, 0) * Time.deltaTime * MovementSpeed;
                }
                lastClickTimeRight = Time.time;
            }


        }
        else
        {
            // dashTime counts down from startDash. At zero the dash ends, velocity is zeroed and
            // the timer refills.
            if(dashTime<=0)
            {
                direction = 0;
                dashTime = startDash;
                body.velocity = Vector2.zero;
            }
            else
            {
                dashTime -= Time.deltaTime;
                if(direction == 1)
                {
                    // The velocity is replaced each frame with y set to 0, so vertical motion
                    // stops during a dash.
                    body.velocity = Vector2.left * dashSpeed;
                }
                else if(direction ==2)
                {
                    body.velocity = Vector2.right * dashSpeed;
                }
            }
        }
        anim.SetFloat("H",Mathf.Abs(h));
         //Animation Jump
        if (Input.GetKeyDown("space") && Mathf.Abs(body.velocity.y)<0.001f)
        {
            body.AddForce(new Vector2(0, JumpForce), ForceMode2D.Impulse);
            anim.SetBool("Jumping", true);
            jumpsound.Play();
        }
        if (Mathf.Abs(body.velocity.y) == 0)
            anim.SetBool("Jumping", false);
        //Flip Character
        if (!Mathf.Approximately(0, h))
        {
            // Faces left by rotating 180 degrees around Y, not by flipping scale.
            transform.rotation =
                h < 0 ? Quaternion.Euler(0, 180, 0) : Quaternion.identity;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag =="Finish")
        {
            Debug.Log("Level completed");
            gm.LoadNextLevel();
        }
        if(collision.gameObject.tag =="Death zone")
        {
            Debug.Log("-"+ gm.penality+ " seconds");
            // A death zone costs penalty seconds and returns the player to the manager's spawn
            // point.
            gm.countdown = gm.countdown - gm.penality; 
            transform.position = gm.spawnpoint.transform.position;
            gm.timeRem.text = "-" + gm.penality.ToString() + "s";
            gm.timeRem.gameObject.SetActive(true);
            // Invoke runs on the manager, so its DisableText hides the label two seconds later.
            gm.Invoke("DisableText", 2f);
            hurtmusic.Play();
        }
        if (collision.gameObject.tag == "Coin")
        {
            gm.coinCollected = gm.coinCollected + 1;
            // Every 50th coin (50, 100, ...) adds 20 seconds and plays the bonus sound instead of
            // the normal coin sound.
            if (gm.coinCollected % 50 == 0)
            {
                gm.countdown = gm.countdown + 20f;
                audio.coinbonus.Play();
                gm.Cointime.gameObject.SetActive(true);
                gm.Invoke("DisableText", 2f);
            }
            else
            {
                audio.coinsound.Play();
            }
            
         
            Destroy(collision.gameObject);
        }
    }

}
