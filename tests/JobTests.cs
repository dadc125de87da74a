/*
 * Drives the game through Host as a player would: each test clicks, presses keys and waits in
 * frames via Host.Run, then checks the status line it returns, static Player and GameLogic fields,
 * or objects in the engine's list. The constructor, run anew for each test by xUnit, sends console
 * output to a StringWriter, resets shared statics and loads MainMenu; sounds are counted from that
 * output. Parallel runs are off since engine, console and statics are process-wide.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    private readonly StringWriter _console = new();

    public JobTests()
    {
        Console.SetOut(_console);
        // These statics outlive scene loads and earlier tests, so they are reset before Host.Start
        // builds the menu.
        GameLogic.CoinsValue = 0;
        Engine.Quitting = false;
        Host.Start();
    }

    // AudioManager.Play logs 111 each time a sound is played.
    private int Plays => _console.ToString().Split('\n').Count(line => line.Trim() == "111");
    private static Vector3 PlayerAt => Player.PlayerTransform.position;

    /// <summary>
    /// Commands run in order; only the last one's status is returned, and none gives an empty
    /// string.
    /// </summary>
    private static string Do(params string[] commands) => commands.Aggregate("", (_, command) => Host.Run(command));

    /// <summary>
    /// The second Prepend lands first, so welcomeMain is clicked, then buttonPlay, then the given
    /// commands.
    /// </summary>
    private static string Play(params string[] commands) => Do(commands.Prepend("click buttonPlay").Prepend("click welcomeMain").ToArray());

    /// <summary>
    /// Includes hidden objects; the first in creation order wins, so Obstacle is the one at x 10.
    /// </summary>
    private static GameObject Find(string name) => Engine.Objects.Find(o => o.name == name);

    private const string MainButtons = "mainSettings mainSelect buttonPlay buttonExit", SelectButtons = "selectLevel selectBack";

    private static void AssertButtons(params string[] clicksThenButtons)
    {
        for (var i = 0; i < clicksThenButtons.Length; i += 2)
        {
            Assert.Contains($"buttons: {clicksThenButtons[i + 1]} |", Do("click " + clicksThenButtons[i]));
        }
    }

    [Fact]
    public void MenuScreensOpenAndCloseAsTheirButtonsSay()
    {
        Assert.Contains("buttons: welcomeSettings welcomeMain |", Host.Status());
        AssertButtons("welcomeMain", MainButtons, "mainSelect", SelectButtons, "selectBack", MainButtons, "mainSelect", SelectButtons,
            "selectLevel", SelectButtons + " levelPlay levelBack", "levelBack", SelectButtons, "selectLevel", SelectButtons + " levelPlay levelBack",
            "levelPlay", "playBack", "playBack", "playBack playExit playContinue", "playContinue", "playBack",
            "playBack", "playBack playExit playContinue", "playExit", SelectButtons);
    }

    [Fact]
    public void SettingsBackReopensTheScreenThatOpenedIt()
    {
        AssertButtons("welcomeSettings", "settingsBack", "settingsBack", "welcomeSettings welcomeMain",
            "welcomeMain", MainButtons, "mainSettings", "settingsBack", "settingsBack", MainButtons);
    }

    [Fact]
    public void PlayLoadsTheGameAndExitQuits()
    {
        Assert.StartsWith("Game |", Play());
        Host.Start();
        Do("click welcomeMain", "click buttonExit");
        Assert.True(Engine.Quitting);
    }

    [Fact]
    public void HudShowsMaxHealthAndTheCameraStaysFourAhead()
    {
        Assert.Contains("texts: HealthText=5 CoinText=0 |", Play("wait 20"));
        Assert.Equal(PlayerAt.x + 4, Camera.main.transform.position.x);
    }

    [Fact]
    public void ThePlayerRunsAFiftiethOfAUnitEachFrame()
    {
        // 50 waited frames at a fiftieth of a unit each give x 1.00.
        Assert.EndsWith("player 1.00 0.00", Play("wait 50"));
    }

    [Fact]
    public void SpaceOnTheGroundJumpsWithOneOinkAndLandsOnTheGround()
    {
        // key Space 30 is 31 frames; by then the player is above y 3, off the ground, with one
        // Oink played.
        Play("key Space 30");
        var animator = Find("Player").GetComponent<Animator>();
        Assert.Equal((true, false, 1), (PlayerAt.y > 3, animator.GetBool("IsGround"), Plays));
        Do("wait 300");
        Assert.Equal((0f, true), (PlayerAt.y, animator.GetBool("IsGround")));
        Do("key Space 5");
        Assert.Equal((true, 2), (PlayerAt.y > 0, Plays));
    }

    [Fact]
    public void JumpImpulsesStopAfterThirtyFramesAndNeverStartInTheAir()
    {
        float HeightAfter(params string[] commands)
        {
            Host.Start();
            Play(commands);
            return PlayerAt.y;
        }

        // Both sides run 41 frames, a 31-frame press plus 10 waits against a 41-frame press, so
        // holding past 30 frames must add no height.
        Assert.Equal(HeightAfter("key Space 30", "wait 10"), HeightAfter("key Space 40"));
        // Both sides run 22 frames; the second press comes in the air, so it must change nothing.
        Assert.Equal(HeightAfter("key Space 10", "wait 11"), HeightAfter("key Space 10", "key Space 10"));
    }

    [Fact]
    public void TouchingACoinCountsItAndRemovesIt()
    {
        // At a fiftieth a frame the player passes x 2 by frame 110, so its 1-wide box overlaps the
        // 1-wide coin at x 3.
        Assert.Contains("CoinText=1 ", Play("wait 110"));
        // 30 coins were built; the one touched is destroyed at the end of its frame, leaving 29.
        Assert.Equal((1, 29), (GameLogic.CoinsValue, Engine.Objects.Count(o => o.name == "Coin")));
    }

    [Fact]
    public void AnObstacleTakesOneHealthHidesItselfAndBlinksThePlayerThreeTimes()
    {
        Play();
        while (Player.Health == 5)
        {
            Do("wait 1");
        }

        Assert.Contains("HealthText=4", Host.Status());
        Assert.Equal(0, Find("Obstacle").GetComponent<SpriteRenderer>().color.a);
        // 0.15 s is 9 frames: hidden, shown, hidden, shown, hidden, then shown for good.
        var alphas = Enumerable.Range(1, 60).Select(_ =>
        {
            Do("wait 1");
            return Player.PlayerSprite.color.a;
        }).ToList();
        // frame / 9 % 2 is 0 for frames 1 to 8, 1 for 9 to 17, 0 for 18 to 26, 1 for 27 to 35, 0
        // for 36 to 44; from 45 on the sprite stays shown.
        Assert.Equal(Enumerable.Range(1, 60).Select(frame => frame / 9 % 2 == 1 || frame >= 45 ? 255f : 0f), alphas);
    }

    [Fact]
    public void EscapeOrThePauseButtonPausesAndEscapeOrContinueResumes()
    {
        Assert.Contains("buttons: Pause Continue Menu |", Play("wait 10", "key Escape"));
        var x = PlayerAt.x;
        Do("wait 30");
        // With timeScale 0 each frame's step is 0, so 30 frames leave x unchanged.
        Assert.Equal((0f, x), (Time.timeScale, PlayerAt.x));
        Assert.Contains("buttons: Pause |", Do("key Escape", "wait 10"));
        Assert.True(PlayerAt.x > x);
        AssertButtons("Pause", "Pause Continue Menu", "Continue", "Pause");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LosingAllHealthShowsLoseStopsThePlayerAndPlaysWhatOnce()
    {
        // After 2500 frames the player has reached x 50 and met all five obstacles at x 10 to 50,
        // taking health from 5 to 0.
        Assert.Contains("buttons: Pause Replay Menu | texts: HealthText=0", Play("wait 2500"));
        var x = PlayerAt.x;
        Do("wait 1000");
        Assert.Equal((x, false, 1), (PlayerAt.x, Find("CanvasWin").activeSelf, Plays));
    }

    [Fact]
    public void LosingAndPassingTheEndAtOnceShowLoseAndPlayWhatOnce()
    {
        Play();
        Player.Health = 0;
        Player.PlayerTransform.position = new Vector3(64, 0, 0);
        Do("wait 5");
        Assert.Equal((true, 1), (Find("CanvasLose").activeSelf, Plays));
    }

    [Fact]
    public void PassingTheEndShowsWinWithTheCoinsStopsAndPlaysWhatOnce()
    {
        Play("wait 400");
        // Each pass takes 31 + 469 = 500 frames, ten units at a fiftieth a frame, matching the
        // spacing of the obstacles, so every one is jumped.
        for (var obstacle = 0; obstacle < 5; obstacle++)
        {
            Do("key Space 30", "wait 469");
        }

        Assert.Contains("buttons: Pause Replay Menu | texts: HealthText=5 CoinText=25 WinText=You have collected \\n25 coins",
            Do("wait 700"));
        var x = PlayerAt.x;
        Do("wait 100");
        Assert.Equal((x, 6), (PlayerAt.x, Plays)); // five Oinks, one what
    }

    [Fact]
    public void ReplayAndMenuReloadAndResetTheCoins()
    {
        Play("wait 2500");
        Assert.Contains("CoinText=0 | player 0.00 0.00", Do("click Replay"));
        Assert.Equal(0, GameLogic.CoinsValue);
        Assert.Contains("CoinText=1 ", Do("wait 150"));
        Assert.StartsWith("MainMenu |", Do("click Pause", "click Menu"));
        Assert.Equal(0, GameLogic.CoinsValue);
        // The pause's timeScale of 0 is not carried into the next game, where a jump rises.
        Play("key Space 10");
        Assert.True(PlayerAt.y > 0);
    }

    [Fact]
    public void EachSoundGetsItsOwnSourceAndPlaysAndStopsAlone()
    {
        AudioManager audio = null;
        // A scene of only an AudioManager tests it apart from the game; Engine.Load runs its Awake
        // and Start before sources are read.
        Engine.Scenes["Sounds"] = () => (audio = new GameObject("AudioManager").AddComponent<AudioManager>()).sounds = new[]
            { new Sound { name = "Oink", clip = new AudioClip(), volume = 0.5f, pitch = 2f }, new Sound { name = "what" } };
        Engine.Load("Sounds");
        var (oink, what) = (audio.sounds[0].source, audio.sounds[1].source);
        Assert.Equal((audio.sounds[0].clip, 0.5f, 2f), (oink.clip, oink.volume, oink.pitch));
        audio.Play("what");
        Assert.Equal((false, true), (oink.isPlaying, what.isPlaying));
        audio.Play("Oink");
        audio.Stop("what");
        Assert.Equal((true, false), (oink.isPlaying, what.isPlaying));
    }
}
