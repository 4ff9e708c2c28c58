/*
 * Holds the shared sound sources across scene loads. The manager and the player play them through
 * instance.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    public static Music instance = null;
    public AudioSource winsound;
    public AudioSource coinsound;
    public AudioSource coinbonus;
    public AudioSource dashsound;

    private void Awake()
    {
        // A Music-tagged object arriving with a newly loaded scene destroys itself, so the first
        // one stays.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("Music");
        if (objs.Length > 1) Destroy(this.gameObject);

        DontDestroyOnLoad(this.gameObject);

        if (instance == null) instance = this;
        else if (instance != this) Destroy(this.gameObject);
    }
    public void WinSFX()
    {
        winsound.Play();
    }

    private void Start()
    {
        winsound.playOnAwake = false;
  
    }
    public void DashSFX()
    {
        dashsound.Play();
    }
    void Update()
    {
        
    }
}
