/*
 * Loads level maps from JSON config and builds their pickables under LevelCreator over several
 * frames. It counts loaded against total items so loading progress can be read while it works.
 * Numbered levels also store the level's difficulty rate, rewrite its level ID from the background
 * name and set CurrLevelScore, which GameManager later turns into the score target. OnGameLoaded
 * then moves the map root onto the game canvas.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;

[System.Serializable]
public class ChapterDisplayData
{
    [DortanorInspectorLabel("章节ID")]
    public int mChapterId;
    [DortanorInspectorLabel("场景上")]
    public Sprite mAbove;
    [DortanorInspectorLabel("场景下")]
    public Sprite mBelow;
    [DortanorInspectorLabel("场景交界")]
    public Sprite mBorder;
    [DortanorInspectorLabel("场景特效ID")]
    public int mSceneEffectID;
}


public class MapManager : MonoBehaviour
{
    private static MapManager _instance = null;
    public static MapManager Instance
    {
        get { return _instance; }

    }


    public string[] _levelIdAll;//关卡ID
    public float[] _levelRateAll;


    public ChapterDisplayData[] mChapterDisplayDatas;

    public Image mSceneAbove;
    public Image mSceneBelow;
    public Image mSceneBorder;

    private RectTransform _mapRoot;
    private int _currentLevelScore = 0;
    private int _currentLevelIndex = 0;


    private int _pickableLoaded = 0;

    private int _pickableTotal = 0;

    public float LevelRate
    {

        get
        {
            // _currentLevelIndex is 1-based; index 0 or any index past the rate table falls back
            // to 0.5.
            if (_currentLevelIndex - 1 >= 0 && _currentLevelIndex - 1 < _levelRateAll.Length)
                return _levelRateAll[_currentLevelIndex - 1];
            else
            {
                return 0.5f;
            }
        }
    }

    public float MapLoadingProgress
    {
        get
        {
            // Returns 0 before a map reports its item count, avoiding a division by zero.
            if (_pickableTotal == 0)
                return 0;
            return (float)_pickableLoaded / (float)_pickableTotal;
        }
    }

    public bool MapLoadingDone
    {
        get
        {
            // Requires at least one loaded item, so a map whose item count ends at zero never
            // reports done.
            return (_pickableLoaded > 0 && _pickableLoaded >= _pickableTotal);
        }
    }

    public int CurrentLevelIndex
    {
        get { return _currentLevelIndex; }
    }

    public int CurrLevelScore
    {
        get { return _currentLevelScore; }
        set { _currentLevelScore = value; }
    }

    public int PickableTotal
    {
        get { return _pickableTotal; }
    }

    void Awake()
    {
        _instance = this;

        _currentLevelIndex = 0;
    }

    // Use this for initialization
    void Start()
    {
        // 关卡物品建在LevelCreator下（UnityUtil.CreatePickable），它就是地图根
        _mapRoot = LevelCreator.Instance.GetComponent<RectTransform>();
    }

    IEnumerator LoadMap(int levelIndex)
    {
        _currentLevelIndex = levelIndex;

        // The config key is built from the level ID stored before loading; if no JSON exists the
        // coroutine ends with only the index changed.
        string key = "Level_" + _levelIdAll[_currentLevelIndex - 1] + "_Map";
        string jsonStr;

        if (ConfigManager.Instance.GetLevelMapJson(key, out jsonStr) == false)
        {
            yield break;
        }

        LitJson.JsonData root = LitJson.JsonMapper.ToObject(jsonStr);
        string backGround = root["background"].ToString();//地图背景
        // The JSON's rate replaces the inspector value for this level, so LevelRate returns it
        // from now on.
        _levelRateAll[levelIndex - 1] = float.Parse(root["easy_hard_rate"].ToString());

        string[] bgs = backGround.Split('_');

        // The level ID is rebuilt from the second and third underscore parts of the background
        // name, with the first character of the second part dropped. For example, "bg_c3_2" would
        // become "3-2".
        _levelIdAll[_currentLevelIndex - 1] = bgs[1].Substring(1) + "-" + bgs[2];

        // CurrLevelScore is the rate times 100, for example 1.25 gives 125.
        CurrLevelScore = (int)(_levelRateAll[_currentLevelIndex - 1] * 100);    //难度关卡数分数

        Map_Data mapdata = new Map_Data();
        mapdata.RequestData(jsonStr);//地图PickableList信息数据

        _pickableTotal = mapdata.mPickableList.Count;
        _pickableLoaded = 0;
        // 清掉上一局（重玩、下一关）留下的物品
        LevelCreator.Instance.transform.DestroyAllChildren<Pickable>(true);

        if (mapdata.mPickableList.Count > 0)
        {
            foreach (PickableRandomData idata in mapdata.mPickableList)
            {
                // Compare Chinese string
                bool bthrough = (idata.throughType == "贯穿");

                Pickable.PieceScoreType piecetype = Pickable.PieceScoreType.PERCENT;
                if (idata.pieceScoreType == "百分比")
                    piecetype = Pickable.PieceScoreType.PERCENT;
                else if (idata.pieceScoreType == "总和")
                    piecetype = Pickable.PieceScoreType.SUM;


                // The score range is split into equal steps, one per piece, and every piece after
                // the first gets +1. For example, range [100, 300] with 4 pieces gives a step of
                // 50 and scores 100, 151, 201, 251. piecesInScore of zero would make the step a
                // division by zero.
                int[] piecesscoreNum = new int[idata.piecesInScore];
                float[] range = ConfigManager.Instance.GetPickableConfig(idata.staticId)._scoreRange;
                float oneRange = (range[1] - range[0]) / idata.piecesInScore;

                for (int i = 0; i < idata.piecesInScore; i++)
                {
                    if (i == 0)
                        piecesscoreNum[i] = (int)(range[0] + (oneRange * i));
                    else
                        piecesscoreNum[i] = (int)(range[0] + (oneRange * i) + 1);
                }

                GameObject pickableGo = UnityUtil.CreatePickable(idata.staticId, new Vector2(idata.x, idata.y), idata.scale, bthrough, piecetype, piecesscoreNum, _pickableLoaded, false);

                pickableGo.layer = LayerMask.NameToLayer("彩色物体层");

                // The count rises before the yield, so loading progress moves while the frame
                // passes. Shadow creation and the wall check then run one frame after the item is
                // created.
                _pickableLoaded++;
                yield return 0;
                StartCoroutine(UnityUtil.CreatePickableShadow(pickableGo));


                // Items that lie inside the background wall are destroyed and taken off both the
                // loaded count and the total.
                if (UnityUtil.CheckObjectInBKWall(pickableGo) == true)
                {
                    Destroy(pickableGo);
                    // Items inside the background wall are taken off both the loaded count and the
                    // total, so progress still reaches 1.
                    _pickableLoaded--;
                    _pickableTotal--;
                    UnityEngine.Debug.Log("删除了场外物品");
                }

                // Gives an extra frame after every eighth loaded item.
                if (_pickableLoaded % 8 == 0)
                    yield return 0;
            }

        }

        if (SceneEffectControl.Instance != null)
        {
            SceneEffectControl.Instance.Init(_currentLevelIndex - 1);
        }
    }


    /// <summary>
    /// Loads a named map with index 0. Unlike the numbered version, it does not clear earlier
    /// items, read a rate, rename a level or set CurrLevelScore.
    /// </summary>
    IEnumerator LoadMap(string mapName)
    {
        _currentLevelIndex = 0;

        string key = "Level_map_" + mapName;
        string jsonStr;

        if (ConfigManager.Instance.GetLevelMapJson(key, out jsonStr) == false)
        {
            yield break;
        }

        Map_Data mapdata = new Map_Data();
        mapdata.RequestData(jsonStr);//地图PickableList信息数据

        _pickableTotal = mapdata.mPickableList.Count;
        _pickableLoaded = 0;

        if (mapdata.mPickableList.Count > 0)
        {
            foreach (PickableRandomData idata in mapdata.mPickableList)
            {
                // Compare Chinese string
                bool bthrough = (idata.throughType == "贯穿");

                Pickable.PieceScoreType piecetype = Pickable.PieceScoreType.PERCENT;
                if (idata.pieceScoreType == "百分比")
                    piecetype = Pickable.PieceScoreType.PERCENT;
                else if (idata.pieceScoreType == "总和")
                    piecetype = Pickable.PieceScoreType.SUM;


                int[] piecesscoreNum = new int[idata.piecesInScore];
                float[] range = ConfigManager.Instance.GetPickableConfig(idata.staticId)._scoreRange;
                float oneRange = (range[1] - range[0]) / idata.piecesInScore;

                for (int i = 0; i < idata.piecesInScore; i++)
                {
                    if (i == 0)
                        piecesscoreNum[i] = (int)(range[0] + (oneRange * i));
                    else
                        piecesscoreNum[i] = (int)(range[0] + (oneRange * i) + 1);
                }

                GameObject pickableGo = UnityUtil.CreatePickable(idata.staticId, new Vector2(idata.x, idata.y), idata.scale, bthrough, piecetype, piecesscoreNum, _pickableLoaded);
                pickableGo.layer = LayerMask.NameToLayer("彩色物体层");

                _pickableLoaded++;
                yield return 0;
                StartCoroutine(UnityUtil.CreatePickableShadow(pickableGo));


                if (UnityUtil.CheckObjectInBKWall(pickableGo) == true)
                {
                    Destroy(pickableGo);
                    _pickableLoaded--;
                    _pickableTotal--;
                    UnityEngine.Debug.Log("删除了场外物品");
                }

                if (_pickableLoaded % 8 == 0)
                    yield return 0;
            }
        }

        SceneEffectControl.Instance.Init();

    }

    public Coroutine LoadMapCoroutine(int levelIndex)
    {
        return StartCoroutine(LoadMap(levelIndex));
    }

    public Coroutine LoadMapCoroutine(string mapName)
    {
        return StartCoroutine(LoadMap(mapName));
    }

    public void OnGameLoaded()
    {
        GameObject goCanvas = GameObject.Find("Game/Canvas");

        RectTransform canvasTrans = goCanvas.GetComponent<RectTransform>();

        if (_mapRoot != null)
        {
            _mapRoot.SetParent(canvasTrans);
            Vector3 pos = Vector3.zero;
            // The root is shifted by half the canvas size, so its origin sits at the canvas's
            // lower-left corner when the pivot is centred. A 1280×720 canvas gives (-640, -360).
            pos.x = -canvasTrans.sizeDelta.x / 2;
            pos.y = -canvasTrans.sizeDelta.y / 2;
            _mapRoot.localPosition = pos;
            _mapRoot.localScale = Vector3.one;

            // Only direct children of the root get their ScenesItemEffect initialised.
            foreach (Transform child in _mapRoot.GetComponent<Transform>())
            {
                if (child.GetComponent<ScenesItemEffect>() != null)
                {
                    child.GetComponent<ScenesItemEffect>().Init();
                }
            }

        }
    }

    public int GetCurrentChapterId()
    {
        // Index 0, as after loading a named map, reports chapter 1; otherwise the part of the
        // level ID before '-' is parsed, so "3-2" gives 3.
        if (_currentLevelIndex <= 0)
            return 1;
        return int.Parse(_levelIdAll[_currentLevelIndex - 1].Split('-')[0]);
    }
}
