/*
 * When any collider leaves this trigger, the linked goblin turns around.
 */
using UnityEngine;

public class Check : MonoBehaviour
{
    [SerializeField] private Goblin entity;
    private void OnTriggerExit2D(Collider2D collision)
    {
        entity.Check();
    }
}
