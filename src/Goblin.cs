/*
 * Walks a goblin at spd, reversing when a sensor calls Check. It stops driving its motion and
 * plays the attack once Attack is called. When isDead is set, the object destroys itself on the
 * next Update.
 */
using UnityEngine;

public class Goblin : MonoBehaviour
{
    private Animator anim;
    private Rigidbody2D body;
    public float spd=2f;
    [SerializeField] private int hp = 3;
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject hitBox;
    [SerializeField] private GameObject check;
    public bool isDead = false;
    public bool isAtk = false;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // While isAtk is set, velocity is no longer written here.
        if(!isAtk)
        {
            body.velocity = new Vector2(spd, body.velocity.y);
            anim.SetBool("Attack",false);
        }
        if (hp <= 0) anim.SetBool("Dead", true);
        if (isDead) Dead();
    }
    public void Check()
    {
        // Faces away from the current velocity, then reverses the speed. For example, moving right
        // at +2 gives a scale x of -1 and spd of -2.
        transform.localScale = new Vector2(-Mathf.Sign(body.velocity.x), transform.localScale.y);
        spd = -spd;
    }
    public void Dead()
    {
        Destroy(gameObject);
    }
    public void Attack()
    {
        anim.SetBool("Attack", true);
        isAtk = true;
    }
}
