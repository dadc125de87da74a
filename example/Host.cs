// The host's part: builds the MainMenu and Game scenes as their scene files would hold them, loads
// MainMenu, then plays typed commands, one a line: click NAME, key NAME [FRAMES], wait FRAMES.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Top-level statements run first: build and show MainMenu, print its status, then answer each
// console line with Host.Run until input ends.
Host.Start();
Console.WriteLine(Host.Status());
string line;
while (!Engine.Quitting && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(Host.Run(line));
}

public static class Host
{
    public static void Start()
    {
        // Builders must be registered before Load, which clears the engine's objects and
        // coroutines and then calls the builder by name; calling Start again restarts from a fresh
        // MainMenu.
        Engine.Scenes["MainMenu"] = BuildMainMenu;
        Engine.Scenes["Game"] = BuildGame;
        Engine.Load("MainMenu");
    }

    public static string Run(string command)
    {
        // Repeated spaces give no empty words; an empty line leaves no first word, so it falls to
        // the usage reply.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                // Only shown objects count; the first match in creation order wins.
                var button = Engine.Objects.FirstOrDefault(o => o.activeInHierarchy && o.name == words[1])?.GetComponent<Button>();
                if (button == null)
                {
                    return $"no button {words[1]} is on screen";
                }

                // Listeners run at once; the following frame then wakes newly shown behaviours and
                // applies a requested scene load before the status is read.
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "key":
                // Only KeyCode names parse, here Space or Escape; Enum.Parse throws on any other.
                var key = Enum.Parse<KeyCode>(words[1]);
                // The key is down for FRAMES frames and up on the next: key Space 30 gives a down
                // frame, 29 plain frames and an up frame; with no count, up follows at once.
                Engine.Frame(down: key);
                Wait(words.Length > 2 ? int.Parse(words[2]) - 1 : 0);
                Engine.Frame(up: key);
                break;
            case "wait":
                Wait(int.Parse(words[1]));
                break;
            default:
                return "commands: click NAME, key NAME [FRAMES], wait FRAMES";
        }

        return Status();
    }

    public static string Status()
    {
        var shown = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        var buttons = shown.Where(o => o.GetComponent<Button>() != null).Select(o => o.name);
        var texts = shown.Select(o => o.GetComponent<TextMeshProUGUI>()).Where(t => t != null)
            .Select(t => $"{t.name}={t.text.Replace("\n", "\\n")}");
        var status = $"{Engine.Scene} | buttons: {string.Join(" ", buttons)} | texts: {string.Join(" ", texts)}";
        // The player's position, with two decimals, is added only while Game is loaded.
        return Engine.Scene == "Game"
            ? status + $" | player {Player.PlayerTransform.position.x:0.00} {Player.PlayerTransform.position.y:0.00}"
            : status;
    }

    private static void Wait(int frames)
    {
        for (var i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        // The constructor enters the object into the engine's list; activeSelf is set here so a
        // screen or canvas can start hidden.
        var gameObject = new GameObject(name) { activeSelf = active };
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    // Fills the field of that name, as the scene file's reference would.
    private static void Fill(object target, string field, object value) => target.GetType().GetField(field)?.SetValue(target, value);

    private static void BuildMainMenu()
    {
        var menu = Make("Menu");
        var buttonLogic = menu.AddComponent<ButtonLogic>();
        var navigation = menu.AddComponent<MenuNavigation>();
        var screens = new (string name, string buttons)[]
        {
            ("WelcomeScreen", "welcomeSettings welcomeMain"), ("SettingsScreen", "settingsBack"),
            ("MainScreen", "mainSettings mainSelect buttonPlay buttonExit"), ("SelectScreen", "selectLevel selectBack"),
            ("SelectConfirm", "levelPlay levelBack"), ("Play", "playBack"), ("PlayPause", "playExit playContinue")
        };
        foreach (var (name, buttons) in screens)
        {
            var screen = Make(name, active: name == "WelcomeScreen");
            // Each screen goes to the field named like it with a lowercase first letter,
            // WelcomeScreen to welcomeScreen; where a component has no public field of that name,
            // Fill does nothing.
            Fill(buttonLogic, char.ToLower(name[0]) + name[1..], screen);
            foreach (var buttonName in buttons.Split(' '))
            {
                var button = Make(buttonName, screen).AddComponent<Button>();
                // Both components are offered every button; each keeps only those it has a field
                // for.
                Fill(buttonLogic, buttonName, button);
                Fill(navigation, buttonName, button);
            }
        }

        // These listeners need buttonPlay and buttonExit filled above; no other button gets a
        // listener in this method.
        navigation.buttonPlay.onClick.AddListener(navigation.PlayGame);
        navigation.buttonExit.onClick.AddListener(navigation.QuitGame);
    }

    /// <summary>
    /// The button is a child of the canvas object, so it shows only while that canvas is active.
    /// </summary>
    private static void AddButton(string name, Canvas canvas, Action onClick) =>
        Make(name, canvas.gameObject).AddComponent<Button>().onClick.AddListener(onClick);

    private static void BuildGame()
    {
        Make("Main Camera").AddComponent<Camera>();
        var player = Make("Player");
        player.AddComponent<Player>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        // Ground centred at x 35, y -1, 100 by 1: it spans x -15 to 85 with its top at y -0.5, so
        // the 1 by 1 player rests with centre y 0.
        var ground = Make("Ground", x: 35, y: -1);
        ground.tag = "Ground";
        ground.AddComponent<Collider2D>().size = new Vector2(100, 1);

        Make("AudioManager").AddComponent<AudioManager>().sounds =
            new[] { "Oink", "what" }.Select(name => new Sound { name = name, clip = new AudioClip { name = name } }).ToArray();

        var game = Make("GameLogic").AddComponent<GameLogic>();
        game.canvas = Make("Canvas").AddComponent<Canvas>();
        Make("HealthText", game.canvas.gameObject).AddComponent<TextMeshProUGUI>();
        Make("CoinText", game.canvas.gameObject).AddComponent<TextMeshProUGUI>().text = "0";
        AddButton("Pause", game.canvas, game.PauseGame);

        // Pause, lose and win canvases start hidden, so their buttons cannot be clicked until
        // shown.
        game.canvasPause = Make("CanvasPause", active: false).AddComponent<Canvas>();
        AddButton("Continue", game.canvasPause, game.ContinueGame);
        AddButton("Menu", game.canvasPause, game.BackToMenu);
        game.canvasLose = Make("CanvasLose", active: false).AddComponent<Canvas>();
        game.canvasWin = Make("CanvasWin", active: false).AddComponent<Canvas>();
        game.winText = Make("WinText", game.canvasWin.gameObject).AddComponent<TextMeshProUGUI>();
        foreach (var canvas in new[] { game.canvasLose, game.canvasWin })
        {
            AddButton("Replay", canvas, game.ReplayGame);
            AddButton("Menu", canvas, game.BackToMenu);
        }

        // Coins stand at x 3, 5, …, 61: 30 triggers of 1 by 1 at y 0.
        for (var x = 3; x <= 61; x += 2)
        {
            var coin = Make("Coin", x: x);
            coin.AddComponent<CoinLogic>();
            coin.AddComponent<Collider2D>().isTrigger = true;
        }

        for (var x = 10; x <= 50; x += 10)
        {
            var obstacle = Make("Obstacle", x: x);
            obstacle.AddComponent<ObstacleLogic>();
            obstacle.AddComponent<SpriteRenderer>();
            obstacle.AddComponent<Collider2D>().isTrigger = true;
        }
    }
}
