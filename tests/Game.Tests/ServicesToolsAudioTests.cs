/*
 * Covers the SDK bridge, the pushed item messages, the audio switches, the map editor buttons,
 * assorted UI components and the logging and XML helpers. AndroidJavaObject records every outgoing
 * call; Called matches one by its method-name suffix, and AnswerPaidForTests decides whether a
 * payment succeeds. Tip returns the latest tip line from the screen dump. Add creates a GameObject
 * with a component inside Engine.Build and returns the component through the captured variable.
 * Tests that must survive a restart use Host with a unique temporary prefs file: they end one host
 * and start another on the same file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidAudioBypass;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using AT = AudioController.AudioType;

public class ServicesToolsAudioTests
{
    /// <summary>
    /// Last is used so an older tip still on screen is not taken instead of the newest one.
    /// </summary>
    static string Tip(Play play) { return play.Run("show").Split('\n').Last(l => l.Contains("Tip:")).Trim(); }
    /// <summary>
    /// Matching on "." plus the name requires a whole method name after the class part.
    /// </summary>
    static bool Called(string method) { return AndroidJavaObject.Calls.Any(c => c.EndsWith("." + method)); }
    static AudioSource Music(string name) { return AudioController.Instance.gameObject.GetComponents<AudioSource>().First(a => a.clip != null && a.clip.name == name); }
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        T c = null;
        Engine.Build(() => { GameObject go = new GameObject(name); go.transform.SetParent(parent, false); c = go.AddComponent<T>(); });
        return c;
    }

    [Fact]
    public void StartUpAndTheStartScreenButtonsGoThroughTheSdk()
    {
        using (Play play = new Play())
        {
            // Creating the Play runner alone makes the start-up SDK calls.
            Assert.True(Called("initAPIT") && Called("getLogInitT") && Called("getPacksListT") && Called("getAdPage"));
            play.Run("click LoadingPanelMain.OnKefu", "click LoadingPanelMain.OnMoreGame", "click LoadingPanelMain.OnOpenMail");
            // The more-games button only asks whether more games exist; it does not open them.
            Assert.True(Called("showKefu") && Called("haveMoreGame") && !Called("startMoreGame") && Called("getMailPage"));
            play.Run("click LoadingPanelMain.OnCDKey");
            // With no network, the CDKey button shows a tip instead of calling out.
            Assert.Equal("Tip: \"网络没连接！\"", Tip(play));
            play.Run("click LoadingPanelMain.OnAbout");
            Assert.Equal("关于", Play.TextOf(Play.Panel("HelpPanel"), "Title"));
        }
    }

    [Fact]
    public void PushedMessagesAddOrTakeItemsWithAnAlert()
    {
        using (Play play = new Play())
        {
            play.Run("click SDKLinkUI.giveUserReward {\"data\":[\"1_2_100\",\"1_4_3\"]}");
            // Each grant in the reward list gets its own line in a single alert.
            Assert.Equal("Tip: \"恭喜你获得金币x100\\n恭喜你获得炸弹x3\\n\"", Tip(play));
            play.Run("wait 2", "click SDKLinkUI.addUserItem {\"data\":\"1_5_2,1_8_1\"}", "click SDKLinkUI.reduceUserItems 2_30");
            Assert.Equal("Tip: \"消耗：金币x30\\n\"", Tip(play));
            // Coins end at 70 (100 minus 30), 炸弹 at 3, 蜂蜜罐 at 2, and role 1 is owned at level 0.
            Assert.Equal(new[] { 70, 3, 2, 0 }, new[] { ItemType.金币, ItemType.炸弹, ItemType.蜂蜜罐 }.Select(DataRecord.GetItem).Append(DataRecord.GetRoleLevel(1)));

            play.Run("wait 2", "click SDKLinkUI.onGotCDKeyData \"\"");
            // An empty reply is rejected as an invalid action, status 0 asks for a correct code,
            // and status 1 grants the listed items.
            Assert.Equal("Tip: \"无效的操作！\"", Tip(play));
            play.Run("wait 2", "click SDKLinkUI.onGotCDKeyData {\"status\":0,\"data\":\"\"}");
            Assert.Equal("Tip: \"请输入正确的兑换码！\"", Tip(play));
            play.Run("wait 2", "click SDKLinkUI.onGotCDKeyData {\"status\":1,\"data\":[\"1_3_5\"]}");
            Assert.Equal(5, DataRecord.GetItem(ItemType.点金手));

            // The static switch is cleared before and after, so only the pushed message can set it
            // and later tests see it off.
            GameDefine.isCoinBuyPanel = false;
            play.Run("click SDKLinkUI.onGotGameSwitches {\"status\":1,\"param\":{\"isCoinBuyPanel\":\"1\"}}");
            Assert.True(GameDefine.isCoinBuyPanel);
            GameDefine.isCoinBuyPanel = false;

            play.Run("click SDKLinkUI.discount {\"chargeId\":1,\"data\":[\"1_2_1000\"]}", "wait 1");
            // A discount starts a charge; with no paid answer, the coins stay at 70.
            Assert.True(Called("doCharge") && DataRecord.GetItem(ItemType.金币) == 70);
        }
    }

    [Fact]
    public void APaidDiscountIsSavedAndRefusedTheNextTime()
    {
        // A unique prefs file carries saved state from the first Host to the second and to nothing
        // else.
        string prefs = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs"), gift = "{\"chargeId\":1,\"data\":\"1_2_1000\"}";
        try
        {
            AndroidJavaObject.AnswerPaidForTests = true;
            Host host = new Host(prefs);
            host.Run("click SDKLinkUI.discount " + gift);
            host.Run("wait 0.1");
            // Ending the host and starting another on the same file acts as an app restart; the
            // second claim of the same gift is refused.
            host.End();
            host = new Host(prefs);
            host.Run("click SDKLinkUI.discount " + gift);
            Assert.Contains("请勿重复领取！", host.Run("show"));
            Assert.Equal(1000, DataRecord.GetItem(ItemType.金币));
        }
        finally { AndroidJavaObject.AnswerPaidForTests = false; File.Delete(prefs); }
    }

    [Fact]
    public void SdkItemStringsAddOnlyNormalItems()
    {
        using (Play play = new Play())
        {
            // The first argument 1 grants or, with a negative count, takes items and returns the
            // alert line; other kinds return an empty string.
            Assert.Equal("恭喜你获得钻石x5\n", SDKLinkUI.addSingleItem(1, 1, 5));
            Assert.Equal("消耗：钻石x9\n", SDKLinkUI.addSingleItem(1, 1, -9));
            Assert.Equal("", SDKLinkUI.addSingleItem(2, 1, 5));
            // After +5 and -9 the 钻石 count stops at 0, and the kind-2 call added nothing.
            Assert.Equal(0, DataRecord.GetItem(ItemType.钻石));
        }
    }

    [Fact]
    public void AudioFollowsTheSavedSwitches()
    {
        string prefs = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
        try
        {
            Host host = new Host(prefs);
            AudioController audio = AudioController.Instance;
            // The start-up music plays, and PlayMusic switches to the new track by stopping the
            // old one.
            Assert.True(Music("bgm_yxfm").isPlaying);
            audio.PlayMusic(AT.bgm_xzrw);
            Assert.Equal(new[] { false, true }, new[] { "bgm_yxfm", "bgm_xzrw" }.Select(n => Music(n).isPlaying));

            BypassAudioSource button = audio.Play(AT.yx_anniu, 1, 1);
            audio.Play(AT.xr_xe, true, true);   // the carousel's role voice
            BypassAudioSource voice = audio.Play(AT.xr_xe, 1, 1);
            // Starting the voice stops the earlier button sound, and the file name is the type
            // name plus ".mp3".
            Assert.True(voice.IsPlaying && !button.IsPlaying && voice.m_audioFile == "xr_xe.mp3");
            audio.PauseAll();
            Assert.True(voice.IsPaused);
            audio.ResumeAll();
            audio.SoundEnable = audio.MusicEnable = false;
            // Turning both switches off stops the voice and the music, and from then on Play and
            // PlayMusic return null.
            Assert.True(!voice.IsPaused && !voice.IsPlaying && !Music("bgm_xzrw").isPlaying);
            Assert.True(audio.Play(AT.yx_anniu, 1, 1) == null && audio.PlayMusic(AT.bgm_01) == null);
            host.End();

            new Host(prefs);
            // The new host reads the saved off switches; turning music on again restarts the
            // start-up track at volume 0.5.
            Assert.False(AudioController.Instance.MusicEnable || AudioController.Instance.SoundEnable || Music("bgm_yxfm").isPlaying);
            AudioController.Instance.MusicEnable = true;
            Assert.True(Music("bgm_yxfm").isPlaying && Music("bgm_yxfm").volume == 0.5f);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void AudioTypesTakeTheirGeneralTypeAndVolumeFromTheirRange()
    {
        // Range markers map to None, types between SoundStart and SoundEnd map to Sound
        // (SoundRoleStart included), and types between MusicStart and MusicEnd map to Music.
        Assert.Equal(new[] { "None", "Sound", "Sound", "Sound", "None", "None", "Music", "None" },
            new[] { AT.SoundStart, AT.yx_gzf, AT.SoundRoleStart, AT.xr_xd, AT.SoundEnd, AT.MusicStart, AT.bgm_01, AT.MusicEnd }
                .Select(t => AudioController.GetAudioGeneralType(t).ToString()));
        using (Play play = new Play())
        {
            AudioController.Instance.MusicVolume = 0.5f;
            // With MusicVolume 0.5, bgm_01 gets 0.325 (checked to 4 decimals), while yx_win keeps
            // 1.
            Assert.Equal(0.325f, AudioController.Instance.DefaultVolume(AT.bgm_01), 4);
            Assert.Equal(1f, AudioController.Instance.DefaultVolume(AT.yx_win));
        }
    }

    [Fact]
    public void EditorButtonsBuildAndClearARandomLayout()
    {
        using (Play play = new Play())
        {
            MapRandom map = Add<MapRandom>("MapEditor");
            // Bounds of 3 and 5, with the upper bound exclusive, allow only 3 or 4 of each kind.
            map.treasureDownNum = map.transhDownNum = 3;
            map.treasureUpNum = map.transhUpNum = 5;
            foreach (PickableType type in new[] { PickableType.宝物, PickableType.垃圾 })
            {
                Pickable item = Add<Pickable>(type.ToString());
                item.gameObject.AddComponent<RectTransform>();
                item.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite();
                item._pickableData = new PickableData { _type = type, _sizeInGrid = new Vector2(1, 1), _scoreMax = type == PickableType.宝物 ? 500 : 10 };
                map.dataList.Add(item);
                // rateList is filled by hand with the running totals 1 and 2.
                map.rateList.Add(map.rateList.Count + 1);
            }
            // The 排序 button reorders dataList so that 垃圾 comes first.
            play.Run("button MapEditor 排序", "button MapEditor 随机宝物");
            Assert.Equal("垃圾", map.dataList[0].name);
            Assert.InRange(map.randomDataList.Count, 3, 4);
            Assert.All(map.randomDataList, p => Assert.Equal(PickableType.宝物, p._pickableData._type));
            int treasures = map.randomDataList.Count;
            play.Run("button MapEditor 随机垃圾", "button MapEditor 创建", "wait 0.2");
            Assert.InRange(map.randomDataList.Count - treasures, 3, 4);
            Transform root = GameObject.Find("MapRoot").transform;
            Assert.Equal(map.randomDataList.Count, root.childCount);
            // Positions are kept in grid cells and placed at 32 units per cell.
            Assert.Equal(map.posList[0] * 32, root.GetChild(0).localPosition);
            play.Run("button MapEditor 清空", "button MapEditor 加载数据");
            Assert.Equal(0, root.childCount);
            // Loading data refills dataList with every Pickable prefab under Resources/items.
            Assert.Equal(Resources.LoadAll<GameObject>("items").Count(g => g.GetComponent<Pickable>() != null), map.dataList.Count);

            LevelCreator level = Add<LevelCreator>("Level");
            level.transform.localScale = new Vector3(2, 2, 2);
            play.Run("wait 0.1");
            // After one frame, LevelCreator resets its scale to one.
            Assert.Equal(Vector3.one, level.transform.localScale);

            MapGridDrawer grid = Add<MapGridDrawer>("Grid", GameObject.Find("GameUI/Canvas").transform);
            grid.transform.localPosition = new Vector3(5, 5, 0);
            play.Run("button Grid 重绘网格");
            Gizmos.linesDrawn = 0;
            grid.gameObject.SendMessage("OnDrawGizmos");
            play.Run("button Grid 隐藏网格");
            grid.gameObject.SendMessage("OnDrawGizmos");
            // Redrawing draws 17 + 41 lines once; after hiding, the second gizmo pass draws
            // nothing, and the grid is moved back to the origin.
            Assert.Equal(17 + 41, Gizmos.linesDrawn);   // drawn once, then hidden
            Assert.Equal(Vector3.zero, grid.transform.localPosition);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void ComponentsDoWhatTheySay()
    {
        using (Play play = new Play())
        {
            Transform canvas = GameObject.Find("GameUI/Canvas").transform;
            // The static adapter factors are set to -1 so the test can see them recomputed, and
            // they are reset afterwards for other tests.
            CanvasAdapter.adapterX = CanvasAdapter.adapterY = -1;
            Screen.width = 1080; Screen.height = 1920;
            Add<CanvasAdapter>("Adapter");
            UIDepth ui = Add<UIDepth>("Depth"), sprites = Add<UIDepth>("Sprites");
            // With isUI, the order goes onto an overriding Canvas; with isUI false, it goes onto
            // child SpriteRenderers.
            ui.order = 7; sprites.order = 3; sprites.isUI = false;
            SpriteRenderer sprite = Add<SpriteRenderer>("Sprite", sprites.transform);
            GameObject shaker = Add<TweenShakePosition>("Shaker").gameObject;
            shaker.AddComponent<TweenShakeRotation>();
            int shakes = 0;
            (shaker.AddComponent<TweenShakeScale>().m_event = new UnityEvent()).AddListener(() => shakes++);
            Animator gold = Add<Animator>("Gold");
            gold.gameObject.AddComponent<GoldSpin>();
            gold.gameObject.AddComponent<GoldPolish>();
            play.Run("wait 0.1");
            Assert.Equal(new[] { 0.84375f, 3.1604938f }, new[] { CanvasAdapter.adapterX, CanvasAdapter.adapterY });
            CanvasAdapter.adapterX = CanvasAdapter.adapterY = -1;
            Assert.True(ui.GetComponent<Canvas>().overrideSorting && ui.GetComponent<Canvas>().sortingOrder == 7 && sprite.sortingOrder == 3);
            Assert.NotNull(ui.GetComponent<GraphicRaycaster>());   // the added canvas still takes taps
            Assert.NotEqual(Vector3.zero, shaker.transform.localPosition);
            play.Run("wait 0.2");
            Assert.NotEqual(Quaternion.identity, shaker.transform.localRotation);
            play.Run("wait 0.3");
            // The position and rotation shakes have settled back to rest within 0.6 seconds.
            Assert.True(shaker.transform.localPosition == Vector3.zero && shaker.transform.localRotation == Quaternion.identity);
            play.Run("wait 5.5");
            // By 6.1 seconds the scale shake has raised its event twice and ended at unit scale.
            Assert.True(shakes == 2 && shaker.transform.localScale == Vector3.one);
            Assert.Subset(new HashSet<int>(gold.triggers), new HashSet<int> { Animator.StringToHash("SpinTrigger"), Animator.StringToHash("PolishTrigger") });

            Animator car = Add<Animator>("Motor");
            ParticleSystem[] smokes = "Idle Heavy Light".Split(' ').Select(n => Add<ParticleSystem>(n, car.transform)).ToArray();
            MotorSmoke motor = car.gameObject.AddComponent<MotorSmoke>();
            motor.mSmokeIdle = smokes[0]; motor.mSmokeHeavy = smokes[1]; motor.mSmokeLight = smokes[2];
            foreach (string state in new[] { "RotateFast", "RotateSlow", "Main" })
            {
                car.Play(state);
                play.Run("wait 0.05");
                // Exactly one smoke child stays active per state: Main shows Idle, RotateSlow
                // shows Heavy and RotateFast shows Light.
                Assert.Equal(state == "Main" ? "Idle" : state == "RotateSlow" ? "Heavy" : "Light", car.GetComponentsInChildren<ParticleSystem>().Single().name);
            }

            ItemAction coin = Add<ItemAction>("Coin", canvas);
            coin.gameObject.AddComponent<PoolItem>();
            Transform target = Add<RectTransform>("Target", canvas);
            target.localPosition = new Vector3(300, 0, 0);
            coin.setMoveTarget(coin.transform, target);
            play.Run("wait 1.8");
            // Within 1.8 seconds the coin reaches its target, is switched off and is put back
            // under SpawnPool.
            Assert.True(!coin.gameObject.activeSelf && coin.transform.parent == SpawnPool.Instance.transform);

            TiledImage tiles = Add<RectTransform>("Tiles", canvas).gameObject.AddComponent<TiledImage>();
            tiles.texture = new Texture2D();
            tiles.rectTransform.sizeDelta = new Vector2(400, 250);
            tiles.gameObject.SendMessage("OnRectTransformDimensionsChange");
            // A 400 by 250 rect gives a UV rect of 4 by 2.5, one repeat per 100 units.
            Assert.Equal(new[] { 4f, 2.5f }, new[] { tiles.uvRect.width, tiles.uvRect.height });

            List<UIVertex> verts = new[] { 10f, 0f, 5f }.Select(y => new UIVertex { position = new Vector3(0, y, 0) }).ToList();
            Add<Gradient>("Gradient").ModifyVertices(verts);
            // The red channel follows height: top y 10 gives 255, bottom y 0 gives 0, and y 5
            // gives 127.
            Assert.Equal(new byte[] { 255, 0, 127 }, verts.Select(v => v.color.r));

            Transform parent = Add<RectTransform>("Parent");
            Add<UIDepth>("A", parent); Add<UIDepth>("B", parent).gameObject.SetActive(false); Add<RectTransform>("C", parent);
            // Without the flag, only the active UIDepth child A is removed; with true, inactive B
            // goes too, and C, which has no UIDepth, stays.
            parent.DestroyAllChildren<UIDepth>();
            Assert.Equal(2, parent.childCount);
            parent.DestroyAllChildren<UIDepth>(true);
            Assert.True(parent.childCount == 1 && parent.GetChild(0).name == "C");
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void XmlUtilReadsResourcesDataAndLogsAMissingFile()
    {
        using (Play play = new Play())
        {
            string file = Path.Combine(Application.dataPath, "Resources", "Data", "XmlUtilSample.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The sample file is written under Resources/Data and deleted in finally, even if
            // reading fails.
            File.WriteAllText(file, "<PickableData><_rate>7</_rate></PickableData>");
            PickableData data = new PickableData();
            try { XmlUtil.Deserialize("XmlUtilSample", ref data); }
            finally { File.Delete(file); }
            Assert.Equal(7, data._rate);
            PickableData kept = data;
            XmlUtil.Deserialize("Missing", ref data);
            // A missing file leaves the ref argument unchanged, CheckExistence reports false, and
            // an error with a time stamp is logged.
            Assert.True(kept == data && !XmlUtil.CheckExistence("Missing"));
            Assert.StartsWith(" [XML文件Missing.xml不存在] [时间: ", Debug.Errors.Last());
        }
    }

    [Fact]
    public void DortanorLogWritesArraysWithTheirDepth()
    {
        Debug.Errors.Clear();
        // A call with no arguments logs nothing, so only the second call leaves an error.
        DortanorLog.Error();
        DortanorLog.Error(1, new object[] { 2, null, new[] { 4 } });
        // Nested arrays are written with their depth number, and null is written as [Null].
        Assert.StartsWith(" [1]  [Array1[ [2] , [Null] , [Array2[ [4] ]] ]] [时间: ", Debug.Errors.Single());
    }

    [Fact]
    public void PickableRandomRefusesEmptyNamesDuplicatesAndWeightsNotAboveZero()
    {
        using (Play play = new Play())
        {
            PickableRandom random = Add<PickableRandom>("Random");
            // Gold is placed straight into the list so the duplicate check has something to hit.
            random._randomData._serializableCandidates.Add(new PickableWeightData { _pickableName = "Gold", _pickableWeight = 1 });
            Debug.Errors.Clear();
            random.AddCandidate("", 1); random.AddCandidate("Gold", 2); random.AddCandidate("Stone", 0);
            random.ChangeWeight("Gold", -1); random.ChangeWeight("Stone", 2); random.DeleteCandidate("Stone");
            random.AddCandidate("NoSuchItem", 1); random.AddCandidate("Diamond", 1);   // only prefabs in Resources/items
            // Seven refusals: the empty name, the duplicate Gold, weight 0, weight -1, the change
            // and the delete of a missing Stone, and NoSuchItem; Diamond is accepted.
            Assert.Equal(7, Debug.Errors.Count);
            random.ChangeWeight("Gold", 3);
            Assert.Equal(3, random._randomData._serializableCandidates[0]._pickableWeight);
            random.DeleteCandidate("Gold");
            // After Gold is deleted, only the accepted Diamond is left.
            Assert.Equal("Diamond", random._randomData._serializableCandidates.Single()._pickableName);
        }
    }
}
