/*
 * Pause popup. Show sets Time.timeScale to 0 and loads the checkboxes and achievement count from
 * the current settings. Each exit button sets the scale back to 1. Resume and restart go through
 * Close, which also raises closePauseMenu; the menu button loads the menu scene instead. The
 * checkbox handlers apply sound, music and arrow controls at once and store them in PlayerPrefs.
 */
using System;
using UnityEngine;

public class PopupPause : PopupCore
{
    [SerializeField]
    private Game _game;

    [SerializeField]
    private ButtonCore _btnResume;

    [SerializeField]
    private ButtonCore _btnRestart;

    [SerializeField]
    private ButtonCore _btnMenu;

    [SerializeField]
    private Checkbox _chkSound;

    [SerializeField]
    private Checkbox _chkMusic;

    [SerializeField]
    private Checkbox _chkControls;

    [SerializeField]
    private exSpriteFont _lblAchievements;

    public event Action closePauseMenu;

    private void Awake()
    {
        _btnResume.onUp += BtnResumeOnUp;
        _btnRestart.onUp += BtnRestartOnUp;
        _btnMenu.onUp += BtnMenuOnUp;
        _chkSound.onUp += ChkSoundOnUp;
        _chkMusic.onUp += ChkMusicOnUp;
        _chkControls.onUp += ChkControlsOnUp;
    }

    public override void Show()
    {
        Time.timeScale = 0;
        base.Show();

        // The checkbox is on when the sound is not muted; music follows the same rule.
        _chkSound.isOn = !AudioPlayer.instance.SoundMute;
        _chkMusic.isOn = !AudioPlayer.instance.MusicMute;
        _chkControls.isOn = PlayerPrefs.GetInt("Controls", 0) != 0;
        AchievmentForm();
    }

    public void AchievmentForm()
    {
        // Reads like "3 / 16": finished achievements over all achievements.
        _lblAchievements.text = Stats.instance.GetFinishedAchivments().Count + " / " + Stats.instance.achivments.Count;
    }

    private void Close()
    {
        Time.timeScale = 1;
        Hide();
        if (closePauseMenu != null)
        {
            closePauseMenu();
        }
    }

    private void BtnResumeOnUp()
    {
        Close();
    }

    private void BtnRestartOnUp()
    {
        Close();
        _game.RestartLevel();
    }

    private void BtnMenuOnUp()
    {
        // Time.timeScale carries over into the next scene, so it is reset before loading. Skipping
        // Close means closePauseMenu is not raised.
        Time.timeScale = 1;
        Stats.instance.chooseMenuOrLevels = true;
        Application.LoadLevel("menu");
    }

    private void ChkSoundOnUp(bool isOn)
    {
        AudioPlayer.instance.SoundMute = !isOn;
        PlayerPrefs.SetInt("sound_on", isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void ChkMusicOnUp(bool isOn)
    {
        AudioPlayer.instance.MusicMute = !isOn;
        PlayerPrefs.SetInt("music_on", isOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void ChkControlsOnUp(bool isOn)
    {
        PlayerPrefs.SetInt("Controls", isOn ? 1 : 0);
        PlayerPrefs.Save();
        Stats.instance.enableArrowControl = isOn;
        // With no Cheburek in the scene, only the stored preference and the Stats flag change.
        if (Cheburek.Instance != null)
        {
            Cheburek.Instance.arrowContol = isOn;
        }
    }
}
