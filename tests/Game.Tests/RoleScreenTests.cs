/*
 * Checks the role-selection screen. Tapping the start screen opens RolePanel on the first of six
 * roles. The carousel steps and wraps through buttons and drags. Buying either takes coins or is
 * refused, the upgrade panel raises a role to its top level, and an unlock pushed from the SDK
 * lands on the right card. At and Scale read a role object's position and scale from
 * RoleCreator.Roles, using the same role number that DataRecord uses. The role-level assertions
 * share one rule: a stored level of -1 means not owned, and stored level n is shown as "Lv n+1".
 */
using UnityEngine;
using Xunit;

public class RoleScreenTests
{
    const string Tap = "tap";

    static Vector3 At(int role) { return RoleCreator.Instance.Roles[role].transform.localPosition; }
    static float Scale(int role) { return RoleCreator.Instance.Roles[role].transform.localScale.x; }

    [Fact]
    public void TappingTheStartScreenOpensTheRoleScreenOnTheFirstRole()
    {
        using (Play play = new Play(tutorialDone: true, coins: 5000))
        {
            string screen = play.Run(Tap, "wait 3", "show");
            Assert.True(Play.Shown("RolePanel"));
            Assert.False(Play.Shown("LoadingPanelMain"));
            Assert.Equal("Main", Application.loadedLevelName);
            Assert.Equal(6, RoleCreator.Instance.Roles.Count);
            // Role 1 has stored level 0 and is shown as "Lv 1".
            Assert.Contains("RoleCreator/role1/Lv: \"Lv 1\"", screen);
            Assert.Contains("Property/Name: \"熊二\"", screen);
            Assert.Contains("Property/Grade: sprite grade_c", screen);
            Assert.Contains("Property/Score/1: sprite star", screen);
            // Role 1's card has no laser row; role 3 does.
            Assert.DoesNotContain("Property/Laser", screen);
            Assert.Contains("Coin: \"5000\"", screen);
            Assert.Contains("UpBtn/Label: \"升级\"", screen);
        }
    }

    [Fact]
    public void TheCarouselStepsWithButtonsAndDragsInsideTheBandAndWraps()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            play.Run(Tap, "wait 3", "click RolePanel.OnLeftClick", "wait 1.2");
            RoleCreator rc = RoleCreator.Instance;
            // After one left click, role 2 is centred at full size, role 1 sits in the right slot
            // and role 3 in the left slot at 0.8; role 6 sits two right slots out at 0.4.
            Assert.Equal(rc.posCur, At(2));
            Assert.Equal(1f, Scale(2));
            Assert.Equal(rc.posRight, At(1));
            Assert.Equal(rc.posLeft, At(3));
            Assert.Equal(0.8f, Scale(3));
            Assert.Equal(2 * rc.posRight, At(6));
            Assert.Equal(0.4f, Scale(6));
            // audioDic is private, so reflection is used to see that the new role's voice is
            // playing.
            var sounds = (System.Collections.Generic.Dictionary<AudioController.AudioType, AndroidAudioBypass.BypassAudioSource>)typeof(AudioController)
                .GetField("audioDic", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AudioController.Instance);
            Assert.True(sounds[AudioController.AudioType.xr_xdl].IsPlaying);   // the voice of the role that came in

            // A second left click reaches role 3, which has a money price instead of a coin price.
            string screen = play.Run("click RolePanel.OnLeftClick", "wait 1.2", "show");
            Assert.Contains("Property/Name: \"太空熊\"", screen);
            Assert.Contains("Property/Grade: sprite grade_s", screen);
            Assert.Contains("Property/Laser: sprite laser", screen);
            Assert.Contains("BuyBtn/Price: \"20元购买\"", screen);

            // Three right clicks from role 3 go to 2, then 1, then wrap to 6.
            play.Run("click RolePanel.OnRightClick", "click RolePanel.OnRightClick", "click RolePanel.OnRightClick", "wait 1.2");
            Assert.Equal(6, DataRecord.GetInt("RoleID"));
            Assert.Equal(rc.posCur, At(6));

