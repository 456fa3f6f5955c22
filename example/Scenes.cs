// The game's three scenes, built in code as the editor's scene files would build them, with the
// inspector values that the scripts read.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const string First = "Start";
    public const float Width = 1280, Height = 720;

    public static void Register()
    {
        Screen.width = (int)Width;
        Screen.height = (int)Height;
        Engine.RegisterScene(First, BuildFirst);
        Engine.RegisterScene("Main", BuildMain);
        Engine.RegisterScene("GameRunning", BuildGameRunning);
    }

    static GameObject Node(string name, Transform parent, bool rect = false)
    {
        GameObject go = rect ? new GameObject(name).AddRect() : new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject AddRect(this GameObject go)
    {
        go.AddComponent<RectTransform>();
        return go;
    }

    static Transform Canvas(string rootName)
    {
        GameObject root = Node(rootName, null);
        GameObject canvas = Node("Canvas", root.transform, true);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    /// <summary>The objects that live for the whole run: UI root, pool, configs, audio, SDK links.</summary>
    static void BuildFirst()
    {
        Transform canvas = Canvas("GameUI");
        canvas.parent.gameObject.AddComponent<DontDestroyObj>();
        CanvasScaler scaler = canvas.gameObject.AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(Width, Height);
        canvas.gameObject.AddComponent<CanvasAdapter>();
        UIManager ui = canvas.gameObject.AddComponent<UIManager>();
        ui.uiRoot = canvas;
        ui.canvas = scaler;

        SpawnPool pool = Node("SpawnPool", canvas, true).AddComponent<SpawnPool>();
        pool.poolParent = pool.transform;
        foreach (GameObject item in Resources.LoadAll<GameObject>("PoolItems"))
            pool.prefabList.Add(item.GetComponent<PoolItem>());

        GameObject system = Node("GameSystem", null);
        system.AddComponent<DontDestroyObj>();
        system.AddComponent<ConfigManager>();
        system.AddComponent<AudioController>();
        system.AddComponent(typeof(UIManager).Assembly.GetType("BackgroundWorker"));
        Node("SDKLinkUI", system.transform).AddComponent<SDKLinkUI>();
        Node("JavaInterface", system.transform).AddComponent<JavaInterface>();
    }

    /// <summary>The menu backdrop behind the role screen.</summary>
    static void BuildMain()
    {
        Node("MainBackground", null);
    }

    /// <summary>The play field: the game canvas and the managers of a round.</summary>
    static void BuildGameRunning()
    {
        Transform canvas = Canvas("Game");
        // The map backdrop, the level root at the map origin (bottom-left corner; 40 x 16 cells of
        // 32 pixels), the player above the map, and the scene's default hook under the hook root.
        Image above = Node("SceneAbove", canvas, true).AddComponent<Image>();
        Image below = Node("SceneBelow", canvas, true).AddComponent<Image>();
        Image border = Node("SceneBorder", canvas, true).AddComponent<Image>();
        Node("LevelCreator", canvas, true).AddComponent<LevelCreator>().transform.localPosition = new Vector3(-Width / 2, -Height / 2, 0);
        Player player = Node("Player", canvas, true).AddComponent<Player>();
        player.transform.localPosition = new Vector3(0, 280, 0);
        player.mHookRoot = Node("HookRoot", canvas, true);
        player.mHookRoot.transform.localPosition = new Vector3(0, 220, 0);
        Object.Instantiate(Resources.Load<GameObject>("Players/Hooks/Hook")).transform.SetParent(player.mHookRoot.transform, false);
        GameObject[] effects = { Node("SceneEffect1", canvas), Node("SceneEffect2", canvas) };

        GameObject managers = Node("Managers", null);
        managers.AddComponent<GameManager>();
        managers.AddComponent<LoadingManager>();
        MapManager map = managers.AddComponent<MapManager>();
        // 40 story levels, 10 a chapter: ids "1-1" .. "4-10"; each map's easy_hard_rate fills its rate.
        map._levelIdAll = new string[40];
        for (int i = 0; i < 40; i++)
            map._levelIdAll[i] = (i / 10 + 1) + "-" + (i % 10 + 1);
        map._levelRateAll = new float[40];
        map.mChapterDisplayDatas = new ChapterDisplayData[4];
        for (int i = 0; i < 4; i++)
            map.mChapterDisplayDatas[i] = new ChapterDisplayData
            {
                mChapterId = i + 1, mSceneEffectID = i % 3,
                mAbove = new Sprite { name = "c" + (i + 1) + "_above" }, mBelow = new Sprite { name = "c" + (i + 1) + "_below" },
                mBorder = i == 0 ? null : new Sprite { name = "c" + (i + 1) + "_border" }
            };
        map.mSceneAbove = above;
        map.mSceneBelow = below;
        map.mSceneBorder = border;
        // Endless mode: 6..8 treasures then 2..3 trash or props (at most 11 items, so the 1x1 items
        // always find a free cell), and the target share of the map score for hard levels 0..29.
        MapRandom random = managers.AddComponent<MapRandom>();
        random.treasureDownNum = 6;
        random.treasureUpNum = 9;
        random.transhDownNum = 2;
        random.transhUpNum = 4;
        random.mLevelHardAll = new float[30];
        for (int i = 0; i < 30; i++)
            random.mLevelHardAll[i] = 0.3f + 0.02f * i;
        managers.AddComponent<SceneEffectControl>().mSceneEffects = effects;
        managers.AddComponent<SpeedLevelManager>()._speedPerLevel = new[] { 600f, 450f, 300f, 200f, 120f };
        // The tutorial's four swing stops (hook angle ranges, 0..360), the tap text at each stop,
        // and the item texts by steps left (0 luck, 1 gold hand, 2 honey, 3 bomb).
        TutorialManager tutorial = managers.AddComponent<TutorialManager>();
        foreach (int[] range in new[] { new[] { 17, 23 }, new[] { 337, 343 }, new[] { 42, 48 }, new[] { 312, 318 } })
            tutorial.list.Add(new angleRange { min = range[0], max = range[1] });
        tutorial.clickStrList.AddRange(new[] { "点击屏幕，抓住大石头", "点击屏幕，抓住大金块", "点击屏幕，再抓一块大石头", "点击屏幕，抓住钻石" });
        tutorial.strList.AddRange(new[] { "使用幸运草，这次得分翻倍", "使用点金手，石头变成金块", "使用蜂蜜罐，拉得更快", "石头不值钱，用炸弹炸掉它" });
    }
}
