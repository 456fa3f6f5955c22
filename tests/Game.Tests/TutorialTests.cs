/*
 * Drives a fresh profile through the first-run tutorial with the Play command runner, then checks
 * the game's singletons, panels and saved prefs after each step. Both tests start from
 * AtFirstStop, which leaves the game paused at the tutorial's first prompt. TutorialText reads
 * that prompt only while its panel is shown. The first test walks the four item steps, the victory
 * screen, the role screen and the guided level select into level one. The second checks that
 * locked item buttons, pause and backgrounding are all ignored.
 */
using UnityEngine;
using Xunit;

// The first run's tutorial: the tutorial level, its item steps, the guided role and level screens.
public class TutorialTests
{
    const string Tap = "tap";

    /// <summary>A new profile, tapped through the start screen to the tutorial's first swing stop.</summary>
    static Play AtFirstStop()
    {
        // Starting with tutorialDone false is what makes the first tap lead into the tutorial
        // level, which the first test confirms through mTutorial and the tutorial role id.
        Play play = new Play(tutorialDone: false);
        play.Run(Tap, "wait 7");
        return play;
    }

    /// <summary>
    /// Returning null while TutorialObj is hidden lets asserts tell "no prompt" apart from a prompt
    /// whose text changed.
    /// </summary>
    static string TutorialText() { return GamerunPanel.instance.TutorialObj.activeSelf ? GamerunPanel.instance.TutorialTxt.text : null; }

    [Fact]
    public void TheFirstRunPlaysTheTutorialAndLevelOneSavesItDone()
    {
        using (Play play = AtFirstStop())
        {
            Assert.True(UIManager.Instance.mTutorial);
            Assert.Equal(UIManager.TutorialRoleId, DataRecord.GetInt("RoleID"));
            Assert.Equal(4, MapManager.Instance.PickableTotal);
            Assert.Contains("Score: \"0 / 2900\"", play.Run("show"));
            Assert.Equal("点击屏幕，抓住大石头", TutorialText());
            Assert.True(GameManager.Instance.IsPaused);

            // Each catch unlocks the button named by the steps left: bomb, honey, gold hand, luck.
            string[,] steps = {
                { "OnBomb", "石头不值钱，用炸弹炸掉它", "点击屏幕，抓住大金块" },
                { "OnHoneyPot", "使用蜂蜜罐，拉得更快", "点击屏幕，再抓一块大石头" },
                { "OnGoldHand", "使用点金手，石头变成金块", "点击屏幕，抓住钻石" },
                { "OnLuckyClover", "使用幸运草，这次得分翻倍", null } };
            // Row i holds the button to click, the prompt expected before that click and the
            // prompt expected after the wait; the last row's null means no prompt follows the luck
            // step.
            for (int i = 0; i < 4; i++)
            {
                play.Run("tap", "wait 1");
                Assert.Equal(steps[i, 1], TutorialText());
                Assert.True(GamerunPanel.instance.fingerObj.activeSelf);
                play.Run("click GameRunPanel." + steps[i, 0]);
                Assert.False(GameManager.Instance.IsPaused);
                Assert.Null(TutorialText());
                // The last step waits 5 rather than 3, and the round must be over by then because
                // VictoryPanel is asserted right after the loop.
                play.Run(i < 3 ? "wait 3" : "wait 5");
                Assert.Equal(steps[i, 2], TutorialText());
            }
            Assert.True(PlayerHook.Instance.isChangeItem);

            Assert.True(Play.Shown("VictoryPanel"));
            Assert.Contains("LevelName: \"教学关\"", play.Run("show"));
            Assert.True(VictoryPanel.instance.BlackCover.activeSelf);

            play.Run("click VictoryPanel.OnHome", "wait 3");
            Assert.True(Play.Shown("RolePanel"));
            Assert.True(RoleRelatePanel.Instance.blcakCover.activeSelf);
            // Leaving the tutorial switches the saved role to 1 and sets the tutorial role's level
            // to -1.
            Assert.Equal(1, DataRecord.GetInt("RoleID"));
            Assert.Equal(-1, DataRecord.GetRoleLevel(UIManager.TutorialRoleId));

            play.Run("click RolePanel.OnClickStartGame", "wait 1");
            Assert.True(LevelSelectPanel.Instance.fingerItem.activeSelf);
            Assert.False(LevelSelectPanel.Instance.btnBack.activeSelf);
            play.Run("click Level1.OnChoose");
            Assert.True(LevelSelectPanel.Instance.fingerClick.activeSelf);
            // The tutorial pref is still true here; only starting level one clears it, which the
            // prefs check below confirms with "tutorial = 0".
            Assert.True(DataRecord.GetBool("tutorial", true));

            play.Run("click MissionPanel.OnGameStart", "wait 5");
            Assert.False(UIManager.Instance.mTutorial);
            Assert.Contains("tutorial = 0", play.Run("prefs"));
            Assert.Contains("Score: \"0 / 400\"", play.Run("show"));
            Assert.Equal(1, MapManager.Instance.CurrentLevelIndex);
        }
    }

    [Fact]
    public void ButtonsNotYetUnlockedDoNothingAndPauseIsRefused()
    {
        using (Play play = AtFirstStop())
        {
            // No catch has happened yet, so the bomb button is still locked and the prompt must
            // stay the same.
            play.Run("click GameRunPanel.OnBomb");
            Assert.Equal("点击屏幕，抓住大石头", TutorialText());

            // The catch unlocks the bomb only; the other three stay dead, and the game stays paused.
            play.Run("tap", "wait 1", "click GameRunPanel.OnLuckyClover", "click GameRunPanel.OnHoneyPot",
                "click GameRunPanel.OnGoldHand", "wait 1");
            Assert.Equal("石头不值钱，用炸弹炸掉它", TutorialText());
            Assert.True(GameManager.Instance.IsPaused);
            Assert.False(PlayerHook.Instance.isChangeItem);
            Assert.False(Play.Shown("ShopPanel"));
            Assert.Contains("Score: \"0 / 2900\"", play.Run("show"));

            // Running again, the pause button and leaving the app both leave the round running.
            play.Run("click GameRunPanel.OnBomb", "click GameRunPanel.OnPause", "background", "wait 0.5");
            Assert.False(Play.Shown("PausePanel"));
            Assert.False(GameManager.Instance.IsPaused);
            Assert.Contains("Score: \"30 / 2900\"", play.Run("show"));
        }
    }
}