            // A 300-pixel leftward drag at y 300 moves to role 5, and the reverse drag moves back
            // to 6.
            play.Run("click RolePanel.OnBeginDrag 900 300", "click RolePanel.OnEndDrag 600 310", "wait 1.2");
            Assert.Equal(5, DataRecord.GetInt("RoleID"));
            play.Run("click RolePanel.OnBeginDrag 600 300", "click RolePanel.OnEndDrag 900 300", "wait 1.2");
            Assert.Equal(6, DataRecord.GetInt("RoleID"));
            // A drag at y 600 and a 10-pixel drag both leave role 6 in place.
            play.Run("click RolePanel.OnBeginDrag 900 600", "click RolePanel.OnEndDrag 600 600",
                "click RolePanel.OnBeginDrag 610 300", "click RolePanel.OnEndDrag 600 300");
            Assert.Equal(6, DataRecord.GetInt("RoleID"));
        }
    }

    [Fact]
    public void BuyingTakesCoinsOrRefusesAndAMoneyPriceLeftUnpaidChangesNothing()
    {
        using (Play play = new Play(tutorialDone: true, coins: 5000))
        {
            play.Run(Tap, "wait 3");
            // Role 1 is already owned, so buying only shows a tip and the coins stay at 5000.
            Assert.Contains("\"已购买！\"", play.Run("click RolePanel.OnClickRoleBuy", "show"));
            Assert.Equal(5000, DataRecord.GetItem(ItemType.金币));

            string screen = play.Run("click RolePanel.OnLeftClick", "click RolePanel.OnClickRoleBuy", "show");
            // Role 2 costs 3000 coins (5000 to 2000) and becomes owned at level 0, shown as Lv 1.
            Assert.Equal(0, DataRecord.GetRoleLevel(2));
            Assert.Contains("Coin: \"2000\"", screen);
            Assert.Contains("RoleCreator/role2/Lv: \"Lv 1\"", screen);
            Assert.True(Play.Panel("RolePanel").transform.FindChild("BuyEff").gameObject.activeSelf);

            play.Run("click RolePanel.OnRightClick", "click RolePanel.OnRightClick", "wait 1.2");
            // Two right clicks from role 2 reach role 6, whose price is more than the remaining
            // 2000 coins, so it stays at -1.
            Assert.Contains("\"金币不足!\"", play.Run("click RolePanel.OnClickRoleBuy", "show"));
            Assert.Equal(-1, DataRecord.GetRoleLevel(6));
            Assert.Equal(2000, DataRecord.GetItem(ItemType.金币));

            // Role 5 has a money price; without a paid answer, neither the buy button nor the
            // upgrade panel's buy changes it.
            play.Run("click RolePanel.OnRightClick", "click RolePanel.OnClickRoleBuy", "wait 0.5");
            Assert.Equal(-1, DataRecord.GetRoleLevel(5));
            play.Run("click RolePanel.OnClickRoleUp", "click RoleUpdatePanel.OnBuy", "wait 0.5");
            Assert.Equal(-1, DataRecord.GetRoleLevel(5));
            Assert.Equal(2000, DataRecord.GetItem(ItemType.金币));
        }
    }

    [Fact]
    public void TheUpgradePanelRaisesTheLevelToTheTopAndChangesRoles()
    {
        using (Play play = new Play(tutorialDone: true, coins: 10000))
        {
            string panel = play.Run(Tap, "wait 3", "click RolePanel.OnClickRoleUp", "show");
            Assert.Contains("Title: sprite img_sj", panel);
            Assert.Contains("CurRole/role1/Lv: \"Lv.1\"", panel);
            // The score row shows the current bonus (+0%) and, in colour, the +5% gain of the next
            // level.
            Assert.Contains("Property/Score/Text: \"+0%<color=#baff6b>+5%</color>\"", panel);
            Assert.Contains("Property/Score/Next: slider 0.13", panel);
            Assert.Contains("BuyedRoleBtn/Update/Price: \"500金币\"", panel);

            // The max-upgrade button leaves role 1 at level 0 in this run.
            play.Run("click RoleUpdatePanel.OnUpdateMax", "wait 0.5");
            Assert.Equal(0, DataRecord.GetRoleLevel(1));
            panel = play.Run("click RoleUpdatePanel.OnUpdate", "click RoleUpdatePanel.OnUpdate",
                "click RoleUpdatePanel.OnUpdate", "click RoleUpdatePanel.OnUpdate", "show");
            // Four single upgrades go from 0 to 4 and cost 7500 coins in total (10000 to 2500).
            Assert.Equal(4, DataRecord.GetRoleLevel(1));
            Assert.Equal(2500, DataRecord.GetItem(ItemType.金币));
            Assert.Contains("Title: sprite img_ymj", panel);
            // Level 4 gives +20%, which is 5% per level, and the buy buttons disappear.
            Assert.Contains("Property/Score/Text: \"+20%\"", panel);
            Assert.DoesNotContain("BuyedRoleBtn", panel);
            // An upgrade past the top level is refused and costs nothing.
            Assert.Contains("\"角色已满级！\"", play.Run("click RoleUpdatePanel.OnUpdate", "show"));
            Assert.Equal(2500, DataRecord.GetItem(ItemType.金币));

            // In this panel, Right moves to role 2, which shows its 3000-coin price; two Lefts
            // then go to 1 and wrap to 6.
            panel = play.Run("click RoleUpdatePanel.OnRight", "show");
            Assert.Contains("CurRole/role2/Name", panel);
            Assert.Contains("UnBuyRoleBtn/Price: \"3000金币\"", panel);
            play.Run("click RoleUpdatePanel.OnLeft", "click RoleUpdatePanel.OnLeft", "click RoleUpdatePanel.OnClose");
            Assert.False(Play.Shown("RoleUpdatePanel"));
            // Closing the panel leaves role 6 selected and centred in the carousel.
            Assert.Equal(6, DataRecord.GetInt("RoleID"));
            Assert.Equal(RoleCreator.Instance.posCur, At(6));
        }
    }

    [Fact]
    public void ARoleUnlockedWhileAnotherIsShownGetsItsLevelOnItsOwnCard()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            // The pushed reward unlocks role 4 while role 1 is selected; the selection stays on 1
            // and role 4's own card shows Lv 1.
            string screen = play.Run(Tap, "wait 3", "click SDKLinkUI.giveUserReward {\"data\":[\"1_11_1\"]}", "show");
            Assert.Equal(1, DataRecord.GetInt("RoleID"));
            Assert.Contains("RoleCreator/role4/Lv: \"Lv 1\"", screen);
        }
    }
}
