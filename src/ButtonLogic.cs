/*
 * Drives a single-scene menu by switching screen GameObjects on and off in response to button
 * clicks wired up in Start. Most handlers hide the current screen and show the next one. The
 * confirm and pause panels are overlays, shown on top without hiding the screen beneath.
 * _prevSettings records which screen opened settings, so SettingsBack can return there.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLogic : MonoBehaviour
{
    public Button welcomeSettings;
    public Button welcomeMain;
    public Button mainSettings;
    public Button mainSelect;
    public Button settingsBack;
    public Button selectLevel;
    public Button selectBack;
    public Button levelPlay;
    public Button levelBack;
    public Button playBack;
    public Button playExit;
    public Button playContinue;

    public GameObject welcomeScreen;
    public GameObject settingsScreen;
    public GameObject mainScreen;
    public GameObject selectScreen;
    public GameObject selectConfirm;
    public GameObject play;
    public GameObject playPause;
    
    /// <summary>
    /// Set to 0 when settings opens from the welcome screen and 1 when it opens from the main
    /// screen; SettingsBack reads it, and it starts at 0.
    /// </summary>
    private int _prevSettings;
    
    private void Start()
    {
        // Other screens are not deactivated here, so they appear only if they are already active
        // in the scene.
        welcomeScreen.SetActive(true);

        welcomeSettings.onClick.AddListener(WelcomeToSettings);
        welcomeMain.onClick.AddListener(WelcomeToMain);
        mainSettings.onClick.AddListener(MainToSettings);
        mainSelect.onClick.AddListener(MainToSelect);
        settingsBack.onClick.AddListener(SettingsBack);
        selectLevel.onClick.AddListener(SelectToConfirm);
        selectBack.onClick.AddListener(SelectToMain);
        levelPlay.onClick.AddListener(ConfirmToPlay);
        levelBack.onClick.AddListener(ConfirmToSelect);
        playBack.onClick.AddListener(PlayToPause);
        playExit.onClick.AddListener(PauseToSelect);
        playContinue.onClick.AddListener(PauseToPlay);
    }
    
    private void WelcomeToSettings()
    {
        welcomeScreen.SetActive(false);
        settingsScreen.SetActive(true);
        _prevSettings = 0;
    }

    private void WelcomeToMain()
    {
        welcomeScreen.SetActive(false);
        mainScreen.SetActive(true);
    }
    
    private void MainToSettings()
    {
        mainScreen.SetActive(false);
        settingsScreen.SetActive(true);
        _prevSettings = 1;
    }

    private void MainToSelect()
    {
        mainScreen.SetActive(false);
        selectScreen.SetActive(true);
    }
    
    private void SelectToMain()
    {
        selectScreen.SetActive(false);
        mainScreen.SetActive(true);
    }
    
    /// <summary>
    /// Shows the confirm overlay and leaves the select screen active underneath; ConfirmToSelect
    /// only hides the overlay again.
    /// </summary>
    private void SelectToConfirm()
    {
        selectConfirm.SetActive(true);
    }
    
    private void ConfirmToSelect()
    {
        selectConfirm.SetActive(false);
    }

    /// <summary>
    /// Hides both the overlay and the select screen under it before showing the play view.
    /// </summary>
    private void ConfirmToPlay()
    {
        selectConfirm.SetActive(false);
        selectScreen.SetActive(false);
        play.SetActive(true);
    }

    private void PlayToPause()
    {
        playPause.SetActive(true);
    }

    private void PauseToPlay()
    {
        playPause.SetActive(false);
    }

    /// <summary>
    /// Closing the pause overlay and the play view together goes straight back to level select,
    /// skipping the main screen.
    /// </summary>
    private void PauseToSelect()
    {
        playPause.SetActive(false);
        play.SetActive(false);
        selectScreen.SetActive(true);
    }
    
    /// <summary>
    /// Example: when settings was opened through MainToSettings, _prevSettings is 1, so going back
    /// reactivates mainScreen.
    /// </summary>
    private void SettingsBack()
    {
        settingsScreen.SetActive(false);
        switch (_prevSettings)
        {
            case 0:
                welcomeScreen.SetActive(true);
                break;
            case 1:
                mainScreen.SetActive(true);
                break;
        }
    }
}
