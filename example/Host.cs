// The host: plays Unity's role for the game's scripts. It builds the three scenes in code (as the
// editor's scene files would), opens the first, steps frames, and takes the player's input as
// text commands, printing what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// One frame at 60 frames a second. Wait and every single-frame command step the engine by
    /// this, so wait 0.5 runs 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;
    /// <summary>
    /// All commands share this buffer: Run clears it, the handlers append to it, and Run returns
    /// it, so no command's printout carries over into the next.
    /// </summary>
    readonly StringBuilder output = new StringBuilder();

    /// <summary>Starts a fresh player on the saved progress in prefsPath and opens the first scene.</summary>
    public Host(string prefsPath, int seed = 1)
    {
        // Reset comes first because the engine keeps objects, scenes and prefs in static state. It
        // also empties PlayerPrefs and the scene list, so loading the prefs and registering the
        // scenes must follow it.
        Engine.Reset();
        // The same seed gives the same random draws, so shakes and other random choices repeat
        // from run to run.
        UnityEngine.Random.InitState(seed);
        PlayerPrefs.LoadFrom(prefsPath);
        Scenes.Register();
        // Loading builds the first scene and sends Awake and OnEnable. The step after it runs
        // Start and the first Update, so the first command meets a started scene.
        Engine.LoadScene(Scenes.First);
        Engine.Step(FrameTime);
    }

    public bool Quit { get { return Engine.QuitRequested; } }

    /// <summary>Steps frames for the given game time.</summary>
    public void Wait(float seconds)
    {
        // Rounds to the nearest whole frame and runs at least one: wait 0.1 gives 0.1 / (1/60) = 6
        // frames, and wait 0 still gives 1.
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step(FrameTime);
    }

    /// <summary>Runs one command line and returns what it printed.</summary>
    public string Run(string line)
    {
        output.Clear();
        // Runs of spaces are dropped, so extra spacing is harmless; an empty line or one starting
        // with # prints nothing.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        switch (words[0])
        {
            // The invariant culture makes the dot the decimal separator on any locale, so 0.5
            // always parses as a half.
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "tap":
                // A tap is given three ways: the mouse button and a new touch for scripts that
                // poll Input, and a direct pointer click on the top panel. The engine clears Input
                // at the end of the following frame, so the tap lasts exactly that one frame.
                Input.SetMouseButtonDown(0);
                Input.AddTouch(new Touch { phase = TouchPhase.Began });
                PointerClick();
                Engine.Step(FrameTime);
                break;
            case "key":
                // The name must match a KeyCode member exactly, case included, or Enum.Parse
                // throws. The key is down only for the frame that follows.
                Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Step(FrameTime);
                break;
            case "background":
                // Scripts see a pause and then a resume, with a whole frame between them.
                Engine.Broadcast("OnApplicationPause", true);
                Engine.Step(FrameTime);
                Engine.Broadcast("OnApplicationPause", false);
                Engine.Step(FrameTime);
                break;
            case "click": Click(words); break;
            case "button": Button(words); break;
            case "show": Show(); break;
            case "prefs": Prefs(); break;
            default: output.AppendLine("unknown command: " + words[0]); break;
        }
        return output.ToString();
    }

    /// <summary>A button press: the named public method of a component on an active object.</summary>
    void Click(string[] words)
    {
        // The word is split at its last dot, so the object part may be a path:
        // GameUI/Canvas/Shop.Buy finds GameUI/Canvas/Shop and calls Buy.
        int dot = words[1].LastIndexOf('.');
        string objectName = words[1].Substring(0, dot), method = words[1].Substring(dot + 1);
        GameObject go = Find(objectName);
        if (go == null) { output.AppendLine("no active object " + objectName); return; }
        // Payment results come only from the payment SDK, never from the player.
        if (go.GetComponent<JavaInterface>() != null) { output.AppendLine("refused: " + objectName + " takes payment results from the SDK only"); return; }
        string[] args = words.Skip(2).ToArray();
        // Components are tried in their order, and only the first one with a public method of this
        // name whose parameters fit the words gets called.
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && Fits(x.GetParameters(), args));
            if (m == null) continue;
            // The clicked object is selected before the call, so a handler reading
            // EventSystem.current.currentSelectedGameObject sees it.
            EventSystem.current.currentSelectedGameObject = go;
            // A script's exception reaches here wrapped by reflection. It is unwrapped and logged
            // like the engine's own, so a failing handler does not end the run, and the frame
            // still steps.
            try { m.Invoke(c, Arguments(m.GetParameters(), args)); }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
            Engine.Step(FrameTime);
            return;
        }
        output.AppendLine("no method " + method + " on " + objectName);
    }

    /// <summary>A tap also reaches the topmost active panel under the UI root that takes pointer clicks.</summary>
    static void PointerClick()
    {
        GameObject ui = GameObject.Find("GameUI/Canvas");
        if (ui == null) return;
        // Children are read last to first, because the last sibling is drawn on top. Inactive ones
        // are passed over, and only the first with a click handler gets the tap.
        IPointerClickHandler handler = ui.transform.Cast<Transform>().Reverse().Where(t => t.gameObject.activeSelf)
            .Select(t => t.GetComponent<IPointerClickHandler>()).FirstOrDefault(h => h != null);
        if (handler != null) handler.OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>An active object by name or path; an instantiated panel answers to its prefab's name too.</summary>
    static GameObject Find(string name) { return GameObject.Find(name) ?? GameObject.Find(name + "(Clone)"); }

    /// <summary>
    /// Checks whether the words can fill a method's parameters. With no parameters there must be no
    /// words. A PointerEventData first parameter needs exactly two words, x and y. Otherwise the
    /// words may not outnumber the parameters, and any parameters left over must be optional. So
    /// Buy(int id, bool confirm = false) fits 5 and 5 true, but not an empty list.
    /// </summary>
    static bool Fits(ParameterInfo[] ps, string[] args)
    {
        if (ps.Length == 0) return args.Length == 0;
        if (ps[0].ParameterType == typeof(PointerEventData)) return args.Length == 2;
        return ps.Length >= args.Length && ps.Skip(args.Length).All(p => p.IsOptional);
    }

    /// <summary>
    /// Builds the call values in the layout that Fits accepted. Each word is converted to its
    /// parameter's type in the invariant culture, so 3 becomes an int and 0.5 a float. Parameters
    /// past the last word take their defaults. A word made of two quote marks stands for an empty
    /// string, since splitting on spaces never yields one.
    /// </summary>
    static object[] Arguments(ParameterInfo[] ps, string[] args)
    {
        if (ps.Length > 0 && ps[0].ParameterType == typeof(PointerEventData))
            return new object[] { new PointerEventData(EventSystem.current) { position = new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture)) } };
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = i >= args.Length ? ps[i].DefaultValue : args[i] == "\"\"" ? "" : Convert.ChangeType(args[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
        return values;
    }

    /// <summary>An editor inspector button: the method its DortanorInspectorButton attribute names.</summary>
    void Button(string[] words)
    {
        GameObject go = Find(words[1]);
        // The remaining words, joined with single spaces, form the label, so a label of several
        // words needs no quoting.
        string label = string.Join(" ", words.Skip(2));
        if (go == null) { output.AppendLine("no active object " + words[1]); return; }
        // Fields of every component, private ones too, are searched for the attribute. The first
        // whose label matches decides, and its named method, public or private, is called with no
        // arguments.
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (DortanorInspectorButton b in f.GetCustomAttributes(typeof(DortanorInspectorButton), true))
                    if (b.label == label)
                    {
                        MethodInfo m = c.GetType().GetMethod(b.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (m == null) { output.AppendLine("no method " + b.method + " on " + words[1]); return; }
                        try { m.Invoke(c, null); }
                        catch (TargetInvocationException e) { Engine.LogException(e.InnerException); }
                        Engine.Step(FrameTime);
                        return;
                    }
        output.AppendLine("no button " + label + " on " + words[1]);
    }

    /// <summary>Prints the active panels under the UI root, with the texts and values on them.</summary>
    void Show()
    {
        // The SpawnPool holder is skipped here because its active items are printed below as
        // panels of their own.
        GameObject ui = GameObject.Find("GameUI/Canvas");
        if (ui != null)
            foreach (Transform panel in ui.transform)
                if (panel.gameObject.activeSelf && panel.GetComponent<SpawnPool>() == null) ShowPanel(panel);
        GameObject pool = GameObject.Find("GameUI/Canvas/SpawnPool");
        if (pool != null)
            foreach (Transform item in pool.transform)
                if (item.gameObject.activeSelf) ShowPanel(item);
        GameObject game = GameObject.Find("Game/Canvas");
        // The game canvas counts only while active in the hierarchy, and its panels only when they
        // hold some Text.
        if (game != null && game.activeInHierarchy)
            foreach (Transform panel in game.transform)
                if (panel.gameObject.activeSelf && panel.GetComponentsInChildren<Text>().Length > 0) ShowPanel(panel);
        // The story map's items lie under LevelCreator, endless mode's and the editor's under MapRoot.
        Pickable[] items = new[] { GameObject.Find("Game/Canvas/LevelCreator"), GameObject.Find("MapRoot") }
            .Where(m => m != null).SelectMany(m => m.GetComponentsInChildren<Pickable>(true)).ToArray();
        // Inactive items are counted too, since the search asked for them. An item is hidden when
        // its own object is inactive.
        if (items.Length > 0) output.AppendLine("[Map] items " + items.Length + ", hidden " + items.Count(i => !i.gameObject.activeSelf));
    }

    void ShowPanel(Transform panel)
    {
        output.AppendLine("[" + panel.name.Replace("(Clone)", "") + "]");
        Describe(panel, "");
    }

    /// <summary>
    /// Walks the tree depth first, skipping inactive children and everything under them. The path
    /// grows by each child's name, and a line is printed only for a child with something to show,
    /// such as Top/Score: "120", fill 0.5. Newlines in texts are escaped, so each entry stays on
    /// one line.
    /// </summary>
    void Describe(Transform t, string path)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeSelf) continue;
            string p = path + child.name + "/";
            List<string> parts = new List<string>();
            Text text = child.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "") parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
            Slider slider = child.GetComponent<Slider>();
            // The 0.## format gives at most two decimals and no trailing zeros: 0.333 prints 0.33,
            // and 1 prints 1.
            if (slider != null) parts.Add("slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
            Scrollbar bar = child.GetComponent<Scrollbar>();
            if (bar != null) parts.Add("scroll " + bar.value.ToString("0.##", CultureInfo.InvariantCulture));
            Image image = child.GetComponent<Image>();
            // A fill shows only below 1, and a sprite only when its name is neither empty nor
            // sprite.
            if (image != null && image.fillAmount < 1f) parts.Add("fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            if (image != null && image.sprite != null && image.sprite.name != "sprite" && image.sprite.name != "") parts.Add("sprite " + image.sprite.name);
            if (parts.Count > 0) output.AppendLine("  " + p.TrimEnd('/') + ": " + string.Join(", ", parts));
            Describe(child, p);
        }
    }

    /// <summary>Prints the saved progress, keys and values decoded as the game reads them.</summary>
    void Prefs()
    {
        // Entries are ordered ordinally by their decoded key, so the order follows neither the
        // stored text nor the culture. Keys starting with discount print as stored; every other
        // key and value is decoded first.
        foreach (KeyValuePair<string, string> kv in PlayerPrefs.All.OrderBy(k => MD5Code.Decode(k.Key), StringComparer.Ordinal))
        {
            bool plain = kv.Key.StartsWith("discount");
            string key = plain ? kv.Key : MD5Code.Decode(kv.Key);
            string value = plain ? kv.Value : MD5Code.Decode(kv.Value);
            output.AppendLine(key + " = " + value);
        }
    }

    /// <summary>Saves the progress, as Unity does on quit.</summary>
    public void End() { PlayerPrefs.Save(); }

    /// <summary>
    /// --prefs names the progress file, --seed sets the random seed and --log turns on Debug.Log
    /// output. Any other word names a command file; without one, commands come from standard input.
    /// </summary>
    public static int Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        string prefs = "player.prefs", file = null;
        int seed = 1;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--prefs") prefs = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--log") Engine.Verbose = true;
            else file = args[i];
        }
        Host host = new Host(prefs, seed);
        TextReader input = file == null ? Console.In : new StreamReader(file);
        string line;
        // Quit is checked before each read, so once the game exits, the remaining commands stay
        // unread.
        while (!host.Quit && (line = input.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.TrimStart().StartsWith("#")) continue;
            // Each command is echoed after > and followed by its printout, so the output reads as
            // a transcript.
            Console.WriteLine("> " + line.Trim());
            Console.Write(host.Run(line));
        }
        // Progress is saved whether the input ran out or the game quit.
        host.End();
        if (host.Quit) Console.WriteLine("(the game exited)");
        return 0;
    }
}
