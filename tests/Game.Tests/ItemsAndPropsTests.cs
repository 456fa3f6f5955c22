using UnityEngine;
using Xunit;

// Power-up items from the run screen's buttons with their buff bars, and the scene props placed on
// level 6 (Maps/Level_1-6_Map.json), caught by dropping the swinging hook at them.
public class ItemsAndPropsTests
{
    static readonly ItemType[] Items = { ItemType.炸弹, ItemType.蜂蜜罐, ItemType.幸运草, ItemType.点金手, ItemType.金刚钻 };
    static readonly string[] Buttons = { "OnBomb", "OnHoneyPot", "OnLuckyClover", "OnGoldHand", "OnBit" };

    /// <summary>Level running (role 1 at roleLevel), with stock of every item.</summary>
    static Play Running(int level, int stock, int roleLevel = 0)
    {
        Play play = StoryModeTests.AtLevelMap(passed: level - 1);
        DataRecord.SetRoleLevel(1, roleLevel);
        foreach (ItemType item in Items) DataRecord.SetItem(item, stock);
        play.Run("click Level" + level + ".OnChoose", "click MissionPanel.OnGameStart", "wait 6");
        return play;
    }

    /// <summary>Taps when the hook points at angle degrees (0 down, negative left); waits till it is back or holds.</summary>
    static void DropAt(Play play, float angle, bool reel = true)
    {
        while (System.Math.Abs((PlayerHook.Instance.hookParent.transform.eulerAngles.z - angle + 540) % 360 - 180) > 0.8f) play.Run("wait 0.01");
        play.Run("tap");
        while (reel ? PlayerHook.Instance.isCatch || PlayerHook.Instance.isCatchBack : !PlayerHook.Instance.isCatchBack) play.Run("wait 0.01");
    }

    static string Text(string path) { return Play.TextOf(Play.Panel("GameRunPanel"), path); }
    static bool Active(string path) { return Play.Panel("GameRunPanel").transform.FindChild(path).gameObject.activeSelf; }
    static float Bar(string buff) { return Play.Panel("GameRunPanel").transform.FindChild("Buffs/" + buff + "/Process").GetComponent<UnityEngine.UI.Image>().fillAmount; }
    static int Score { get { return int.Parse(Text("Score").Split(' ')[0]); } }

    /// <summary>The map item at map pixel (x, y), shown or hidden; null once it is gone.</summary>
    static GameObject At(float x, float y)
    {
        foreach (Transform t in LevelCreator.Instance.transform)
            if (t.localPosition == new Vector3(x, y, 0)) return t.gameObject;
        return null;
    }

