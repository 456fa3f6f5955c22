/*
 * Checks the first scene's start screen and its help panel, and that Escape quits the host.
 */
using UnityEngine;
using Xunit;

public class StartScreenTests
{
    [Fact]
    public void TheFirstSceneShowsTheStartScreenWithoutTheMailBadge()
    {
        using (Play play = new Play())
        {
            string screen = play.Run("show");
            Assert.True(Play.Shown("LoadingPanelMain"));
            Assert.Contains("StartTip: \"点击屏幕开始游戏\"", screen);
            Assert.DoesNotContain("MailCount", screen);

            string help = play.Run("click LoadingPanelMain.OnHelp", "show");
            Assert.Equal("帮助", Play.TextOf(Play.Panel("HelpPanel"), "Title"));
            // After help closes, Escape on the start screen sets play.Host.Quit.
            play.Run("click HelpPanel.OnClose", "key Escape");
            Assert.False(Play.Shown("HelpPanel"));
            Assert.True(play.Host.Quit);
        }
    }
}
