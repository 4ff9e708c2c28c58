/*
 * Handles menu buttons. Start loads the first level. Exit clears the stored run keys and resets
 * the linked manager's fields, then quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public GameManager gm;   
    public void StartGame()
    {
        SceneManager.LoadScene("Level 1");
    }

    public void Exit()
    {
        PlayerPrefs.DeleteKey("text");
        PlayerPrefs.DeleteKey("score");
        PlayerPrefs.DeleteKey("timepassed");
        PlayerPrefs.DeleteKey("penality");
        PlayerPrefs.DeleteKey("reward");
        PlayerPrefs.DeleteKey("actiontime");
        PlayerPrefs.DeleteKey("coin");
        PlayerPrefs.DeleteKey("dash");

        // These match the values that Retry and MainMenu restore, including the 45-second first
        // difficulty step.
        gm.countdown = 30f;
        gm.penality = 2f;
        gm.timereward = 15f;
        gm.timepassed = 0f;
        gm.actiontime = 45f;
        gm.score = 0;
        gm.coinCollected = 0;
        gm.dash = 3;

        Application.Quit();
    }

}
