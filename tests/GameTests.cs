/*
 * Runs the example program as a user would: each test restarts it with Example.Start, types lines
 * through Example.Do, and checks the printed status or reads state straight from the host, the
 * game manager and the stubs. Every test shares the static host, input, prefs and time, so the
 * assembly setting below runs them one at a time. Play keeps only the last line's status.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays typed lines into the example from a fresh start, as a user would, and reads the screen or the run.
public class GameTests
{
    static GameManager Gm => GameManager.instance;
    static GameObject Get(string name) => Host.objects.First(g => g.name == name);
    static Vector3 At(string name) => Get(name).transform.position;
    static string Play(params string[] lines) => lines.Aggregate("", (_, line) => Example.Do(line));
    /// <summary>
    /// One click on Start loads Level 1 at the end of that frame; a second of frames then runs
    /// before the test's lines.
    /// </summary>
    static string Run(params string[] lines)
    {
        Example.Start();
        return Play(new[] { "click Start", "wait 1" }.Concat(lines).ToArray());
    }
    /// <summary>
    /// The countdown goes below one frame's 0.02 s, so the first wait brings the clock to zero
    /// before the given line runs.
    /// </summary>
    static string Over(string lines = "wait 0.02")
    {
        Gm.countdown = 0.01f;
        return Play("wait 0.02", lines);
    }

    [Fact]
    public void StartGivesLevel1WithAFreshRun()
    {
        var s = Run();
        // About one second of the level has run, so the 30 s timer shows 29.
        Assert.StartsWith("Level 1 | timertxt 29 | scoretxt 0 | scoretxt2 Score: 000 | timeAdd +15s |", s);
        Assert.Contains("GOmenu Game over (hidden) | dash full full full", s);
    }

    [Fact]
    public void MenuButtonsAnswerThePointer()
    {
        Example.Start();
        Assert.EndsWith("selected Start highlighted Start", Example.Do("hover Start"));
        Assert.EndsWith("selected Exit highlighted Exit", Example.Do("hover Exit"));
        var label = new GameObject("Label");
        label.AddComponent<Selectable>();
        label.AddComponent<ButtonHandler>();
        Assert.StartsWith("Main menu", Play("click Label", "wait 0.02"));
        Example.Do("hold D");
        // Called directly with null, the handler must reset the input axes, the only thing that
        // makes GetAxis give 0 while D is held; the next frame loads Level 1.
        Get("Start").GetComponent<ButtonHandler>().OnPointerDown(null);
        Assert.Equal(0, Input.GetAxis("Horizontal"));
        Assert.StartsWith("Level 1", Play("wait 0.02"));
    }

    [Fact]
    public void ExitDeletesTheRunAndQuits()
    {
        Example.Start();
        var gm = Object.FindObjectOfType<Menu>().gm;
        gm.dash = 0;
        PlayerPrefs.SetInt("dash", 0);
        Example.Do("click Exit");
        Assert.True(Host.quit);
        Assert.Equal((3, 3), (gm.dash, PlayerPrefs.GetInt("dash", 3)));
    }

    [Fact]
    public void ClockCountsDownAndTheNextLevelPicksUpTheSave()
    {
        // About 2.6 s have passed in the level, so the timer shows 27 and one coin is counted.
        var s = Run("touch Player Coin", "wait 1.6");
        Assert.Contains("timertxt 27 | scoretxt 0 | scoretxt2 Score: 000 | timeAdd +15s (hidden) | highscoretxt 0 | cointxt 1 |", s);
        Assert.Equal(Gm.countdown, PlayerPrefs.GetFloat("text"));
        Play("touch Player Finish", "wait 0.02");
        Assert.Equal(1, Gm.coinCollected);
    }

    [Fact]
    public void PenaltyGrowsEachPeriodWithinItsBounds()
    {
        Assert.Contains("log Penality time will increase", Run("wait 9.5"));
        Assert.Equal((4f, 13f), (Gm.penality, Gm.timereward));
        // With these two values forced, six more seconds must end with the penalty at 12 and the
        // reward at 5, the bounds named by the test.
        Gm.period = 1;
        Gm.actiontime = 11;
        Play("wait 6");
        Assert.Equal((12f, 5f), (Gm.penality, Gm.timereward));
    }

    [Fact]
    public void FinishingLoadsALevelWithRewardScoreAndEveryTenthADash()
    {
        Assert.Matches("^Level ([1-9]|10) .*sounds Win x1 \\| log Level completed$", Run("touch Player Finish"));
        Assert.Contains("Score: 001", Play("wait 0.02"));
        // About 29 s were left when the finish added the 15 s shown by timeAdd, so the clock reads
        // close to 44.
        Assert.InRange(Gm.countdown, 43.9f, 44f);
        Gm.score = 9;
        Gm.dash = 1;
        // Score 9 plus one finish is 10, which plays the bonus and adds a dash; at 19 the next
        // tenth finish leaves a full three dashes at 3.
        Assert.Contains("Bonus x1", Play("touch Player Finish"));
        Play("wait 0.02");
        Assert.Equal(2, Gm.dash);
        Gm.score = 19;
        Gm.dash = 3;
        Play("touch Player Finish", "wait 0.02");
        Assert.Equal(3, Gm.dash);
    }

    [Fact]
    public void DeathZoneCostsThePenaltyAndRespawns()
    {
        var s = Run("hold D", "wait 0.5", "release D", "touch Player DeathZone");
        Assert.Contains("timeRem -2s | ", s);
        Assert.Contains("sounds Hurt x1", s);
        Assert.Equal(At("Spawn"), At("Player"));
        // 78 frames, 1.56 s, passed in the level, so 28.44 s left minus the 2 s penalty gives
        // about 26.44.
        Assert.InRange(Gm.countdown, 26.4f, 26.5f);
        Assert.Contains("timeRem -2s (hidden)", Play("wait 2"));
    }

    [Fact]
    public void CoinsCountAndEveryFiftiethGivesTime()
    {
        var s = Run("touch Player Coin");
        Assert.Contains("cointxt 1 |", s);
        Assert.EndsWith("sounds Coin x1", s);
        Assert.Equal(49, Host.objects.Count(g => g.name == "Coin"));
        Gm.coinCollected = 49;
        s = Play("touch Player Coin");
        Assert.Contains("Cointime +20s |", s);
        Assert.EndsWith("sounds Bonus x1", s);
        Assert.InRange(Gm.countdown, 48.9f, 49f);
    }

    [Fact]
    public void RunTurnAndJumpOnlyFromStill()
    {
        Run("hold A", "wait 0.5");
        var player = Get("Player");
        var anim = player.GetComponent<Animator>();
        // Holding A for 26 frames at speed 5 carries the player to about x -2.6, facing left.
        Assert.True(player.transform.position.x < -2);
        Assert.Equal(180f, player.transform.rotation.eulerAngles.y);
        Assert.Equal(1f, anim.values["H"]);
        // Only after letting go does Space jump with the full JumpForce of 8 and no sideways
        // speed; a second press in the air does nothing.
        Assert.Contains("velocity (0.00, 8.00) | sounds Jump x1", Play("release A", "press Space"));
        Assert.DoesNotContain("Jump", Play("press Space"));
        Assert.Equal(true, anim.values["Jumping"]);
        // Landing zeroes the vertical speed, and Jumping is cleared on the next frame.
        Play("land Player Ground", "wait 0.02");
        Assert.Equal(false, anim.values["Jumping"]);
    }

    [Fact]
    public void DoubleTapDashes()
    {
        Assert.EndsWith("sounds Dash x1", Run("press D", "press D"));
        Assert.Single(Host.objects, g => g.name == "Dash effect(Clone)");
        // Two taps in consecutive frames spend one of three dashes; at dashSpeed 20 the player is
        // at x 2.30 after the 0.1 s wait, and the dash has ended 0.3 s later.
        Assert.Contains("dash full full empty | selected none highlighted  | player (2.30, 1.00, 0.00) velocity (20.00, 0.00)", Play("wait 0.1"));
        Assert.Contains("velocity (0.00, 0.00)", Play("wait 0.3"));
    }

    [Fact]
    public void DashNeedsAQuickTapAndADashLeft()
    {
        Run("press D", "wait 0.2", "press D");
        Assert.Equal(3, Gm.dash);
        Gm.dash = 0;
        Assert.DoesNotContain("Dash", Play("press A", "press A"));
    }

    [Fact]
    public void GameOverAtZeroPausesWithTheMenu()
    {
        var s = Run("wait 29.1");
        Assert.Contains("timeAdd +15s (hidden)", s);
        Assert.Contains("highnotify New high score! (hidden) | GOmenu Game over |", s);
        Assert.Contains("sounds GameOver x1", s);
        // With timeScale 0 every frame lasts 0 s, so game time and the queued calls stand still
        // and nothing plays.
        Assert.DoesNotContain("sounds", Play("wait 1"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void HighScoreOnlyWhenBeatenAndKeptByRetry()
    {
        Run();
        Gm.score = 2;
        Assert.Contains("highnotify New high score! |", Over());
        Play("click Retry", "wait 0.02");
        Gm.score = 1;
        Assert.Contains("highnotify New high score! (hidden)", Over());
        Assert.Equal(2, Gm.highscore);
    }

    [Fact]
    public void RetryStartsAFreshRunInLevel2()
    {
        Run("touch Player Coin", "press D", "press D", "wait 0.3");
        Over("click Retry");
        // Retry loads Level 2 with a full timer, no coins, three dashes and time running again.
        Assert.StartsWith("Level 2 | timertxt 30 | scoretxt 0 |", Play("wait 0.02"));
        Assert.Equal((0, 3, 1f), (Gm.coinCollected, Gm.dash, Time.timeScale));
    }

    [Fact]
    public void MainMenuResetsTheRun()
    {
        Run("touch Player Finish", "wait 0.02");
        Assert.StartsWith("Main menu", Over("click MainMenu"));
        Assert.StartsWith("Level 1 | timertxt 30 | scoretxt 0 |", Play("wait 0.02", "click Start", "wait 0.02"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void KeyLResetsTheSavedRun()
    {
        Run("touch Player Coin", "press D", "press D");
        Gm.score = 4;
        Assert.EndsWith("log PlayerPref reset", Play("press L"));
        Assert.Equal((30f, 0, 0, 3), (Gm.countdown, Gm.score, Gm.coinCollected, Gm.dash));
    }

    [Fact]
    public void GoblinPatrolsTurnsAndAttacksThePlayer()
    {
        Run();
        var goblin = Object.FindObjectOfType<Goblin>();
        var anim = goblin.GetComponent<Animator>();
        Assert.Equal(10f, At("Goblin").x, 1);
        // Losing the ground ahead turns it left, and half a second at speed 2 brings it from about
        // x 10 back to about x 9.
        Play("leave GoblinCheck Ground", "wait 0.5");
        Assert.Equal((-1f, -2f), (goblin.transform.localScale.x, goblin.spd));
        Assert.Equal(9f, At("Goblin").x, 1);
        Play("touch GoblinFront Wall");
        Assert.Equal((1f, 2f), (goblin.transform.localScale.x, goblin.spd));
        Play("touch GoblinFront Player");
        Assert.Equal(true, anim.values["Attack"]);
        typeof(Goblin).GetField("hp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(goblin, 0);
        Play("wait 0.02");
        Assert.Equal(true, anim.values["Dead"]);
        goblin.isDead = true;
        Play("wait 0.02");
        Assert.DoesNotContain(Host.objects, g => g.name == "Goblin");
    }

    [Fact]
    public void PlatformsLoopTeleportAndAnswerThePlayer()
    {
        Run();
        // After a second, Platform has gone 2 units from x 10 and FastPlatform 1 unit from x 30.
        Assert.Equal(12f, At("Platform").x, 1);
        Assert.Equal(31f, At("FastPlatform").x, 1);
        Assert.EndsWith("gizmo (10.00, 2.00, 0.00)-(14.00, 2.00, 0.00)", Play("show Platform").Split('\n')[0]);
        Play("wait 1.5");
        // 1.5 s more would carry Platform to 15, past its end at 14, so it turns back and ends at
        // 13.
        Assert.Equal(13f, At("Platform").x, 1);
        Assert.Equal(0f, At("LiftPlatform").y);
        // The lift stays at 0 until the player lands, rises at speed 3 for a second, and returns
        // once the player lifts off.
        Play("land Player LiftPlatform", "wait 1");
        Assert.InRange(At("LiftPlatform").y, 3f, 3.2f);
        Play("lift Player LiftPlatform", "wait 1.5");
        Assert.Equal(0f, At("LiftPlatform").y);
        Play("wait 1.1");
        // About 6.14 s at speed 1 carry FastPlatform past 36, which sends it back to 30, where it
        // is about 0.14 along.
        Assert.InRange(At("FastPlatform").x, 30f, 30.5f);
        var fast = Get("FastPlatform").GetComponent<MovingPlatform>();
        fast.TpBack = false;
        Play("wait 6");
        Assert.InRange(At("FastPlatform").x, 33f, 35.9f);
        Assert.Equal(20f, fast.speed);
    }

    [Fact]
    public void PlayerRidesAPlatform()
    {
        Run("land Player Platform");
        var player = Get("Player").transform;
        Assert.Equal("Platform", player.parent.name);
        var x = player.position.x;
        Play("wait 0.5");
        Assert.Equal(x + 1, player.position.x, 1);
        Play("lift Player Platform");
        Assert.True(player.parent == null);
    }

    [Fact]
    public void OneMusicLivesAcrossScenes()
    {
        Run();
        var music = Music.instance;
        Over("click MainMenu");
        Play("wait 0.02");
        Assert.Same(music, Music.instance);
        // The menu scene builds a fresh Music on each visit, so a single tagged object that is the
        // kept one shows the new one did not stay.
        Assert.Same(music.gameObject, Assert.Single(GameObject.FindGameObjectsWithTag("Music")));
    }

    [Fact]
    public void TitleCharactersBobOnASineWave()
    {
        Example.Start();
        Example.Do("wait 0.5");
        var drawn = Object.FindObjectOfType<TMPro.TMP_Text>().drawn;
        // Vertex 0 is the bottom of T, vertex 5 the top of i a 0.1 phase later, and vertex 20
        // belongs to the space, which is not visible and stays at 0.
        Assert.Equal(Mathf.Sin(Time.time * 2f) * 10f, drawn[0].y, 3);
        Assert.Equal(10 + Mathf.Sin(Time.time * 2f + 0.1f) * 10f, drawn[5].y, 3);
        Assert.Equal(0f, drawn[20].y);
    }
}
