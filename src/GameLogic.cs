/*
 * Runs the in-game scene. Each frame it makes the camera follow the player, toggles pause on
 * Escape and checks for a loss or a win. Start finds the health and coin labels by object name
 * under the main canvas and keeps them in static fields, so the static ReduceHealth and AddCoin,
 * called by obstacles and coins, can update them. IsGameStarted also serves as the pause flag that
 * Player reads to stop moving and jumping. Pausing also sets Time.timeScale to 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    public Canvas canvas;
    public Canvas canvasPause;
    public Canvas canvasLose;
    public Canvas canvasWin;

    public Button buttonPlay;
    public Button buttonExit;

    public TextMeshProUGUI winText;

    /// <summary>
    /// Static, so the count survives scene loads; BackToMenu and ReplayGame reset it to 0.
    /// </summary>
    public static int CoinsValue;
    public static bool IsGameStarted;

    private static TextMeshProUGUI _healthText;
    private static TextMeshProUGUI _coinText;
    private Camera _mainCamera;
    private bool _isWon;
    private bool _isLose;
    private bool _isFirstSound = true;

    private void Start()
    {
        _mainCamera = Camera.main;
        IsGameStarted = true;
        // Time.timeScale is global and survives scene loads, so a scene entered from the pause
        // menu would otherwise stay frozen at 0.
        Time.timeScale = 1f;

        var textComponents = canvas.GetComponentsInChildren<TextMeshProUGUI>();

        foreach (var textComponent in textComponents)
        {
            switch (textComponent.name)
            {
                case "HealthText":
                    _healthText = textComponent;
                    break;
                case "CoinText":
                    _coinText = textComponent;
                    break;
            }
        }

        // Reads Player.Health, which Player.Start sets to maxHealth.
        _healthText.text = Player.Health.ToString();
    }

    private void Update()
    {
        MoveCamera();
        PauseLogic();
        GameEndLogic();
    }

    public static void ReduceHealth()
    {
        Player.Health--;
        _healthText.text = Player.Health.ToString();
    }

    public static void AddCoin()
    {
        CoinsValue++;
        _coinText.text = CoinsValue.ToString();
    }

    private void MoveCamera()
    {
        var cameraTransform = _mainCamera.transform;
        // Keeps the camera 4 units ahead of the player on x, with y and z left unchanged.
        cameraTransform.position = new Vector3(Player.PlayerTransform.position.x + 4, cameraTransform.position.y,
            cameraTransform.position.z);
    }

    private void PauseLogic()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsGameStarted)
            {
                PauseGame();
            }
            else
            {
                ContinueGame();
            }
        }
    }

    public void PauseGame()
    {
        canvasPause.gameObject.SetActive(true);
        Time.timeScale = 0f;
        IsGameStarted = false;
    }

    public void ContinueGame()
    {
        canvasPause.gameObject.SetActive(false);
        Time.timeScale = 1f;
        IsGameStarted = true;
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene("MainMenu");
        CoinsValue = 0;
    }

    public void ReplayGame()
    {
        SceneManager.LoadScene("Game");
        CoinsValue = 0;
    }

    private void GameEndLogic()
    {
        // Lose check: the lose canvas is set active every frame while health is 0 or below. On the
        // first such frame the sound plays and _isFirstSound is cleared. On later frames the early
        // return skips the win check.
        if (Player.Health <= 0)
        {
            canvasLose.gameObject.SetActive(true);
            IsGameStarted = false;

            if (!_isFirstSound)
            {
                return;
            }

            var audio = FindObjectOfType(typeof(AudioManager)) as AudioManager;
            audio.Play("what");
            _isFirstSound = false;
        }

        // Win check: for example, a player x of 63.6 gives 63.6 + 4.5 = 68.1, which is above 68,
        // so the level counts as won. This branch shares _isFirstSound with the lose branch, so
        // only one end sound plays.
        if (Player.PlayerTransform.position.x + 4.5f > 68f)
        {
            canvasWin.gameObject.SetActive(true);
            winText.text = $"You have collected \n{CoinsValue} coins";
            IsGameStarted = false;

            if (_isFirstSound)
            {
                var audio = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                audio.Play("what");
                _isFirstSound = false;
            }
        }
    }
}
