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
    static string Tip(Play play) { return play.Run("show").Split('\n').Last(l => l.Contains("Tip:")).Trim(); }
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
            Assert.True(Called("initAPIT") && Called("getLogInitT") && Called("getPacksListT") && Called("getAdPage"));
            play.Run("click LoadingPanelMain.OnKefu", "click LoadingPanelMain.OnMoreGame", "click LoadingPanelMain.OnOpenMail");
            Assert.True(Called("showKefu") && Called("haveMoreGame") && Called("getMailPage"));
            Assert.False(Called("startMoreGame"));
            play.Run("click LoadingPanelMain.OnCDKey");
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
            Assert.Equal("Tip: \"恭喜你获得金币x100\\n恭喜你获得炸弹x3\\n\"", Tip(play));
            play.Run("wait 2", "click SDKLinkUI.addUserItem {\"data\":\"1_5_2,1_8_1\"}", "click SDKLinkUI.reduceUserItems 2_30");
            Assert.Equal("Tip: \"消耗：金币x30\\n\"", Tip(play));
            Assert.Equal(new[] { 70, 3, 2 }, new[] { ItemType.金币, ItemType.炸弹, ItemType.蜂蜜罐 }.Select(DataRecord.GetItem));
            Assert.Equal(0, DataRecord.GetRoleLevel(1));

            play.Run("wait 2", "click SDKLinkUI.onGotCDKeyData \"\"");
            Assert.Equal("Tip: \"无效的操作！\"", Tip(play));
            play.Run("wait 2", "click SDKLinkUI.onGotCDKeyData {\"status\":0,\"data\":\"\"}");
            Assert.Equal("Tip: \"请输入正确的兑换码！\"", Tip(play));
            play.Run("wait 2", "click SDKLinkUI.onGotCDKeyData {\"status\":1,\"data\":[\"1_3_5\"]}");
            Assert.Equal(5, DataRecord.GetItem(ItemType.点金手));

            bool coinBuy = GameDefine.isCoinBuyPanel;
            GameDefine.isCoinBuyPanel = false;
            play.Run("click SDKLinkUI.onGotGameSwitches {\"status\":1,\"param\":{\"isCoinBuyPanel\":\"1\"}}");
            Assert.True(GameDefine.isCoinBuyPanel);
            GameDefine.isCoinBuyPanel = coinBuy;

            play.Run("click SDKLinkUI.discount {\"chargeId\":1,\"data\":[\"1_2_1000\"]}", "wait 1");
            Assert.True(Called("doCharge"));
            Assert.Equal(70, DataRecord.GetItem(ItemType.金币));
        }
    }

    [Fact]
    public void APaidDiscountIsSavedAndRefusedTheNextTime()
    {
        string prefs = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs"), gift = "{\"chargeId\":1,\"data\":\"1_2_1000\"}";
        try
        {
            AndroidJavaObject.AnswerPaidForTests = true;
            Host host = new Host(prefs);
            host.Run("click SDKLinkUI.discount " + gift);
            host.Run("wait 0.1");
            Assert.Equal(1000, DataRecord.GetItem(ItemType.金币));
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
            Assert.Equal("恭喜你获得钻石x5\n", SDKLinkUI.addSingleItem(1, 1, 5));
            Assert.Equal("消耗：钻石x9\n", SDKLinkUI.addSingleItem(1, 1, -9));
            Assert.Equal("", SDKLinkUI.addSingleItem(2, 1, 5));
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
            Assert.True(Music("bgm_yxfm").isPlaying);
            audio.PlayMusic(AT.bgm_xzrw);
            Assert.Equal(new[] { false, true }, new[] { "bgm_yxfm", "bgm_xzrw" }.Select(n => Music(n).isPlaying));

            BypassAudioSource button = audio.Play(AT.yx_anniu, 1, 1);
            audio.Play(AT.xr_xe, true, true);   // the carousel's role voice
            BypassAudioSource voice = audio.Play(AT.xr_xe, 1, 1);
            Assert.True(voice.IsPlaying && !button.IsPlaying && voice.m_audioFile == "xr_xe.mp3");
            audio.PauseAll();
            Assert.True(voice.IsPaused);
            audio.ResumeAll();
            Assert.False(voice.IsPaused);

            audio.SoundEnable = false;
            audio.MusicEnable = false;
            Assert.True(!voice.IsPlaying && !Music("bgm_xzrw").isPlaying);
            Assert.Null(audio.Play(AT.yx_anniu, 1, 1));
            Assert.Null(audio.PlayMusic(AT.bgm_01));
            host.End();

            new Host(prefs);
            Assert.False(AudioController.Instance.MusicEnable || AudioController.Instance.SoundEnable);
            Assert.False(Music("bgm_yxfm").isPlaying);
            AudioController.Instance.MusicEnable = true;
            Assert.True(Music("bgm_yxfm").isPlaying && Music("bgm_yxfm").volume == 0.5f);
        }
        finally { File.Delete(prefs); }
    }

    [Fact]
    public void AudioTypesTakeTheirGeneralTypeAndVolumeFromTheirRange()
    {
        Assert.Equal(new[] { "None", "Sound", "Sound", "Sound", "None", "None", "Music", "None" },
            new[] { AT.SoundStart, AT.yx_gzf, AT.SoundRoleStart, AT.xr_xd, AT.SoundEnd, AT.MusicStart, AT.bgm_01, AT.MusicEnd }
                .Select(t => AudioController.GetAudioGeneralType(t).ToString()));
        using (Play play = new Play())
        {
            AudioController.Instance.MusicVolume = 0.5f;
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
            map.treasureDownNum = map.transhDownNum = 3;
            map.treasureUpNum = map.transhUpNum = 5;
            foreach (PickableType type in new[] { PickableType.宝物, PickableType.垃圾 })
            {
                Pickable item = Add<Pickable>(type.ToString());
                item.gameObject.AddComponent<RectTransform>();
                item.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite();
                item._pickableData = new PickableData { _type = type, _sizeInGrid = new Vector2(1, 1), _scoreMax = type == PickableType.宝物 ? 500 : 10 };
                map.dataList.Add(item);
                map.rateList.Add(map.rateList.Count + 1);
            }
            play.Run("button MapEditor 排序", "button MapEditor 随机宝物");
            Assert.Equal("垃圾", map.dataList[0].name);
            Assert.InRange(map.randomDataList.Count, 3, 4);
            Assert.All(map.randomDataList, p => Assert.Equal(PickableType.宝物, p._pickableData._type));
            int treasures = map.randomDataList.Count;
            play.Run("button MapEditor 随机垃圾", "button MapEditor 创建", "wait 0.2");
            Assert.InRange(map.randomDataList.Count - treasures, 3, 4);
            Transform root = GameObject.Find("MapRoot").transform;
            Assert.Equal(map.randomDataList.Count, root.childCount);
            Assert.Equal(map.posList[0] * 32, root.GetChild(0).localPosition);
            play.Run("button MapEditor 清空");
            Assert.Equal(0, root.childCount);
            play.Run("button MapEditor 加载数据");
            Assert.Empty(map.dataList);   // Resources/items comes with story mode

            LevelCreator level = Add<LevelCreator>("Level");
            level.transform.localScale = new Vector3(2, 2, 2);
            play.Run("wait 0.1");
            Assert.Equal(Vector3.one, level.transform.localScale);

            MapGridDrawer grid = Add<MapGridDrawer>("Grid", GameObject.Find("GameUI/Canvas").transform);
            grid.transform.localPosition = new Vector3(5, 5, 0);
            play.Run("button Grid 重绘网格");
            Gizmos.linesDrawn = 0;
            grid.gameObject.SendMessage("OnDrawGizmos");
            Assert.Equal(17 + 41, Gizmos.linesDrawn);
            Assert.Equal(Vector3.zero, grid.transform.localPosition);
            play.Run("button Grid 隐藏网格");
            grid.gameObject.SendMessage("OnDrawGizmos");
            Assert.Equal(17 + 41, Gizmos.linesDrawn);
            Assert.Empty(Engine.Exceptions);
        }
    }

    [Fact]
    public void PickableRandomRefusesEmptyNamesDuplicatesAndWeightsNotAboveZero()
    {
        using (Play play = new Play())
        {
            PickableRandom random = Add<PickableRandom>("Random");
            random._randomData._serializableCandidates.Add(new PickableWeightData { _pickableName = "Gold", _pickableWeight = 1 });
            Debug.Errors.Clear();
            random.AddCandidate("", 1);
            random.AddCandidate("Gold", 2);
            random.AddCandidate("Stone", 0);
            random.ChangeWeight("Gold", -1);
            random.ChangeWeight("Stone", 2);
            random.DeleteCandidate("Stone");
            Assert.Equal(6, Debug.Errors.Count);
            random.ChangeWeight("Gold", 3);
            Assert.Equal(3, random._randomData._serializableCandidates.Single()._pickableWeight);
            random.DeleteCandidate("Gold");
            Assert.Empty(random._randomData._serializableCandidates);
        }
    }
}
