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
        Node("Managers", null);
    }
}
