/*
 * A trigger in front of a goblin. The player makes it attack, and anything else makes it turn
 * around.
 */
using UnityEngine;

public class FrontCheck : MonoBehaviour
{
    [SerializeField] private Goblin entity;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            entity.Attack();
        }
        else
        {
            entity.Check();
        }


    }
}
