/*
 * Exercises the pause menu in normal level 1. ToLevel1 is the click script from the start screen
 * into the round. On reads whether a PausePanel child is active, Music finds an AudioSource by its
 * clip name, and Clock reads the countdown text. The tests check that the button and "background"
 * both pause time and sound, that the switches are written to DataRecord, that continue restores
 * time and the reeling loop, and that restart reloads the level. They also check that pause is
 * refused during the tutorial, while a loading panel shows and after game over, and that restart
 * is greyed in endless mode.
 */
using System.Linq;
using System.Reflection;
using AndroidAudioBypass;
using UnityEngine;
using Xunit;
using AT = AudioController.AudioType;

// Pause menu: pausing from the button and the background, its refusals, the switches, continue,
// restart and back to the role screen.
public class PauseTests
{
    /// <summary>
    /// The waits let each scene or panel settle before the next click reaches it.
    /// </summary>
    static readonly string[] ToLevel1 = { "tap", "wait 3", "click RolePanel.OnClickStartGame", "wait 1",
        "click Level1.OnChoose", "click MissionPanel.OnGameStart", "wait 4" };

    static bool On(string path) { return Play.Panel("PausePanel").transform.FindChild(path).gameObject.activeSelf; }
    /// <summary>
    /// First throws when no source carries that clip, which fails the test at once.
    /// </summary>
    static AudioSource Music(string name) { return AudioController.Instance.gameObject.GetComponents<AudioSource>().First(a => a.clip != null && a.clip.name == name); }
    static string Clock() { return Play.TextOf(Play.Panel("GameRunPanel"), "Time/CountDown"); }

    [Fact]
    public void TheButtonAndTheBackgroundPauseTheRoundAndTheMenuSwitchesContinuesAndGoesHome()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            play.Run(ToLevel1);
            // A sound started before the pause shows that pausing holds sound effects as well as
            // time.
            BypassAudioSource button = AudioController.Instance.Play(AT.yx_anniu, 1, 1);
            play.Run("click GameRunPanel.OnPause");
            // The clock is read before a 1-second wait; an unchanged value proves the countdown
            // stopped.
            string clock = Clock();
            play.Run("wait 1");
            Assert.True(Play.Shown("PausePanel") && GameManager.Instance.IsPaused && button.IsPaused && clock == Clock());
            Assert.True(On("MusicOn") && On("SoundOn") && !On("MusicOff") && !On("SoundOff") && !On("RestartDisable"));

            play.Run("click PausePanel.OnMusicOff", "click PausePanel.OnSoundOff");
            Assert.True(On("MusicOff") && On("SoundOff") && !On("MusicOn") && !On("SoundOn") && !Music("bgm_01").isPlaying && !Music("bgm_xzrw").isPlaying);
            // GetBool is given a default of true, so false can only come from a value that was
            // actually written.
            Assert.False(DataRecord.GetBool(AudioController.PREF_MUSIC_KEY, true) || DataRecord.GetBool(AudioController.PREF_SOUND_KEY, true));

            play.Run("click PausePanel.OnContinue", "wait 1");
            // After continue, the clock moves again within one second.
            Assert.True(!Play.Shown("PausePanel") && !GameManager.Instance.IsPaused && clock != Clock());
            // The background event pauses like the button and keeps the switches that were turned
            // off.
            play.Run("background");
            Assert.True(Play.Shown("PausePanel") && GameManager.Instance.IsPaused && On("MusicOff") && On("SoundOff"));

            play.Run("click PausePanel.OnBackToMain", "wait 3");
            Assert.True(Play.Shown("RolePanel") && !Play.Shown("PausePanel") && !Play.Shown("GameRunPanel"));
            Assert.Equal("Main", Application.loadedLevelName);
        }
    }

    [Fact]
    public void ContinueBringsBackTheReelingLoopAndRestartReloadsTheLevel()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            play.Run(ToLevel1);
            play.Run("tap");
            while (!PlayerHook.Instance.isCatchBack) play.Run("wait 0.01");
            Assert.True(Music("yx_gzs").isPlaying);
            play.Run("click GameRunPanel.OnPause");
            Assert.False(Music("yx_gzs").isPlaying);
            play.Run("click PausePanel.OnContinue");
            Assert.True(Music("yx_gzs").isPlaying);

            // Restart, then background at once: the loading panel is up, so the background pause
            // is not taken.
            play.Run("wait 10", "click GameRunPanel.OnPause", "click PausePanel.OnRestart", "background");
            Assert.True(Play.Shown("LoadingPanel") && !Play.Shown("PausePanel"));   // no pause while a loading panel shows
            play.Run("wait 4");
            Assert.True(!Play.Shown("LoadingPanel") && !GameManager.Instance.IsPaused && PlayerHook.Instance.isCanOperation);
            Assert.Equal("0 / 400", Play.TextOf(Play.Panel("GameRunPanel"), "Score"));
            // The restarted level starts again at a 0 / 400 score, with the countdown within two
            // seconds of 60.
            Assert.InRange(int.Parse(Clock()), 58, 60);
        }
    }

    [Fact]
    public void PauseIsRefusedInTheTutorialAndWhenTheRoundIsOverAndRestartIsGreyedInEndlessMode()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            play.Run(ToLevel1);
            // The tutorial flag is set directly so the refusal can be tested inside a normal
            // round.
            UIManager.Instance.mTutorial = true;
            play.Run("click GameRunPanel.OnPause", "background");
            Assert.True(!Play.Shown("PausePanel") && !GameManager.Instance.IsPaused);
            UIManager.Instance.mTutorial = false;

            // _mEndlessMode is private, so reflection sets it just long enough to see restart
            // greyed, then clears it for the rest of the test.
            typeof(GameManager).GetField("_mEndlessMode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameManager.Instance, true);
            play.Run("click GameRunPanel.OnPause");
            Assert.True(On("RestartDisable"));
            typeof(GameManager).GetField("_mEndlessMode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GameManager.Instance, false);
            // Waiting 62 seconds ends the round, after which both pause routes are refused.
            play.Run("click PausePanel.OnContinue", "wait 62", "click GameRunPanel.OnPause", "background");
            Assert.True(GameManager.Instance.IsGameOver && !Play.Shown("PausePanel"));
        }
    }
}
