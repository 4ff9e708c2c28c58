/*
 * Runs a timed run as a per-scene singleton. A countdown falls each frame. Each finish adds reward
 * time and a point, then loads a random level. Reaching zero shows the game-over menu. Each level
 * is a new scene, so the run values are written to PlayerPrefs every frame and read back in Start.
 * Every period seconds of play, the death penalty rises and the finish reward falls, each within a
 * bound. Retry, MainMenu and the L key clear the stored keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;
    [SerializeField] private Text timertxt;
    [SerializeField] private Text scoretxt;
    [SerializeField] private Text scoretxt2;
    [SerializeField] public Text timeAdd;
    [SerializeField] public Text timeRem;
    [SerializeField] public Text Cointime;
    [SerializeField] private Text highscoretxt;
    [SerializeField] private Text cointxt;
    [SerializeField] private GameObject highnotify;
    public float countdown = 30f;
    public int score = 0;
    public int highscore = 0;
    [SerializeField] string TextScore = "Score: ";
    /// <summary>
    /// Seconds lost in a death zone. PenalityIncrease raises it by 2 up to 12 and lowers timereward
    /// by 2 down to 5.
    /// </summary>
    public float penality = 2f;
    public float timereward = 15f;
    public string retryscene = "Level 2";
    public string Menuscene = "Main menu";
    public bool InPause = false;
    public GameObject spawnpoint;
    public GameObject GOmenu;
    public Music audio;

    public float timepassed = 0f;
    /// <summary>
    /// The elapsed time at which the next difficulty step runs. Each step moves it forward by
    /// period.
    /// </summary>
    public float actiontime = 10f;
    public float period = 30f;
    public int coinCollected = 0;
    public int dash = 3;
    int Maxdash = 3;
    public UnityEngine.UI.Image[] dashIcon;
    public Sprite meat;
    public Sprite meatEmpty;
    // Start is called before the first frame update
    void Awake()
    {
        // Unity's == treats a manager destroyed with the previous scene as null, so each new
        // scene's manager takes over. A second manager in the same scene destroys its GameObject.
        if (instance == null) instance = this;
        else if (instance != this) Destroy(this.gameObject);

    }

    void Start()
    {
        audio = Music.instance;
        scoretxt.text = score.ToString();
        highscoretxt.text=highscore.ToString();
        timertxt.text = countdown.ToString();

        // Keys with no default read as 0, so a fresh run starts with no score, coins or elapsed
        // time. The other keys keep their inspector values.
        timepassed = PlayerPrefs.GetFloat("timepassed");
        actiontime = PlayerPrefs.GetFloat("actiontime", actiontime);
        score = PlayerPrefs.GetInt("score");
        highscore = PlayerPrefs.GetInt("highscore");
        countdown = PlayerPrefs.GetFloat("text", countdown);
        penality = PlayerPrefs.GetFloat("penality", penality);
        timereward = PlayerPrefs.GetFloat("reward", timereward);
        coinCollected = PlayerPrefs.GetInt("coin");
        dash = PlayerPrefs.GetInt("dash", dash);
        timeAdd.gameObject.SetActive(true);
        GOmenu.SetActive(false);
        highnotify.SetActive(false);
        // The score is padded to three digits, so 7 shows as "Score: 007".
        scoretxt2.text = (TextScore + score.ToString("D3"));
        timeAdd.text = "+" + timereward.ToString() + "s";
        timeRem.text = "-" + penality.ToString() + "s";

        Invoke("DisableText", 2f);
    }

    // Update is called once per frame
    void Update()
    {
        // Frame time is scaled, so once GameOver sets timeScale to 0 the clock stops.
        countdown -= Time.deltaTime;
        timepassed += Time.deltaTime;
        timertxt.text = Mathf.Round(countdown).ToString();
        scoretxt.text = score.ToString();
        cointxt.text = coinCollected.ToString();
        highscoretxt.text = highscore.ToString();

        // Saved every frame so the next scene's manager resumes from these values.
        PlayerPrefs.SetFloat("actiontime", actiontime);
        PlayerPrefs.SetFloat("timepassed",timepassed);
        PlayerPrefs.SetFloat("text",countdown);
        PlayerPrefs.SetInt("score",score);
        PlayerPrefs.SetInt("highscore",highscore);
        PlayerPrefs.SetFloat("penality", penality);
        PlayerPrefs.SetFloat("reward", timereward);
        PlayerPrefs.SetInt("coin", coinCollected);
        PlayerPrefs.SetInt("dash", dash);
        // The L key restarts time, score, coins and dashes. It keeps the penalty, the reward and
        // the difficulty timer.
        if (Input.GetKeyDown(KeyCode.L))
        {
            PlayerPrefs.DeleteKey("text");
            PlayerPrefs.DeleteKey("score");
            PlayerPrefs.DeleteKey("coin");
            PlayerPrefs.DeleteKey("dash");
            Debug.Log("PlayerPref reset");
            dash = Maxdash;
            countdown = 30f;
            score = 0;
            coinCollected = 0;
        }
        // InPause keeps GameOver from running again on every frame after the menu opens.
        if (countdown <= 0f && !InPause)
        {
            GameOver();
        }
        // With period 30, reaching 45 seconds runs a step and moves the next one to 75.
        if (timepassed >= actiontime)
        {
            actiontime += period;
            PenalityIncrease(); 
        }
        if (dash>Maxdash)
        {
            dash = Maxdash;
        }
        // Icon i is full when i < dash and visible only when i < Maxdash. With dash 1 and three
        // icons, they show full, empty, empty.
        for (int i = 0; i < dashIcon.Length; i++)
        {
            if (i < dash)
            {
                dashIcon[i].sprite = meat;
            }
            else
            {
                dashIcon[i].sprite = meatEmpty;
            }
            if ( i<Maxdash )
            {
                dashIcon[i].enabled = true;
            }
            else
            {
                dashIcon[i].enabled = false;
            }
        }
    }
    public void LoadNextLevel()
    {
        // The int overload excludes the upper bound, so this picks build index 1 to 10.
        int i = Random.Range(1, 11);
        SceneManager.LoadScene(i);
        
        countdown += timereward;
        score = score+1;
        scoretxt2.text = (TextScore + score.ToString("D3"));
        timeAdd.text = "+" + timereward.ToString() + "s";
        audio.WinSFX();
        // Every tenth level (score 10, 20, ...) grants a dash charge, which Update caps at
        // Maxdash.
        if (score % 10 == 0)
        {
            dash++;
            audio.coinbonus.Play();
        }
    }
    public void PenalityIncrease()
    {
        // From the defaults, penalty goes 2→4 and reward 15→13. After five steps both sit at their
        // bounds, 12 and 5.
        penality = penality + 2f;
        timereward = timereward - 2f;

        if (timereward <= 5f)
        {
            timereward = 5f;
        }
        if (penality >= 12f)
        {
            penality = 12f;
        }
        Debug.Log("Penality time will increase");
    }
    public void GameOver()
    {
        timeAdd.gameObject.SetActive(false);
        timeRem.gameObject.SetActive(false);
        Cointime.gameObject.SetActive(false);
        GOmenu.SetActive(true);
        // A new high score is saved by Update. No reset path deletes the highscore key, so it
        // survives between runs.
        if (score > highscore)
        {
            highscore = score;
            highnotify.SetActive(true);
        }
        InPause = true;
        Time.timeScale = 0f;
        AudioSource audios = FindObjectOfType<AudioSource>();
        audios.Play();
    }
    public void Retry()
    {
        InPause = false;
        GOmenu.SetActive(false);
        // Both the keys and the fields are reset. The next scene's manager reads any keys that
        // remain, and Update here could save the old values again.
        SceneManager.LoadScene(retryscene);
        Time.timeScale = 1f;
        PlayerPrefs.DeleteKey("text");
        PlayerPrefs.DeleteKey("score");
        PlayerPrefs.DeleteKey("timepassed");
        PlayerPrefs.DeleteKey("penality");
        PlayerPrefs.DeleteKey("reward");
        PlayerPrefs.DeleteKey("actiontime");
        PlayerPrefs.DeleteKey("coin");
        PlayerPrefs.DeleteKey("dash");
        countdown = 30f;
        penality = 2f;
        timereward = 15f;
        timepassed = 0f;
        // After a reset, the first difficulty step comes at 45 seconds, not the field default of
        // 10.
        actiontime = 45f;
        score = 0;
        coinCollected = 0;
        dash = Maxdash;
    }
    public void MainMenu()
    {
        SceneManager.LoadScene(Menuscene);

        PlayerPrefs.DeleteKey("text");
        PlayerPrefs.DeleteKey("score");
        PlayerPrefs.DeleteKey("timepassed");
        PlayerPrefs.DeleteKey("penality");
        PlayerPrefs.DeleteKey("reward");
        PlayerPrefs.DeleteKey("actiontime");
        PlayerPrefs.DeleteKey("coin");
        PlayerPrefs.DeleteKey("dash");

        countdown = 30f;
        penality = 2f;
        timereward = 15f;
        timepassed = 0f;
        actiontime = 45f;
        score = 0;
        coinCollected = 0;
        dash = Maxdash;
        Time.timeScale = 1f;
    }
    /// <summary>
    /// Other code calls this by name through Invoke, so renaming it breaks those calls silently.
    /// </summary>
    void DisableText()
    {
        timeAdd.gameObject.SetActive(false);
        timeRem.gameObject.SetActive(false);
        Cointime.gameObject.SetActive(false);
    }

}
