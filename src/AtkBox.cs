using UnityEngine;

/// <summary>
/// Holds a reference to the goblin this box belongs to.
/// </summary>
public class AtkBox : MonoBehaviour
{
    [SerializeField] private Goblin entity;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
       
    }
}
