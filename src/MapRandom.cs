/*
 * Builds a random level layout of pickable items on a grid and instantiates it. LoadPickableData
 * fills dataList with every loaded object under the items folder that has a Pickable, and builds
 * rateList as running weight totals that GetRandomIndex uses for weighted picks. StartRandom
 * places treasure items, and StartRodomTrash then appends other items to the same parallel lists,
 * randomDataList and posList. CreatMap spawns those entries under a MapRoot one per frame: on a
 * full load it rolls each item's score and gold, on a refresh it reuses them, and
 * MapLoadingProgress tracks its progress. LoadMap chains the chapter art, both placement passes
 * and CreatMap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-item settings edited on prefabs; each min/max pair is the range for a value rolled in
/// CreatMap.
/// </summary>
[System.Serializable]
public class PickableData
{
    public PickableType _type;
    public int _pullSpeedLevel;
    /// <summary>
    /// Footprint in grid cells; the placement tests use half of each axis as the item's extent
    /// around its position.
    /// </summary>
    public Vector2 _sizeInGrid = new Vector2(2, 2);
    [HideInInspector]
    public Vector2 _colliderMarginHV = Vector2.zero;
    /// <summary>
    /// When rolled, min is inclusive and max is exclusive, because CreatMap uses the integer
    /// Random.Range.
    /// </summary>
    public int _scoreMin = 5;
    public int _scoreMax = 10;
    public int _goldMin = 5;
    public int _goldMax = 10;
    /// <summary>
    /// Selection weight: an item with rate 3 is picked three times as often as one with rate 1.
    /// </summary>
    public int _rate = 1;
    /// <summary>
    /// Results of the roll in CreatMap; they are not serialized, so they live only on the spawned
    /// copies.
    /// </summary>
    [System.NonSerialized]
    public int _scoreFinal;
    [System.NonSerialized]
    public int _goldFinal;
}

/// <summary>
/// 地图随机生成器
/// </summary>
public class MapRandom : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if there is more than one instance, the last one to wake wins.
    /// </summary>
    public static MapRandom Instance;

    /// <summary>
    /// Folder under a Resources directory that LoadPickableData loads from.
    /// </summary>
    string dataPath = "items";

    //读取预设文件
    [DortanorInspectorButton("加载数据", "LoadPickableData")]
    public Object _btnLoad;
    /// <summary>
    /// The second argument of each of these attributes matches a method name in this class, so
    /// renaming a method means updating its string.
    /// </summary>
    [DortanorInspectorButton("排序", "GetScoreOrder")]
    public Object _btnSort;

    [DortanorInspectorButton("随机宝物", "StartRandom")]
    public Object _btnRandom;

    [DortanorInspectorButton("随机垃圾", "StartRodomTrash")]
    public Object _btnRandomTrash;

    [DortanorInspectorButton("创建", "CreatMapEditor")]
    public Object _btnCreat;

    [DortanorInspectorButton("清空", "Clear")]
    public Object _btnClear;

    /// <summary>
    /// Grid size copied from MapGrid by StartRandom; StartRodomTrash relies on these values already
    /// being set.
    /// </summary>
    public int limitX;

    public int limitY;

    /// <summary>
    /// The upper bound is exclusive: with 20 and 15 the treasure target is 15 to 19.
    /// </summary>
    [DortanorInspectorLabel("宝物随机上限")]
    public int treasureUpNum = 20;

    [DortanorInspectorLabel("宝物随机下限")]
    public int treasureDownNum = 15;

    /// <summary>
    /// Same exclusive upper bound for the non-treasure pass.
    /// </summary>
    [DortanorInspectorLabel("垃圾，道具随机上限")]
    public int transhUpNum = 20;

    [DortanorInspectorLabel("垃圾，道具随机下限")]
    public int transhDownNum = 15;

    /// <summary>
    /// Target item count of the pass that is running; StartRodomTrash overwrites the treasure
    /// target.
    /// </summary>
    public int limitNum;

    public int limitScore;

    /// <summary>
    /// Indexed by hard level in hardLevelRate, which reads indexes up to 29, so it needs 30
    /// entries.
    /// </summary>
    public float[] mLevelHardAll;

    public bool isFreeRelive = true;

    /// <summary>
    /// Prefabs chosen for the map; entry i sits at posList[i], in grid cells.
    /// </summary>
    public List<Pickable> randomDataList = new List<Pickable>();

    public List<Pickable> dataList = new List<Pickable>();

    /// <summary>
    /// Grid positions parallel to randomDataList; the two lists must always grow together.
    /// </summary>
    public List<Vector3> posList = new List<Vector3>();

    // The rolled data of each placed item, in randomDataList order, kept for a refresh.
    private List<PickableData> finalDataList = new List<PickableData>();

    private RectTransform _mapRoot;

    private GameObject[] objList;

    /// <summary>
    /// Instances spawned by CreatMap; emptied by Clear.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();

    /// <summary>
    /// Running weight totals aligned with dataList: rateList[i] is the sum of the rates of items 0
    /// to i.
    /// </summary>
    public List<int> rateList = new List<int>();

    private int mChapterId = 1;

    /// <summary>
    /// Starts at -1 and is raised by each full CreatMap, so the first level uses index 0.
    /// </summary>
    private int mHardLevel = -1;

    private Random random = new Random();

    /// <summary>
    /// Progress counters written by CreatMap.
    /// </summary>
    private int _mPickableTotal;
    private int _mPickableLoaded;

    public int chapterId
    {
        get
        {
            return mChapterId;
        }
    }

    public int HardLevel
    {
        get { return mHardLevel; }
    }

    public float hardLevelRate
    {
        get
        {
            // From level 30 on, a random index from 20 to 28 is used, since the integer
            // Random.Range excludes 29; for example, level 35 reads one of mLevelHardAll[20] to
            // [28].
            if (mHardLevel < 30)
            {
                return mLevelHardAll[mHardLevel];
            }
            int rand = Random.Range(20, 29);
            return mLevelHardAll[rand];
        }
    }

    public float MapLoadingProgress
    {
        get
        {
            // Returns 0 before any map is built, which avoids a division by zero.
            if (_mPickableTotal == 0)
            {
                return 0f;
            }
            return (float)_mPickableLoaded / (float)_mPickableTotal;
        }
    }
    public bool MapLoadingDone
    {
        get
        {
            // Requiring at least one loaded item means an empty map never reports done.
            if (_mPickableLoaded > 0 && _mPickableLoaded >= _mPickableTotal)
            {
                return true;
            }
            return false;
        }
    }

    public int PickableTotal
    {
        get
        {
            return _mPickableTotal;
        }
    }

    void Awake()
    {
        Instance = this;
        
    }

    /// <summary>
    /// 获取游戏物品列表配置
    /// </summary>
    void LoadPickableData()
    {
        // Both lists are rebuilt together so their indexes stay aligned.
        dataList.Clear();
        rateList.Clear();
        objList = Resources.LoadAll<GameObject>(dataPath);
        for (int i = 0; i < objList.Length; i++)
        {
            if (objList[i].GetComponent<Pickable>() != null)
            {
                Pickable tempPickable = objList[i].GetComponent<Pickable>();
                
                dataList.Add(tempPickable);

                // Each entry adds this item's rate to the previous total; rates 3, 1, 2 give the
                // list 3, 4, 6.
                if (rateList.Count > 0)
                {
                    rateList.Add(tempPickable._pickableData._rate + rateList[rateList.Count - 1]);
                }
                else
                {
                    rateList.Add(tempPickable._pickableData._rate);
                }
            }
        }
    }

    void StartRandom()
    {
        // Loads on demand, so StartRandom works even if the editor load button was never used.
        if (dataList.Count == 0)
        {
            LoadPickableData();
        }

        posList.Clear();
        randomDataList.Clear();
        finalDataList.Clear();
        limitScore = Random.Range(2000, 3000);
        // The upper bound is exclusive, so the defaults give 15 to 19 treasures.
        limitNum = Random.Range(treasureDownNum, treasureUpNum);
        limitX = MapGrid._mapWidth;
        limitY = MapGrid._mapHeight;
        int scoreTotal = 0;
        do
        {
            for (int i = 0; i < randomDataList.Count; i++)
            {
                scoreTotal += randomDataList[i]._pickableData._scoreMax;
            }
            int r = 0;
            // Draws again until a treasure type comes up, which needs at least one treasure item
            // with a positive rate.
            do
            {
                r = GetRandomIndex();
                Debug.Log(dataList[r].name);
            }
            while (dataList[r]._pickableData._type != PickableType.宝物);
            int safe = 0;
            // Allows up to 50 position tries for this item; if all of them fail, the outer loop
            // draws a new item and the count stays the same.
            do
            {
                safe++;
                // X is drawn from sizeX+1 to limitX-2 and Y from sizeY+1 to limitY-5, since the
                // integer Random.Range excludes its upper bound.
                int randomX = Random.Range((int)dataList[r]._pickableData._sizeInGrid.x + 1, limitX - 1);
                int randomY = Random.Range((int)dataList[r]._pickableData._sizeInGrid.y + 1, limitY - 4);

                bool _isContained = false;

                // The tests run once per item already placed, so the very first item is accepted
                // on its first try.
                for (int i = 0; i < randomDataList.Count; i++)
                {
                    // An existing item blocks the spot when the centres are closer on both axes
                    // than half of both sizes plus one cell. Because && binds tighter than ||, the
                    // edge test, the x below 5 strip and the block with x above 35 and y below 5
                    // reject on their own. The edge test halves in integers: with width 40 and
                    // size 2, x 36 gives |(36-40)/2| = 2, which is at most 3, so it is rejected; x
                    // 30 gives 5 and passes.
                    if (Mathf.Abs(randomX - posList[i].x) < (dataList[r]._pickableData._sizeInGrid.x / 2 + randomDataList[i]._pickableData._sizeInGrid.x / 2 + 1)
                        && (Mathf.Abs(randomY - posList[i].y) < (dataList[r]._pickableData._sizeInGrid.y / 2 + randomDataList[i]._pickableData._sizeInGrid.y / 2 + 1))
                        //中心位置包含
                        || (Mathf.Abs((randomX - limitX) / 2) <= (dataList[r]._pickableData._sizeInGrid.x + 1) || Mathf.Abs((randomY - limitY) / 2) <= (dataList[r]._pickableData._sizeInGrid.y + 1))
                        || (randomX < 5)
                        || (randomX > 35 && randomY < 5)
                        )
                    {
                        _isContained = true;
                        break;
                    }
                }

                if (!_isContained)
                {
                    Vector3 pos = new Vector3(randomX, randomY, 0);
                    posList.Add(pos);
                    randomDataList.Add(dataList[r]);

                    // Pushing safe past 50 ends the try loop once the item has been placed.
                    safe = 51;
                }
            } while (safe < 50);
        } while (randomDataList.Count < limitNum);
    }

    int GetRandomIndex()
    {
        // Draws from 0 to the weight total minus one and returns the first item whose running
        // total exceeds the draw. With totals 3, 4, 6, draws 0 to 2 give item 0, 3 gives item 1,
        // and 4 and 5 give item 2.
        int temp = Random.Range(0, rateList[rateList.Count - 1]);
        for (int i = 0; i < dataList.Count; i++)
        {
            if (temp < rateList[i])
            {
                Debug.Log(temp);
                return i;
            }
        }

        return 0;
    }

    void StartRodomTrash()
    {
        // Must run after StartRandom: it does not clear the lists, so its items are appended and
        // must avoid the treasures, and it reuses the limitX and limitY set there.
        limitNum = Random.Range(transhDownNum, transhUpNum);

        int tempNum = 0;
        do
        {
            // Unlike the treasure pass, only non-treasure types are accepted here.
            int r = 0;
            do
            {
                r = GetRandomIndex();
            }
            while (dataList[r]._pickableData._type == PickableType.宝物);

            int safe = 0;
            do
            {
                safe++;
                int randomX = Random.Range((int)dataList[r]._pickableData._sizeInGrid.x+1, limitX-1);
                // Y may go up to limitY-2 here, higher than in the treasure pass.
                int randomY = Random.Range((int)dataList[r]._pickableData._sizeInGrid.y+1, limitY-1);

                bool _isContained = false;

                for (int i = 0; i < randomDataList.Count; i++)
                {
                    // The same tests as in the treasure pass, except that the overlap pair is
                    // grouped on its own.
                    if ((Mathf.Abs(randomX - posList[i].x) < (dataList[r]._pickableData._sizeInGrid.x / 2 + randomDataList[i]._pickableData._sizeInGrid.x / 2 + 1)
                        && (Mathf.Abs(randomY - posList[i].y) < (dataList[r]._pickableData._sizeInGrid.y / 2 + randomDataList[i]._pickableData._sizeInGrid.y / 2 + 1)))
                        //中心位置包含
                        || (Mathf.Abs((randomX - limitX) / 2) <= (dataList[r]._pickableData._sizeInGrid.x + 1) || Mathf.Abs((randomY - limitY) / 2) <= (dataList[r]._pickableData._sizeInGrid.y + 1))
                        || (randomX < 5)
                        || (randomX > 35 && randomY < 5)
                        )
                    {
                        _isContained = true;
                        break;
                    }
                }

                if (!_isContained)
                {
                    Vector3 pos = new Vector3(randomX, randomY, 0);
                    posList.Add(pos);
                    randomDataList.Add(dataList[r]);
                    // Counts only this pass's items, since randomDataList already holds the
                    // treasures.
                    tempNum++;
                    safe = 51;
                }
            } while (safe<50);
        } while (tempNum < limitNum);
    }

    //返回最大分值
    int GetScoreOrder()
    {
        // This is the same list object as dataList, so sorting reorders dataList in place;
        // rateList is then rebuilt in the new order, as GetRandomIndex needs them aligned.
        List<Pickable> sortList = dataList;
        // Sorted ascending by _scoreMax, so the value read from the last entry is the largest.
        sortList.Sort((Pickable a, Pickable b) =>
        {
            return a._pickableData._scoreMax.CompareTo(b._pickableData._scoreMax);
        });
        rateList.Clear();
        for (int i = 0; i < sortList.Count; i++)
        {
            rateList.Add(sortList[i]._pickableData._rate + (i > 0 ? rateList[i - 1] : 0));
        }

        return sortList[sortList.Count - 1]._pickableData._scoreMax;
    }

    void CreatMapEditor()
    {
        // Rebuilds in refresh mode, so the editor button neither raises the hard level nor rolls
        // scores again.
        StartCoroutine(CreatMap(true));
    }

    /// <summary>
    /// 生成地图
    /// </summary>
    IEnumerator CreatMap(bool isRefresh = false)
    {        
        // The root is created on first use and kept for later builds.
        if (_mapRoot == null)
        {
            GameObject _mapRootObj = new GameObject("MapRoot");
            _mapRoot = _mapRootObj.AddComponent<RectTransform>();
        }
        // Removes the previous map's items before the new ones are spawned.
        Clear();

        if (!isRefresh)
        {
            MapManager.Instance.CurrLevelScore = 0;
            // Each full build raises the level by one; a refresh keeps it.
            mHardLevel++;
        }

        _mPickableLoaded = 0;
        // The total is set before the loop, so MapLoadingProgress climbs from 0 toward 1 as items
        // spawn; with 20 items it rises by 0.05 per frame.
        _mPickableTotal = randomDataList.Count;

        for (int i = 0; i < randomDataList.Count; i++)
        {
            GameObject pickableObj = Instantiate(randomDataList[i].gameObject, Vector3.zero, Quaternion.identity);
            itemList.Add(pickableObj);
            pickableObj.transform.SetParent(_mapRoot);
            _mPickableLoaded++;

            // Grid cells are scaled by MapGrid._pixelsToGrid into local units under the root.
            pickableObj.transform.localPosition = new Vector3(posList[i].x * MapGrid._pixelsToGrid, posList[i].y * MapGrid._pixelsToGrid, 0);

            // Instantiate appends "(Clone)" to the name; this puts back the prefab's name.
            pickableObj.name = randomDataList[i].gameObject.name;
            if (randomDataList[i]._pickableData != null && !isRefresh)
            {
                // The upper bounds are exclusive, so with the defaults 5 and 10 the score rolls
                // 5..9. Each item rolls into its copy's own data (the prefab's data is shared by
                // every copy of it); skipping this on refresh keeps the earlier rolls.
                PickableData data = pickableObj.GetComponent<Pickable>()._pickableData;
                data._scoreFinal = Random.Range(data._scoreMin, data._scoreMax);
                data._goldFinal = Random.Range(data._goldMin, data._goldMax);
                MapManager.Instance.CurrLevelScore += data._scoreFinal;
                finalDataList.Add(data);
            }
            // On a refresh, entry i takes the data rolled in the last full build, falling back to
            // the prefab's own data when no roll is stored at i. StartRandom clears finalDataList,
            // so a new layout drops the old rolls.
            pickableObj.GetComponent<Pickable>()._pickableData = i < finalDataList.Count ? finalDataList[i] : randomDataList[i]._pickableData;
            // Yields one frame per item, which spreads the spawning over frames.
            yield return 0;
        }
    }

    /// <summary>
    /// 清除部分子物体
    /// </summary>
    void DestroyAllChildren<T>(GameObject target) where T : Component
    {
        // Matching children are gathered first and destroyed afterwards, because destroying them
        // during the index walk would shift the indexes of later children.
        List<GameObject> temp = new List<GameObject>();

        // Only direct children are checked.
        for(int i = target.transform.childCount, j = 0; j < i; j++)
        {
            Transform childTransform = target.transform.GetChild(j);
            T child = childTransform.GetComponent<T>();
            if (child != null)
            {
                temp.Add(childTransform.gameObject);
            }
        }

        foreach(GameObject go in temp)
        {
            DestroyImmediate(go);
        }
    }

    void RandomPos()
    {
        posList.Clear();
        randomDataList.Clear();
        limitNum = 20;
        limitX = MapGrid._mapWidth;
        limitY = MapGrid._mapHeight;
        int scoreTotal = 0;
        int safe = 0;

        do
        {
            safe++;
            int randomX = Random.Range(0, limitX);
            int randomY = Random.Range(0, limitY);

            bool _isContained = false;
            scoreTotal = 0;
            for (int i = 0; i < randomDataList.Count; i++)
            {
                scoreTotal += randomDataList[i]._pickableData._scoreMax;

                if ((Mathf.Abs(randomX - posList[i].x) < (dataList[i]._pickableData._sizeInGrid.x / 2 + randomDataList[i]._pickableData._sizeInGrid.x / 2)
                    && (Mathf.Abs(randomY - posList[i].y) < (dataList[i]._pickableData._sizeInGrid.y / 2 + randomDataList[i]._pickableData._sizeInGrid.y / 2))) 
                    || (Mathf.Abs(randomX - posList[i].x) > (dataList[i]._pickableData._sizeInGrid.x + randomDataList[i]._pickableData._sizeInGrid.x)
                    && (Mathf.Abs(randomY - posList[i].y) < (dataList[i]._pickableData._sizeInGrid.y + randomDataList[i]._pickableData._sizeInGrid.y)))
                    || ((Mathf.Abs(randomX - limitX) <= dataList[i]._pickableData._sizeInGrid.x)
                    || (Mathf.Abs(randomY - limitY) <= dataList[i]._pickableData._sizeInGrid.y)))
                {
                    _isContained = true;
                    break;
                }
            }

            if (!_isContained)
            {
                Vector3 pos = new Vector3(randomX, randomY, 0);
                posList.Add(pos);
            }
            if (safe > 50000)
            {
                break;
            }
        } while (randomDataList.Count < limitNum);
    }

    /// <summary>
    /// 清空地图
    /// </summary>
    void Clear()
    {
        // The array includes the root itself, which is skipped, and only active descendants. The
        // null test is needed because destroying a parent also destroys its children at once, so
        // their later entries already compare equal to null.
        foreach (Transform child in _mapRoot.GetComponentsInChildren<Transform>())
        {
            if (child != _mapRoot && child != null)
            {
                DestroyImmediate(child.gameObject);
            }
        }
        itemList.Clear();
    }

    #region 协程接口
    public Coroutine LoadMapCoroutine()
    {
        // Returns the Coroutine so callers can yield on it until the map is built.
        return StartCoroutine(LoadMap());
    }

    public Coroutine RefreshMapCoroutine()
    {
        return StartCoroutine(RefreshMap());
    }
    #endregion

    #region 协程调用
    public void OnGameLoaded()
    {
        // Expects an object at the path Game/Canvas that carries a RectTransform.
        GameObject g = GameObject.Find("Game/Canvas");
        RectTransform canvasRect = g.GetComponent<RectTransform>();
        if (_mapRoot != null)
        {
            _mapRoot.SetParent(canvasRect);
            Vector3 _mapRootLocalPos = Vector3.zero;
            // Offsets the root by half the canvas size on each axis; a 1280 by 720 canvas puts it
            // at (-640, -360).
            _mapRootLocalPos.x = -canvasRect.sizeDelta.x / 2;
            _mapRootLocalPos.y = -canvasRect.sizeDelta.y / 2;
            _mapRoot.localPosition = _mapRootLocalPos;
            _mapRoot.localScale = Vector3.one;

            // Enumerating a Transform visits only its direct children, so only top-level items get
            // Init.
            foreach (Transform item in _mapRoot.GetComponent<RectTransform>())
            {
                if (item.GetComponent<ScenesItemEffect>() != null)
                {
                    item.GetComponent<ScenesItemEffect>().Init();
                }
            }
        }
    }

    public IEnumerator LoadMap()
    {
        // Picks chapter 1 to 4, since the upper bound is exclusive.
        mChapterId = Random.Range(1, 5);
        for (int i = 0; i < MapManager.Instance.mChapterDisplayDatas.Length; i++ )
        {
            if (chapterId == MapManager.Instance.mChapterDisplayDatas[i].mChapterId)
            {
                //地图底层
                MapManager.Instance.mSceneAbove.sprite = MapManager.Instance.mChapterDisplayDatas[i].mAbove;
                MapManager.Instance.mSceneBelow.sprite = MapManager.Instance.mChapterDisplayDatas[i].mBelow;
                //地图边缘
                if (MapManager.Instance.mChapterDisplayDatas[i].mBorder == null)
                {
                    MapManager.Instance.mSceneBorder.gameObject.SetActive(false);
                }
                else
                {
                    MapManager.Instance.mSceneBorder.gameObject.SetActive(true);
                    MapManager.Instance.mSceneBorder.sprite = MapManager.Instance.mChapterDisplayDatas[i].mBorder;
                }
            }
        }
        // Waits one frame before the placement passes run.
        yield return 0;

        // The order matters: StartRandom clears the lists and sets the grid limits that
        // StartRodomTrash then appends against.
        StartRandom();
        StartRodomTrash();
        yield return StartCoroutine(CreatMap());
    }

    public IEnumerator RefreshMap()
    {
        // Rebuilds the current layout with the earlier rolls, without resetting the score or
        // raising the level.
        yield return StartCoroutine(CreatMap(true));
    }
    #endregion

}
