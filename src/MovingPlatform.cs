/*
 * Moves a platform one MoveTowards step toward nextpos each frame. Without PlayerActivate it
 * shuttles between pos1 and pos2. TpBack can send it straight back to pos1, and SlowFast sets
 * speed 1 outward and 20 on the return. With PlayerActivate it heads to pos2 while the player
 * touches it and to pos1 after the player leaves.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public Transform pos1, pos2;
    public float speed;
    public Transform startpos;
    public bool PlayerActivate;
    public bool TpBack;
    public bool SlowFast;

    Vector3 nextpos;
    void Start()
    {
        nextpos = startpos.position;
    }

    void Update()
    {
        if (!PlayerActivate)
        {
            // The exact comparison works because MoveTowards lands exactly on the target once it
            // is within one step.
            if (transform.position == pos1.position)
            {
                nextpos = pos2.position;
                if (SlowFast)
                {
                    speed = 1f;
                }
            }
            if (transform.position == pos2.position)
            {
                if (TpBack)
                {
                    // After the jump, the pos1 check on the next frame sends it toward pos2 again.
                    transform.position = pos1.position;
                }
                if (SlowFast)
                {
                    speed = 20f;
                }
                nextpos = pos1.position;
            }

        }
        transform.position = Vector3.MoveTowards(transform.position, nextpos, speed * Time.deltaTime);
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(pos1.position, pos2.position);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            if (PlayerActivate)
            {
                nextpos = pos2.position;
                // Also takes one step at once on contact, in addition to the step in Update.
                transform.position = Vector3.MoveTowards(transform.position, nextpos, speed * Time.deltaTime);
            }
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {

        if (collision.gameObject.tag == "Player")
        {
            if (PlayerActivate)
            {
                nextpos = pos1.position;
                transform.position = Vector3.MoveTowards(transform.position, pos1.position, speed * Time.deltaTime);
            }
        }
    }
}