    [Fact]
    public void TheBombBlowsUpTheHeldItemForItsBaseScoreAndTheHookReturnsEmptyAtBaseSpeed()
    {
        using (Play play = Running(1, 1))
        {
            Assert.True(Active("Items/Bomb/Tip"));
            DropAt(play, -64, false);
            play.Run("click GameRunPanel.OnBomb");
            Assert.Equal(0, DataRecord.GetItem(ItemType.炸弹));
            Assert.Equal("0", Text("Items/Bomb/Num"));
            Assert.False(Active("Items/Bomb/Tip"));
            play.Run("wait 0.25");
            Assert.Null(At(343, 435));
            Assert.Equal("400 / 400", Text("Score"));
            Assert.Equal(PlayerHook.Instance.backSpeedOrgin, PlayerHook.Instance.backSpeed);
            while (PlayerHook.Instance.isCatchBack) play.Run("wait 0.01");
            Assert.Equal("400 / 400", Text("Score"));
            Assert.Equal(17, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
        }
    }

    [Fact]
    public void HoneyReelsAHeldItemAtTopSpeedForFifteenSecondsPlusItemUpWhileItsBarShrinks()
    {
        // Role 1 at level 1: ItemUp 1, so 16 s of play, counted down by the fixed step.
        using (Play play = Running(1, 1, roleLevel: 1))
        {
            play.Run("click GameRunPanel.OnHoneyPot");
            float start = Time.time;
            Assert.Equal("0", Text("Items/Honey/Num"));
            Assert.False(Active("Items/Honey/Tip"));
            Assert.InRange(PlayerHook.Instance.backSpeedUpDuration, 15.9f, 16f);
            DropAt(play, -46, false);
            Assert.Equal(600f, PlayerHook.Instance.backSpeed);
            play.Run("wait 6");
            Assert.Equal(PlayerHook.Instance.backSpeedUpDuration / 16, Bar("Honey"), 3);
            Assert.Equal(1 - (Time.time - start) / 16, Bar("Honey"), 2);
            play.Run("wait " + (start + 16.1f - Time.time));
            Assert.False(Active("Buffs/Honey"));
            DropAt(play, -32, false);
            Assert.Equal(450f, PlayerHook.Instance.backSpeed);
        }
    }

    [Fact]
    public void TheCloverDoublesTheScoreOfACatch()
    {
        using (Play play = Running(1, 1))
        {
            play.Run("click GameRunPanel.OnLuckyClover");
            Assert.Equal("0", Text("Items/Lucky/Num"));
            Assert.False(Active("Items/Lucky/Tip"));
            Assert.True(Active("Buffs/Lucky"));
            DropAt(play, -64);
            Assert.Equal("800 / 400", Text("Score"));
            Assert.InRange(Bar("Lucky"), 0.5f, 0.95f);
        }
    }

    [Fact]
    public void TheGoldHandTurnsAHeldStoneIntoMiddleGoldWithANewScore()
    {
        using (Play play = Running(1, 1))
        {
            DropAt(play, -46, false);
            play.Run("click GameRunPanel.OnGoldHand");
            Assert.Equal("0", Text("Items/GoldHand/Num"));
            Assert.False(Active("Items/GoldHand/Tip"));
            Assert.True(Active("Buffs/GoldHand"));
            Assert.Null(At(395, 359));
            Assert.NotNull(GameObject.Find("LevelCreator/GoldMiddle(Clone)"));
            while (PlayerHook.Instance.isCatchBack) play.Run("wait 0.01");
            Assert.InRange(Score, 150, 250);
            Assert.Equal(17, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
        }
    }

    [Fact]
    public void TheDrillPassesThroughTrash()
    {
        using (Play play = Running(1, 1))
        {
            play.Run("click GameRunPanel.OnBit");
            Assert.Equal(0, DataRecord.GetItem(ItemType.金刚钻));
            Assert.True(Active("Buffs/Bit"));
            DropAt(play, -46);
            Assert.NotNull(At(395, 359));
            Assert.Equal("0 / 400", Text("Score"));
            Assert.Equal(18, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
        }
    }

    [Fact]
    public void WithoutStockAButtonOpensTheShopAndPausedOrOverNothingHappens()
    {
        using (Play play = Running(1, 0))
        {
            foreach (string button in Buttons)
            {
                play.Run("click GameRunPanel." + button);
                Assert.True(Play.Shown("ShopPanel"));
                play.Run("click ShopPanel.OnClose");
            }
            // Paused (the shop is open), not reeling (the bomb) or over: stock is kept, no buff
            // starts and no shop opens.
            foreach (ItemType item in Items) DataRecord.SetItem(item, item == ItemType.炸弹 ? 0 : 1);
            play.Run("click GameRunPanel.OnBomb");
            Assert.True(GameManager.Instance.IsPaused);
            foreach (string button in Buttons) play.Run("click GameRunPanel." + button);
            play.Run("click ShopPanel.OnClose", "wait 0.2");
            DataRecord.SetItem(ItemType.炸弹, 1);
            play.Run("click GameRunPanel.OnBomb");
            play.Run("wait 62");
            Assert.True(GameManager.Instance.IsGameOver);
            foreach (string button in Buttons) play.Run("click GameRunPanel." + button);
            foreach (ItemType item in Items) Assert.Equal(1, DataRecord.GetItem(item));
            Assert.False(Play.Shown("ShopPanel"));
            foreach (Transform buff in Play.Panel("GameRunPanel").transform.FindChild("Buffs")) Assert.False(buff.gameObject.activeSelf);
        }
    }

    [Fact]
    public void ATipStillShownWhenTheRoundsPanelClearsTheScreenGoesBackToThePoolOnce()
    {
        using (Play play = Running(1, 0))
        {
            // A gift-code answer comes 1.5 s after the round ends: the fail panel hides its tip at
            // 2 s, the tip's own hide follows at 2.5 s. Two tips later are two objects.
            while (!GameManager.Instance.IsGameOver) play.Run("wait 0.1");
            play.Run("wait 1.5", "click SDKLinkUI.onGotCDKeyData \"\"", "wait 1.5");
            Assert.True(Play.Shown("FailPanel"));
            string screen = play.Run("click SDKLinkUI.onGotCDKeyData \"\"", "click FailPanel.OnBuy", "show");
            Assert.Contains("Tip: \"无效的操作！\"", screen);
            Assert.Contains("Tip: \"金币不足!\"", screen);
        }
    }

    [Fact]
    public void AreaPropsBlowUpClearPullHideAndFadeTheItemsInTheirRange()
    {
        // Role 1 at level 1: ScoreUp 0.05 of a catch or of the wire's row comes on top.
        using (Play play = Running(6, 0, roleLevel: 1))
        {
            Assert.Equal(32, LevelCreator.Instance.GetComponentsInChildren<Pickable>(true).Length);
            // The bomb takes the two items in its range with it, for no score.
            DropAt(play, -70);
            Assert.Null(At(227, 430));
            Assert.Null(At(150, 470));
            Assert.Null(At(160, 370));
            Assert.Equal(0, Score);

            // The wire clears its column 0.5 s later: 201 + 50, and the role's 5 % of it.
            DropAt(play, -50, false);
            Assert.NotNull(At(303, 100));
            play.Run("wait 0.5");
            Assert.Null(At(303, 200));
            Assert.Null(At(303, 100));
            Assert.Equal(251 + 12, Score);

            // The magnet pulls in two golds and is reeled in for their sum, 76 + 50.
            DropAt(play, -30);
            Assert.Null(At(360, 230));
            Assert.Null(At(380, 140));
            Assert.Equal(263 + 126 + 6, Score);

            // The lamp hides the items in its range till it is caught, then fades them in over
            // 50 fixed steps (about half way when the hook is back), once each.
            Assert.False(At(580, 70).activeSelf);
            DropAt(play, -10);
            Assert.InRange(At(540, 85).GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
            play.Run("wait 1.5");
            Assert.True(At(580, 70).activeSelf);
            Assert.Equal(Color.white, At(540, 85).GetComponent<SpriteRenderer>().color);
            Assert.True(At(564, 147).transform.FindChild("Halo").gameObject.activeSelf);

            // The spray fades the items in its range; caught, it shows them again and scores 50.
            Assert.True(At(890, 115).GetComponent<SpriteRenderer>().color.a < 1);
            DropAt(play, 30);
            Assert.Equal(1f, At(890, 115).GetComponent<SpriteRenderer>().color.a);
            Assert.Null(At(860, 199));
            Assert.Equal(395 + 50 + 2, Score);
        }
    }

    [Fact]
    public void MoversTheSnakeRoamsTillCaughtAndACaughtGearRollsThroughItsRow()
    {
        using (Play play = Running(6, 0))
        {
            GameObject snake = GameObject.Find("LevelCreator/Snake");
            float x = snake.transform.localPosition.x;
            play.Run("wait 0.5");
            Assert.NotEqual(x, snake.transform.localPosition.x);
            DropAt(play, 10);
            Assert.True(snake == null);
            Assert.Equal(80, Score);
            // A caught gear waits with its effect shown, then rolls right: it destroys the stone in
            // its row, sets off the bomb there (which blows up the gold above) and goes at its end.
            GameObject gear = At(977, 297);
            DropAt(play, 50);
            Assert.Equal(new Vector3(977, 297, 0), gear.transform.localPosition);
            Assert.True(gear.transform.FindChild("Effect").gameObject.activeSelf);
            play.Run("wait 2");
            Assert.Null(At(1060, 297));
            Assert.Null(At(1150, 297));
            Assert.Null(At(1180, 380));
            play.Run("wait 2");
            Assert.True(gear == null);
            Assert.Equal(80, Score);
        }
    }

    [Fact]
    public void BubblePropsGiveTimeBombsAndTheItemBuffs()
    {
        using (Play play = Running(6, 0))
        {
            int time = int.Parse(Text("Time/CountDown"));
            DropAt(play, -60);
            Assert.InRange(int.Parse(Text("Time/CountDown")), time + 6, time + 9);
            DropAt(play, 60);
            Assert.True(Active("Buffs/GoldHand"));
            DropAt(play, 60);
            Assert.InRange(Score, 150, 250);
            int score = Score;
            DropAt(play, -40);
            Assert.True(Active("Buffs/Lucky"));
            DropAt(play, -40);
            Assert.Equal(score + 152, Score);
            DropAt(play, -20);
            Assert.True(Active("Buffs/Honey"));
            DropAt(play, -20, false);
            Assert.Equal(600f, PlayerHook.Instance.backSpeed);
            DropAt(play, 0);
            Assert.True(Active("Buffs/Bit"));
            DropAt(play, 0);
            Assert.NotNull(At(640, 190));
            Assert.Null(At(640, 100));
            DropAt(play, 20);
            Assert.Equal(1, DataRecord.GetItem(ItemType.炸弹));
            Assert.Equal("1", Text("Items/Bomb/Num"));
            DropAt(play, 40);
            Assert.True(PlayerHook.Instance.laserObj.activeSelf);
            Assert.True(Active("Buffs/Laser"));
        }
    }
}
