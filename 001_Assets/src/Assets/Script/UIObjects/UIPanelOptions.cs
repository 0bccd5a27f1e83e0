/**
 * UIPanelOptions.cs
 **/
using UnityEngine;
using UnityEngine.UI;

public class UIPanelOptions : PanelDialog 
{
    public Text textSpeedValue;
    public Text textAutoSkipValue;

    public Text textMusicValue;
    public Text textSfxValue;

    /// <summary>
    /// Fills the auto-skip, speed and music labels from the saved settings each time the panel
    /// opens.
    /// </summary>
    public override void OnOpenned() 
    {
        base.OnOpenned();
        updateAutoSKipValue();
        updateBattleSpeedValue();
        updateBattleMusicValue();
    }

    /// <summary>
    /// Each handler changes one setting, refreshes its label and saves at once; the audio handlers
    /// also switch playback and log an analytics event.
    /// </summary>
    public void OnAutoSkipValueChanged()
    {
        PlayerInfo.sharedInstance.settings.autoSkip ^= true;
        updateAutoSKipValue();
        PlayerInfo.sharedInstance.Save();
    }

    public void OnBattleSpeedValueChanged()
    {
        PlayerInfo.sharedInstance.settings.speed += 1;
        // speed stays between -1 and Length-2 so that speed + 1 indexes battleTimeScales and the
        // labels. With 4 scales it cycles -1, 0, 1, 2 and then wraps back to -1.
        if (PlayerInfo.sharedInstance.settings.speed + 1 >= PlayerInfo.sharedInstance.battleTimeScales.Length) {
            PlayerInfo.sharedInstance.settings.speed = -1;
        }

        this.updateBattleSpeedValue();
        PlayerInfo.sharedInstance.Save();
    }

    public void OnBattleMusicValueChanged()
    {
        PlayerInfo.sharedInstance.settings.musicOn ^= true;
        this.updateBattleMusicValue();
        PlayerInfo.sharedInstance.Save();

        // Playback and the logged event follow the new value after saving, so audio_music_off is
        // sent when music has just been turned off.
        if (!PlayerInfo.sharedInstance.settings.musicOn) {
            BackgroundMusic.EnableMusic(false);
            GoogleAnaliticsComponent.Instance.LogEvent("settings","audio","audio_music_off",0);
        } else {
            BackgroundMusic.EnableMusic(true);     
            GoogleAnaliticsComponent.Instance.LogEvent("settings","audio","audio_music_on",0);                   
        }
    }

    /// <summary>
    /// Works like the music toggle but switches sound effects through BackgroundMusic.EnableSfx and
    /// logs the sfx on or off action.
    /// </summary>
    public void OnBattleSfxValueChanged()
    {
        PlayerInfo.sharedInstance.settings.sfxOn ^= true;
        updateBattleSfxValue();
        PlayerInfo.sharedInstance.Save();

        if (!PlayerInfo.sharedInstance.settings.sfxOn) {
            BackgroundMusic.EnableSfx(false);
            GoogleAnaliticsComponent.Instance.LogEvent("settings","audio","audio_sfx_off",0);
        } else {
            BackgroundMusic.EnableSfx(true);
            GoogleAnaliticsComponent.Instance.LogEvent("settings","audio","audio_sfx_on",0);
        }
    }

    private void updateBattleSpeedValue() 
    {
        // Labels are picked by speed + 1: slow at -1, normal at 0, fast at 1, and the fourth and
        // fifth entries at 2 and 3.
        string[] speedStrings = new string[]{
            LocalLang.findTextWithStringId("lb_opt_speed_slow"),
            LocalLang.findTextWithStringId("lb_opt_speed_normal"),
            LocalLang.findTextWithStringId("lb_opt_speed_fast"),
            LocalLang.findTextWithStringId("lb_opt_speed_vslow"),
            LocalLang.findTextWithStringId("lb_opt_speed_pslow")
        };
        this.textSpeedValue.text = speedStrings[PlayerInfo.sharedInstance.settings.speed + 1];
    }

    private void updateBattleMusicValue()
    {
        string[] musicStrings = new string[]{
            "ON",
            "OFF"
        };
        this.textMusicValue.text = musicStrings[PlayerInfo.sharedInstance.settings.musicOn ? 0 : 1];
    }

    private void updateBattleSfxValue()
    {
        string[] musicStrings = new string[]{
            "ON",
            "OFF"
        };
        this.textSfxValue.text = musicStrings[PlayerInfo.sharedInstance.settings.sfxOn ? 0 : 1];
    }

    private void updateAutoSKipValue()
    {        
        if (PlayerInfo.sharedInstance.settings.autoSkip) {
            this.textAutoSkipValue.text = "ON";
        } else {
            this.textAutoSkipValue.text = "OFF";
        }
    }
}
