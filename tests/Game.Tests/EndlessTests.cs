/*
 * Drives endless mode through the Play script runner and checks four things: the random map's
 * chapter and score, the target that builds up from level to level, the weighted random item
 * picks, and the revive that is paid first in coins and later with money. StartEndless, Target and
 * Items are shared helpers. Target reads the MapManager and MapRandom singletons, so it only gives
 * a meaningful value after StartEndless has loaded a map. DataRecord values such as the role level
 * and coins are global, so each test writes them before the start click that reads them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Endless mode: random maps from the items/ prefabs, the target building up over the run, revives.
public class EndlessTests
{
    const string Tap = "tap";

    /// <summary>From the start screen into endless mode with role 1 at level roleLevel; waits for the map.</summary>
    static string StartEndless(Play play, int roleLevel = 0)
    {
        // Taps past the start screen only when its loading panel is up, so the helper also works
        // when the run already sits on the role screen.
        if (Play.Shown("LoadingPanelMain")) play.Run(Tap, "wait 3");
        // The role level is written before the start click so that level's ScoreUp is already in
        // force when the first target is worked out.
        DataRecord.SetRoleLevel(1, roleLevel);
        // Returns the screen dump taken after a 5-second wait, which callers search for the Level
        // and Score labels.
        return play.Run("click RolePanel.OnClickStartUnLimitGame", "wait 5", "show");
    }

    /// <summary>The round's share of the map score: hard-level rate plus half the role's ScoreUp, down to 100.</summary>
    static int Target(int hardLevel, float bonus)
    {
        // The cast applies to the product and the division is integer, so the result rounds down
        // to whole hundreds: a level score of 2345 with rate 0.3 and bonus 0.05 gives 820.75, then
        // 820, then 800.
        return (int)(MapManager.Instance.CurrLevelScore * (MapRandom.Instance.mLevelHardAll[hardLevel] + bonus)) / 100 * 100;
    }

    /// <summary>
    /// Reads the placed items anew on each call, so a test can compare the layout before and after
    /// a revive.
    /// </summary>
    static Pickable[] Items() { return GameObject.Find("Game/Canvas/MapRoot").GetComponentsInChildren<Pickable>(); }

    [Fact]
    public void TheTargetAddsUpOverTheMapsOfARun()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            // Stepping left from role 1 lands on a role that is not bought, so the endless start
            // is refused with a tip and the scene stays Main.
            play.Run(Tap, "wait 3", "click RolePanel.OnLeftClick", "wait 1.2");
            Assert.Contains("Tip: \"角色未购买！\"", play.Run("click RolePanel.OnClickStartUnLimitGame", "show"));
            Assert.Equal("Main", Application.loadedLevelName);
            // One step right returns to role 1 before the real start.
            play.Run("click RolePanel.OnRightClick", "wait 1.2");

            string screen = StartEndless(play, roleLevel: 2);
            MapRandom map = MapRandom.Instance;
            Assert.Equal("GameRunning", Application.loadedLevelName);
            Assert.InRange(map.chapterId, 1, 4);
            // chapterId is 1-based while mChapterDisplayDatas is indexed from 0, so chapter 1 uses
            // entry 0; the scene must show that exact sprite object.
            Assert.Same(MapManager.Instance.mChapterDisplayDatas[map.chapterId - 1].mAbove, MapManager.Instance.mSceneAbove.sprite);
            // The level score is exactly the sum of the final scores of the items laid out on the
            // map.
            Assert.Equal(Items().Sum(p => p._pickableData._scoreFinal), MapManager.Instance.CurrLevelScore);
            // Role 1 at level 2: ScoreUp 0.1, half of it on the rate.
            int first = Target(0, 0.05f);
            Assert.Contains("Level: \"1\"", screen);
            // The score label starts at 0 against the first target.
            Assert.Contains("Score: \"0 / " + first + "\"", screen);

            // Adds exactly the target, then waits past the end of the round so that it closes with
            // victory.
            play.Run("click Managers.UpdateScore " + first, "wait 70");
            Assert.True(Play.Shown("VictoryPanel"));
            screen = play.Run("click VictoryPanel.OnNextLevel", "wait 5", "show");
            // The next level raises HardLevel from 0 to 1, so the new share uses mLevelHardAll[1].
            Assert.Equal(1, map.HardLevel);
            Assert.Contains("Level: \"2\"", screen);
            // Targets accumulate: the earned score carries over and the goal becomes the first
            // target plus the level-1 share.
            Assert.Contains("Score: \"" + first + " / " + (first + Target(1, 0.05f)) + "\"", screen);
        }
    }

    [Fact]
    public void PicksFollowTheRunningRateTotals()
    {
        using (Play play = new Play())
        {
            // Builds a bare MapRandom outside any game so the editor button can fill its lists
            // directly.
            MapRandom map = new GameObject("MapEditor").AddComponent<MapRandom>();
            play.Run("button MapEditor 加载数据");
            int total = 0;
            for (int i = 0; i < map.dataList.Count; i++)
            {
                total += map.dataList[i]._pickableData._rate;
                // rateList holds running totals of the rates; for example, rates 5, 3 and 2 give
                // 5, 8 and 10.
                Assert.Equal(total, map.rateList[i]);
            }
            // GetRandomIndex is private, so it is reached through reflection.
            MethodInfo pick = typeof(MapRandom).GetMethod("GetRandomIndex", BindingFlags.Instance | BindingFlags.NonPublic);
            int[] counts = new int[map.dataList.Count];
            for (int n = 0; n < 6000; n++) counts[(int)pick.Invoke(map, null)]++;
            for (int i = 0; i < counts.Length; i++)
                Assert.InRange(counts[i] / 6000f, map.dataList[i]._pickableData._rate / (float)total - 0.03f, map.dataList[i]._pickableData._rate / (float)total + 0.03f);
        }
    }

    [Fact]
    public void TreasuresComeFirstThenTrashAndPropsWithoutOverlap()
    {
        using (Play play = new Play(tutorialDone: true))
        {
            StartEndless(play);
            MapRandom map = MapRandom.Instance;
            for (int n = 0; n < 20; n++)
            {
                // Each pass rerolls treasures, then trash, so 20 passes cover many layouts.
                play.Run("button Managers 随机宝物", "button Managers 随机垃圾");
                List<PickableData> data = map.randomDataList.Select(p => p._pickableData).ToList();
                // Counts only the leading run of 宝物 entries, which is where treasures must sit.
                int treasures = data.TakeWhile(d => d._type == PickableType.宝物).Count();
                // InRange is inclusive, so the "- 1" makes treasureUpNum an exclusive upper bound;
                // the same holds for the trash count.
                Assert.InRange(treasures, map.treasureDownNum, map.treasureUpNum - 1);
                Assert.InRange(data.Count - treasures, map.transhDownNum, map.transhUpNum - 1);
                Assert.DoesNotContain(data.Skip(treasures), d => d._type == PickableType.宝物);
                for (int i = 0; i < data.Count; i++)
                    for (int j = 0; j < i; j++)
                        Assert.True(Mathf.Abs(map.posList[i].x - map.posList[j].x) >= data[i]._sizeInGrid.x / 2 + data[j]._sizeInGrid.x / 2 + 1
                            || Mathf.Abs(map.posList[i].y - map.posList[j].y) >= data[i]._sizeInGrid.y / 2 + data[j]._sizeInGrid.y / 2 + 1);
            }
        }
    }

    [Fact]
    public void TheFirstReviveCostsCoinsLaterOnesArePaidAndTheLayoutStays()
    {
        // 600 coins covers one 500-coin revive with 100 left over.
        using (Play play = new Play(tutorialDone: true, coins: 600))
        {
            StartEndless(play);
            // Takes a snapshot of positions, scores and level score so the revive can be shown to
            // keep the map unchanged.
            Vector3[] places = Items().Select(p => p.transform.localPosition).ToArray();
            int[] scores = Items().Select(p => p._pickableData._scoreFinal).ToArray();
            int levelScore = MapManager.Instance.CurrLevelScore;
            // Waiting 66 seconds runs the round out to the fail panel.
            Assert.Contains("All/BtnRelive/Price: \"500金币\"", play.Run("wait 66", "show"));

            string screen = play.Run("click FailPanel.OnRestart", "wait 5", "show");
            Assert.False(Play.Shown("FailPanel"));
            // The first revive takes 500 coins and keeps the same level, layout and scores.
            Assert.Equal(100, DataRecord.GetItem(ItemType.金币));
            Assert.Contains("Level: \"1\"", screen);
            Assert.Equal(places, Items().Select(p => p.transform.localPosition));
            Assert.Equal(scores, Items().Select(p => p._pickableData._scoreFinal));
            Assert.Equal(levelScore, MapManager.Instance.CurrLevelScore);

            // The second failure asks for a money price instead of coins.
            Assert.Contains("All/BtnRelive/Price: \"2元\"", play.Run("wait 66", "show"));
            // Without a paid answer the revive is refused and the fail panel stays.
            play.Run("click FailPanel.OnRestart", "wait 1");
            Assert.True(Play.Shown("FailPanel"));
            try
            {
                // The paid-answer flag is cleared in finally, so a failed assertion cannot leave
                // it on for later tests.
                AndroidJavaObject.AnswerPaidForTests = true;
                play.Run("click FailPanel.OnRestart", "wait 5");
            }
            finally { AndroidJavaObject.AnswerPaidForTests = false; }
            Assert.False(Play.Shown("FailPanel"));
            // The paid revive leaves the coins at 100.
            Assert.Equal(100, DataRecord.GetItem(ItemType.金币));
        }
        // 499 coins is one short of the price, so the revive is refused, the coins are kept and
        // the free revive remains unused.
        using (Play play = new Play(tutorialDone: true, coins: 499))
        {
            StartEndless(play);
            play.Run("wait 66", "click FailPanel.OnRestart", "wait 1");
            Assert.True(Play.Shown("FailPanel"));
            Assert.Equal(499, DataRecord.GetItem(ItemType.金币));
            Assert.True(MapRandom.Instance.isFreeRelive);
        }
    }
}
