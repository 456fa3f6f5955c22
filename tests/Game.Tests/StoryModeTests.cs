/*
 * Plays story mode end to end through Play scripts and checks panels, saved records and map
 * loading. AtLevelMap builds the shared start by tapping through the start screen, writing role
 * and pass records straight into DataRecord, and walking the role carousel. StartLevel and
 * DropAndReel build on that, and their waits run on the same game clock, so the clock's state
 * carries over between calls in a test. StoryModeRuleTests checks the numbers behind a level:
 * target, ids, combo steps, map parsing and the wall check. Some of these run on a fresh Engine
 * with bare components.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Story mode: level map, loading a level, playing it, victory and failure.
public class StoryModeTests
{
    /// <summary>
    /// At the level map through the start screen and the role screen, levels 1..passed passed
    /// (best 450); another role is owned and stepped to on the carousel.
    /// </summary>
    internal static Play AtLevelMap(int roleId = 1, int coins = 0, int passed = 0)
    {
        Play play = new Play(coins: coins);
        // Records are written after the start screen but before OnClickStartGame, so the level map
        // it opens reads them.
        play.Run("tap", "wait 3");
        DataRecord.SetRoleLevel(roleId, 0);
        for (int id = 1; id <= passed; id++)
        {
            DataRecord.SetMissionPass(id);
            DataRecord.SetInt("Level" + id, 450);
        }
        // One left step per role below roleId moves the carousel from role 1; roleId 3 takes two
        // steps.
        for (int id = 1; id < roleId; id++) play.Run("click RolePanel.OnLeftClick");
        play.Run("click RolePanel.OnClickStartGame", "wait 0.5");
        return play;
    }

    /// <summary>Starts level id and waits past the score target and the start countdown.</summary>
    internal static string StartLevel(Play play, int id)
    {
        // Returns the show dump of the running level so callers can check its screen.
        return play.Run("click Level" + id + ".OnChoose", "click MissionPanel.OnGameStart", "wait 4", "show");
    }

    /// <summary>Drops the hook and waits until it is back; returns how long it went down.</summary>
    static float DropAndReel(Play play)
    {
        play.Run("tap");
        // Down time runs from the tap until isCatch clears, polled every 0.01 s. The second loop
        // waits out isCatchBack so the next drop starts with the hook home, but that time is not
        // returned.
        float start = Time.time;
        while (PlayerHook.Instance.isCatch) play.Run("wait 0.01");
        float down = Time.time - start;
        while (PlayerHook.Instance.isCatchBack) play.Run("wait 0.01");
        return down;
    }

    static string Text(string panel, string path) { return Play.TextOf(Play.Panel(panel), path); }

    [Fact]
    public void TheLevelMapShowsProgressDetailsAndAlerts()
    {
        using (Play play = AtLevelMap(passed: 1))
        {
            // With one level passed, level 1 reads passed, level 2 current and level 3 locked.
            string screen = play.Run("show");
            Assert.Contains("Level1/Passed: \"已通关\"", screen);
            Assert.Contains("Level2/Current: \"当前关卡\"", screen);
            Assert.Contains("Level3/Locked: \"未开启\"", screen);

            // A locked level only shows a tip. Level 1 opens with the 450 best score AtLevelMap
            // saved.
            Assert.Contains("Tip: \"关卡暂未开启\"", play.Run("click Level3.OnChoose", "show"));
            play.Run("click Level1.OnChoose", "wait 0.5");
            Assert.Equal("第1关", Text("MissionPanel", "Detail/LevelIndex"));
            Assert.Equal("矿洞入口", Text("MissionPanel", "Detail/LevelName"));
            Assert.Equal("本关最高分: 450", Text("MissionPanel", "Detail/LevelScore"));
            Assert.Equal("第1章", Text("MissionPanel", "Detail/Chapter"));

            // Before the level is passed, the night switch only shows a tip.
            play.Run("click MissionPanel.OnChangeToNight");
            Assert.Equal(" 通关后，\n开启隐藏黑夜关卡", Text("TipsPanel", "Tips"));
            // The first back after the tip leaves MissionPanel shown; the second returns to
            // RolePanel.
            play.Run("click TipsPanel.CloseTips", "click MissionPanel.OnBack", "wait 0.5");
            Assert.True(Play.Shown("MissionPanel"));
            play.Run("click MissionPanel.OnBack");
            Assert.False(Play.Shown("MissionPanel"));
            Assert.True(Play.Shown("RolePanel"));
        }
    }

    [Fact]
    public void StartingALevelLoadsItsMapRolePlayerAndTarget()
    {
        using (Play play = AtLevelMap())
        {
            // At 0.05 s the loading slider stands at 0.53. By 0.5 s loading is over and the map,
            // role 1 and the mine car are in place.
            play.Run("click Level1.OnChoose", "click MissionPanel.OnGameStart", "wait 0.05");
            Assert.Contains("[LoadingPanel]\n  Progress: slider 0.53", play.Run("show"));
            play.Run("wait 0.5");
            Assert.False(Play.Shown("LoadingPanel"));
            Assert.Equal(18, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
            Assert.NotNull(GameObject.Find("Player/Role1(Clone)"));
            Assert.NotNull(GameObject.Find("Player/MineCar(Clone)"));
            Assert.Equal("获得400积分", Text("ScoreTargetPanel", "Target"));
            // The score-target panel holds the game paused until it closes, within 3.5 s.
            Assert.True(GameManager.Instance.IsPaused);
            play.Run("wait 3.5");
            Assert.False(Play.Shown("ScoreTargetPanel"));
            Assert.False(GameManager.Instance.IsPaused);
            Assert.Equal("0 / 400", Text("GameRunPanel", "Score"));
            Assert.Equal("1", Text("GameRunPanel", "Level"));
        }
    }

    [Fact]
    public void CatchesScoreCountCombosAndAFifthComboBringsAChestOfCoins()
    {
        using (Play play = AtLevelMap())
        {
            StartLevel(play, 1);
            // The first drop catches an item worth 400, meeting the target at once and leaving 17
            // of 18 items.
            string screen = play.Run("tap", "wait 4", "show");
            Assert.Contains("Score: \"+400\"", screen);
            Assert.Equal("400 / 400", Text("GameRunPanel", "Score"));
            Assert.Equal(17, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
            // Four more catches make a 5 combo, the first count IsFinishCombo finishes. 4 s later
            // the chest has added 5 coins, saved and shown.
            screen = play.Run("tap", "wait 3", "tap", "wait 3", "tap", "wait 3", "tap", "wait 3", "show");
            Assert.Contains("Combo: \"5连击\"", screen);
            Assert.Equal("5", Text("GameRunPanel", "Combo"));
            play.Run("wait 4");
            Assert.Equal(5, DataRecord.GetItem(ItemType.金币));
            Assert.Equal("5", Text("GameRunPanel", "Coin"));
        }
    }

    [Fact]
    public void AMissReelsBackEmptyAndBreaksTheCombo()
    {
        using (Play play = AtLevelMap())
        {
            StartLevel(play, 1);
            // Drops at the swing's edge, each as soon as the hook is back: the big gold, the item
            // behind it, then nothing: the hook gives up after 3 s and reels back empty.
            Assert.InRange(DropAndReel(play), 0.3f, 1.5f);
            Assert.InRange(DropAndReel(play), 0.3f, 1.5f);
            Assert.Equal("2", Text("GameRunPanel", "Combo"));
            Assert.InRange(DropAndReel(play), 3f, 3.05f);
            Assert.Contains("[连击失败", play.Run("show"));
            Assert.Equal("0", Text("GameRunPanel", "Combo"));
            // 601 is the two catches' sum, since the miss adds nothing.
            Assert.Equal("601 / 400", Text("GameRunPanel", "Score"));
        }
    }

    [Fact]
    public void ALevelWonAtItsTargetSavesCoinsBestScoreAndPassAndGoesOn()
    {
        using (Play play = AtLevelMap())
        {
            StartLevel(play, 1);
            // One 400 catch meets level 1's target, so when the clock runs out VictoryPanel shows.
            // Its coins, best score and pass are saved.
            play.Run("tap", "wait 62");
            Assert.True(Play.Shown("VictoryPanel"));
            Assert.Equal("关卡  :  1", Text("VictoryPanel", "LevelName"));
            Assert.Equal("400", Text("VictoryPanel", "ScoreTotal"));
            Assert.Equal("8", Text("VictoryPanel", "CoinTotal"));
            Assert.Equal(8, DataRecord.GetItem(ItemType.金币));
            Assert.Equal(400, DataRecord.GetInt("Level1"));
            Assert.True(DataRecord.GetMissionPass(1));

            // The next level replaces the map and shows the tip of its new item first.
            play.Run("click VictoryPanel.OnNextLevel", "wait 1");
            Assert.Equal("钻石：个头小，分数高", Text("NewItemTipPanel", "Desc"));
            // Level 2 has 18 items and a target of 600 once the tip is closed and the start
            // countdown passes.
            Assert.Equal(18, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
            play.Run("click NewItemTipPanel.Close", "wait 4");
            Assert.Equal("0 / 600", Text("GameRunPanel", "Score"));
            Assert.Equal("2", Text("GameRunPanel", "Level"));
        }
    }

    [Fact]
    public void ALevelLostOnTheClockShowsTheRoleAndRestartsOrGoesHome()
    {
        using (Play play = AtLevelMap(coins: 100))
        {
            StartLevel(play, 1);
            // With no catch the score stays under 400, so the clock's end shows FailPanel and not
            // VictoryPanel.
            play.Run("wait 62");
            Assert.True(Play.Shown("FailPanel"));
            Assert.False(Play.Shown("VictoryPanel"));
            string screen = play.Run("wait 2", "show");
            // After 2 s the panel shows the 100 coins held and the current role with a 500-coin
            // upgrade.
            Assert.Contains("All/Coin: \"100\"", screen);
            Assert.Contains("\"憨厚的熊二，抓得稳\"", screen);
            Assert.Equal("500金币", Text("FailPanel", "All/Buyed/UpdatePrice"));

            // Stepping right selects role 2 and saves RoleID. Its 3000-coin price is over the 100
            // held, so OnBuy leaves it unowned at level -1.
            play.Run("click FailPanel.OnRight");
            Assert.Equal(2, DataRecord.GetInt("RoleID"));
            Assert.Equal("3000金币", Text("FailPanel", "All/UnBuy/BuyPrice"));
            play.Run("click FailPanel.OnBuy");
            Assert.Equal(-1, DataRecord.GetRoleLevel(2));
            play.Run("click FailPanel.OnLeft");

            // Restart rebuilds the level: the score is back to 0 and all 18 items return.
            play.Run("click FailPanel.OnRestart", "wait 4");
            Assert.False(Play.Shown("FailPanel"));
            Assert.Equal("0 / 400", Text("GameRunPanel", "Score"));
            Assert.Equal(18, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);

            // After a second loss, Home loads the Main scene at the role screen.
            play.Run("wait 62", "click FailPanel.OnHome", "wait 0.5");
            Assert.Equal("Main", Application.loadedLevelName);
            Assert.True(Play.Shown("RolePanel"));
        }
    }
}

public class StoryModeRuleTests
{
    [Fact]
    public void TheTargetIsLevelScoreTimesRateAndRoleBonusRoundedDownToHundreds()
    {
        // Role 3 at level 0: ScoreUp 0.2 gives a bonus rate of 0.1 and TimeUp 5 more seconds.
        // Level 4 is map Level_1-4_Map: rate 3.5, level score 350; 350 x 3.6 = 1260 -> 1200.
        using (Play play = StoryModeTests.AtLevelMap(3, passed: 3))
        {
            StoryModeTests.StartLevel(play, 4);
            // The id list is zero-based, so index 3 is level 4.
            Assert.Equal("1-4", MapManager.Instance._levelIdAll[3]);
            Assert.Equal(350, MapManager.Instance.CurrLevelScore);
            Assert.Equal(3.5f, MapManager.Instance.LevelRate);
            Assert.Equal(1, MapManager.Instance.GetCurrentChapterId());
            Assert.Equal("StoneBig", LevelCreator.Instance.transform.GetChild(0).name);
            // 1260 rounds down to 1200. The countdown carries role 3's 5 extra seconds, where
            // level 1 with role 1 reads 59 at this point.
            Assert.Equal(1200, GameManager.Instance.GetScoreTarget());
            Assert.Equal("0 / 1200", Play.TextOf(Play.Panel("GameRunPanel"), "Score"));
            Assert.Equal("64", Play.TextOf(Play.Panel("GameRunPanel"), "Time/CountDown"));
        }
    }

    [Fact]
    public void EveryStoryLevelHasAMapThatLoadsWhole()
    {
        // 40 levels, 10 a chapter; a map's background gives back its level id, every item lies
        // inside the map area, and the chapter's scenery is set.
        using (Play play = StoryModeTests.AtLevelMap())
        {
            StoryModeTests.StartLevel(play, 1);
            MapManager map = MapManager.Instance;
            Assert.Equal(40, map._levelIdAll.Length);
            for (int level = 1; level <= 40; level++)
            {
                // Ten levels make a chapter. Level 23 gives chapter 22 / 10 + 1 = 3 and index 22 %
                // 10 + 1 = 3, so its id is 3-3.
                int chapter = (level - 1) / 10 + 1;
                string id = chapter + "-" + ((level - 1) % 10 + 1);
                Assert.Equal(id, map._levelIdAll[level - 1]);
                // Each map is loaded straight through MapManager and given 1 s. The id is passed
                // as the failure message, so a failing level is named.
                map.LoadMapCoroutine(level);
                play.Run("wait 1");
                Assert.True(map.MapLoadingDone, id);
                Assert.Equal(id, map._levelIdAll[level - 1]);
                // Every item counted in PickableTotal must exist as a Pickable under LevelCreator.
                Assert.Equal(map.PickableTotal, LevelCreator.Instance.GetComponentsInChildren<Pickable>().Length);
                Assert.Equal("c" + chapter + "_above", map.mSceneAbove.sprite.name);
            }
        }
    }

    [Fact]
    public void AnItemInTheWallIsTakenOffTheMapsTotalSoItsLoadingEnds()
    {
        // One item inside the map area and one in the wall (x 0), as a level map and as a named map.
        string item = "{\"staticId\": 1, \"x\": X, \"y\": 250, \"scale\": 1, \"throughType\": \"不贯穿\", \"pieceScoreType\": \"百分比\", \"piecesInScore\": 2}";
        // Replacing X puts one copy of the item at x 640 and one at x 0.
        string json = "{\"background\": \"bg_c9_1\", \"easy_hard_rate\": 1.0, \"pickables\": [" + item.Replace("X", "640") + ", " + item.Replace("X", "0") + "]}";
        string[] files = { "Level_9-1_Map.json", "Level_map_Wall.json" };
        using (Play play = StoryModeTests.AtLevelMap())
        {
            StoryModeTests.StartLevel(play, 1);
            MapManager map = MapManager.Instance;
            // Both files go into Resources/Maps under the data path. The finally deletes them so
            // later loads can't find them.
            foreach (string file in files) File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "Maps", file), json);
            try
            {
                // Slot 1 is level 2, so pointing it at 9-1 loads the written file by level number.
                // Wall then loads the same JSON by name.
                map._levelIdAll[1] = "9-1";
                map.LoadMapCoroutine(2);
                play.Run("wait 1");
                // A PickableTotal of 1, not 2, shows the wall item is dropped from the total, and
                // MapLoadingDone still turns true.
                Assert.True(map.MapLoadingDone && map.PickableTotal == 1);
                map.LoadMapCoroutine("Wall");
                play.Run("wait 1");
                Assert.True(map.MapLoadingDone && map.PickableTotal == 1);
            }
            finally { foreach (string file in files) File.Delete(Path.Combine(Application.dataPath, "Resources", "Maps", file)); }
        }
    }

    [Fact]
    public void CombosFinishAtFiveFifteenAndTwentyOnly()
    {
        // Engine.Reset gives a bare scene, so GameManager is tested alone.
        Engine.Reset();
        GameManager game = new GameObject("Managers").AddComponent<GameManager>();
        // Finishing steps are 0, 1 and 2 for counts 5, 15 and 20. Any other count, 0 included,
        // gives -1.
        Assert.Equal(new[] { 0, 1, 2, -1, -1 }, new[] { game.IsFinishCombo(5), game.IsFinishCombo(15), game.IsFinishCombo(20), game.IsFinishCombo(6), game.IsFinishCombo(0) });
        Assert.Equal(20, game.GetMaxComboNum());
    }

    [Fact]
    public void MapItemsAndPickableRowsParseAndItemsOutsideTheMapAreaAreFound()
    {
        Engine.Reset();
        Map_Data map = new Map_Data();
        // The one-item JSON parses into a single PickableRandomData with every field kept, floats
        // included.
        map.RequestData("{\"background\": \"bg_c2_7\", \"easy_hard_rate\": 1.5, \"pickables\": [" +
            "{\"staticId\": 4, \"x\": 320, \"y\": 128.5, \"scale\": 1.5, \"throughType\": \"贯穿\", \"pieceScoreType\": \"总和\", \"piecesInScore\": 3}]}");
        PickableRandomData item = Assert.Single(map.mPickableList);
        Assert.Equal(new object[] { 4, 320f, 128.5f, 1.5f, "贯穿", "总和", 3 },
            new object[] { item.staticId, item.x, item.y, item.scale, item.throughType, item.pieceScoreType, item.piecesInScore });

        new GameObject("GameSystem").AddComponent<ConfigManager>();
        // Config row 3 is GoldBig scoring 400 to 600; an id with no row gives null.
        PickableConfigData row = ConfigManager.Instance.GetPickableConfig(3);
        Assert.Equal("GoldBig", row._prefab);
        Assert.Equal(new[] { 400f, 600f }, row._scoreRange);
        Assert.Null(ConfigManager.Instance.GetPickableConfig(99));

        // A 1 x 1 cell item is 32 pixels: wholly inside the 1280 x 512 area or in the wall.
        GameObject gold = Object.Instantiate(Resources.Load<GameObject>("items/GoldSmall"));
        // Position is the item's centre. At 16 its edge lies on 0, at 1264 on 1280, and at y 496
        // on 512.
        foreach (Vector3 inside in new[] { new Vector3(16, 16, 0), new Vector3(1264, 496, 0) })
        {
            gold.transform.localPosition = inside;
            Assert.False(UnityUtil.CheckObjectInBKWall(gold));
        }
        // One pixel further puts an edge outside the area: x 15 gives −1, y 497 gives 513, x 1265
        // gives 1281.
        foreach (Vector3 outside in new[] { new Vector3(15, 200, 0), new Vector3(600, 497, 0), new Vector3(1265, 16, 0) })
        {
            gold.transform.localPosition = outside;
            Assert.True(UnityUtil.CheckObjectInBKWall(gold));
        }
    }
}
