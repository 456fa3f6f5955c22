/*
 * Holds the game's static tables (heroes, shop rows, player levels, gifts, item tips and pay
 * costs), read from XML text assets under Resources/Configs into dictionaries, plus JSON map and
 * pickable data from Resources/Maps. Awake publishes the instance; callers then run InitCoroutine
 * and wait on it. Until it finishes, the XML-backed lookups find nothing. Gift wrappers, pickable
 * rows and the four role property maxima are built lazily on first request and cached. The small
 * row classes below split their '|'-separated string columns into arrays in their getters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanbeRa;
using System;
using LitJson;

/// <summary>
/// 游戏配置信息:包括
/// 角色属性
/// </summary>
public class ConfigManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before any ConfigManager has awoken, and a later instance's
    /// Awake replaces it.
    /// </summary>
    private static ConfigManager mInstance = null;
    public static ConfigManager Instance { get { return mInstance; } }

    /// <summary>
    /// Becomes true only after all six XML tables have been read; Init checks it to skip reloading.
    /// </summary>
    public bool IsLoaded { get; private set; }

    private WWW _www;

    private Dictionary<int, HeroData> heroConfigDict = new Dictionary<int, HeroData>();

    private Dictionary<int, ShopData> shopConfigDict = new Dictionary<int, ShopData>();

    private Dictionary<int, PlayerLevelData> levelUpDict = new Dictionary<int, PlayerLevelData>();

    private Dictionary<int, PayCost> payConfigDict = new Dictionary<int, PayCost>();

    /// <summary>
    /// Raw gift rows from the Gifts table, keyed by their id column.
    /// </summary>
    private Dictionary<int, _GiftData> giftDict = new Dictionary<int, _GiftData>();

    /// <summary>
    /// Wrapped gift rows, filled from giftDict on the first GetGiftConfig call.
    /// </summary>
    private Dictionary<int, GiftData> giftConfigDict = new Dictionary<int, GiftData>();

    /// <summary>
    /// Item tips keyed by the string mLevelId column, not by an int.
    /// </summary>
    private Dictionary<string, ItemTipData> mItemTipDict = new Dictionary<string, ItemTipData>();

    /// <summary>
    /// Stays null until the first GetPickableConfig call; null is what marks the table as not yet
    /// read.
    /// </summary>
    private Dictionary<int, PickableConfigData> pickableConfigDict = null;

    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
       
    }

    /// <summary>
    /// Runs on every Init call, even when the tables are already loaded.
    /// </summary>
    void InitGlobal()
    {
        DataRecord.Init();
    }

    IEnumerator Init()
    {
        InitGlobal();

        if (!IsLoaded)
        {
            IsLoaded = false;

            // Only the hero and pay tables are cleared before reading; the other dictionaries are
            // filled into whatever they already hold.
            heroConfigDict.Clear();
            // Each read waits for the previous one, so the tables load in this order, taking at
            // least one frame each.
            yield return StartCoroutine(ReadXmlData<int, HeroData>("Heros", "heroId", heroConfigDict));
            yield return StartCoroutine(ReadXmlData<int, ShopData>("ShopDatas", "id", shopConfigDict));
            yield return StartCoroutine(ReadXmlData<int, PlayerLevelData>("PlayerLevelUp", "id", levelUpDict));
            yield return StartCoroutine(ReadXmlData<int, _GiftData>("Gifts", "id", giftDict));
            yield return StartCoroutine(ReadXmlData<string, ItemTipData>("ItemTips", "mLevelId", mItemTipDict));

            payConfigDict.Clear();
            yield return StartCoroutine(ReadXmlData<int, PayCost>("Paycosts", "id", payConfigDict));

            IsLoaded = true;
        }
        else
        {
            // Already loaded: wait one frame so that a caller yielding on the coroutine still
            // resumes normally.
            yield return 0;
        }
    }

    /// <summary>
    /// Returns the Coroutine so a caller can yield on it until every table is read.
    /// </summary>
    public Coroutine InitCoroutine()
    {
        return StartCoroutine(Init());
    }

    /// <summary>
    /// Returns null for an unknown id rather than throwing.
    /// </summary>
    public HeroData GetHeroConfig(int id)
    {
        return heroConfigDict.ContainsKey(id) ? heroConfigDict[id] : null;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller affect every later lookup.
    /// </summary>
    public Dictionary<int, HeroData> GetHeroConfig()
    {
        return heroConfigDict;
    }

    /// <summary>
    /// Builds a new list on each call, in the dictionary's enumeration order.
    /// </summary>
    public List<ShopData> GetShopList()
    {
        return new List<ShopData>(shopConfigDict.Values);
    }

    /// <summary>
    /// The GiftType value cast to int is the gift id. The wrapper table is built whenever it is
    /// empty, so if giftDict is also empty it is retried on each call.
    /// </summary>
    public GiftData GetGiftConfig(GiftType type)
    {
        int id = (int)type;
        if (giftConfigDict.Count <= 0)
        {
            foreach (var key in giftDict.Keys)
            {
                _GiftData mData = giftDict[key];
                var mConfig = new GiftData();
                mConfig.data = mData;

                if (!giftConfigDict.ContainsKey(mData.id))
                {
                    giftConfigDict.Add(mData.id, mConfig);
                }
            }
        }

        // An unknown id logs a message and returns null.
        if (!giftConfigDict.ContainsKey(id))
        {
            Debug.Log("the Gift key of" + id + " 's data is null,please check first!");
            return null;
        }

        return giftConfigDict[id];
    }

    /// <summary>
    /// Role ids run from 1 to RoleCount. Any role for which DataRecord.GetRoleLevel returns -1
    /// makes the result false.
    /// </summary>
    public bool isHaveAllRole()
    {
        for (int i = 0; i < RoleCount; i++)
        {
            if (DataRecord.GetRoleLevel(i + 1, -1) == -1)
            {
                return false;
            }
        }
        return true;
    }

    public ItemTipData GetItemTipData(string levelId)
    {
        if (mItemTipDict.ContainsKey(levelId))
        {
            return mItemTipDict[levelId];
        }
        return null;
    }

    /// <summary>
    /// Unlike the other lookups, this one uses the indexer, so an unknown index throws
    /// KeyNotFoundException.
    /// </summary>
    public PlayerLevelData GetPlayerData(int index)
    {
        return levelUpDict[index];
    }

    /// <summary>
    /// Reads the level map stored under key, Resources/Maps/&lt;key&gt;.json (format at Map_Data);
    /// false when there is none.
    /// </summary>
    public bool GetLevelMapJson(string key, out string json)
    {
        TextAsset ta = Resources.Load<TextAsset>("Maps/" + key);
        if (ta == null)
        {
            DortanorLog.Error("Resources/Maps/" + key + "不存在");
            json = null;
            return false;
        }
        json = ta.text;
        return true;
    }

    /// <summary>
    /// 地图物品表, read on first use from Resources/Maps/Pickables.json, a list of rows:
    /// [ { "staticId": 1, "prefab": "GoldSmall", "scoreRange": [50, 100] }, ... ]
    /// prefab names the item prefab Resources/items/&lt;prefab&gt;; scoreRange is the lowest and
    /// highest score an item of this row can give. An unknown id returns null.
    /// </summary>
    public PickableConfigData GetPickableConfig(int staticId)
    {
        // The first call reads and caches the whole table. If the Pickables asset is missing,
        // Resources.Load returns null and reading .text throws.
        if (pickableConfigDict == null)
        {
            pickableConfigDict = new Dictionary<int, PickableConfigData>();
            JsonData rows = JsonMapper.ToObject(Resources.Load<TextAsset>("Maps/Pickables").text);
            for (int i = 0; i < rows.Count; i++)
            {
                PickableConfigData data = new PickableConfigData();
                data._staticId = (int)rows[i]["staticId"];
                data._prefab = (string)rows[i]["prefab"];
                data._scoreRange = new float[] { Map_Data.ToFloat(rows[i]["scoreRange"][0]), Map_Data.ToFloat(rows[i]["scoreRange"][1]) };
                // Assigning through the indexer means a repeated staticId keeps the later row.
                pickableConfigDict[data._staticId] = data;
            }
        }
        return pickableConfigDict.ContainsKey(staticId) ? pickableConfigDict[staticId] : null;
    }

    /// <summary>
    /// The ChargeID value is the pay id. Returns null when the Paycosts table has no such row.
    /// </summary>
    public PayCost GetPayConfig(ChargeID id)
    {
        int payid = (int)id;
        return payConfigDict.ContainsKey(payid) ? payConfigDict[payid] : null;
    }

    /// <summary>
    /// Falls back to 4 when no hero rows are loaded, for example before Init finishes.
    /// </summary>
    public int RoleCount
    {
        get
        {
            int count = heroConfigDict.Count;
            return count > 0 ? count : 4;
        }
    }

    /// <summary>
    /// -1 means not yet computed. The first read of rolePropertyScoreMax caches the result.
    /// </summary>
    private float scoreMax = -1;

    /// <summary>
    /// Takes the last ScoreUp entry of each level row and returns the largest. Example: rows
    /// "1|1.2|1.5" and "1.5|1.8|2" give 1.5 and 2, so the result is 2. This expects levelUpDict
    /// keys 1 through Count, each row with a ScoreUp string.
    /// </summary>
    public float rolePropertyScoreMax
    {
        get
        {
            if (scoreMax != -1)
            {
                return scoreMax;
            }
            for (int i = 1; i <=  levelUpDict.Count; i++)
            {
                float temp = levelUpDict[i].ScoreUp[levelUpDict[i].ScoreUp.Length - 1];
                if (scoreMax < temp)
                    scoreMax = temp; 
            }
            return scoreMax;
        }
    }

    private float coinMax = -1;

    /// <summary>
    /// Same scheme as rolePropertyScoreMax, taking the last CoinUp entry of each level row.
    /// </summary>
    public float rolePropertyCoinMax
    {
        get
        {
            if (coinMax != -1)
            {
                return coinMax;
            }
            for (int i = 1; i <= levelUpDict.Count; i++)
            {
                float temp = levelUpDict[i].CoinUp[levelUpDict[i].CoinUp.Length - 1];
                if (coinMax < temp)
                    coinMax = temp;
            }
            return coinMax;
        }

    }

    private float itemMax = -1;

    /// <summary>
    /// Same scheme, over the last ItemUp entry of each level row.
    /// </summary>
    public float rolePropertyItemMax
    {
        get {
            if (itemMax != -1)
            {
                return itemMax;
            }
            for (int i = 1; i <= levelUpDict.Count; i++)
            {
                float temp = levelUpDict[i].ItemUp[levelUpDict[i].ItemUp.Length - 1];
                if (itemMax < temp)
                    itemMax = temp;
            }
            return itemMax;
        }
    }

    private float levelTimeMax = -1;

    /// <summary>
    /// Same scheme, over the last TimeUp entry of each level row.
    /// </summary>
    public float rolePropertyLevelTimeMax
    {
        get
        {
            if (levelTimeMax != -1)
            {
                return levelTimeMax;
            }
            for (int i = 1; i <=  levelUpDict.Count; i++)
            {
                float temp = levelUpDict[i].TimeUp[levelUpDict[i].TimeUp.Length - 1];
                if(levelTimeMax < temp)
                    levelTimeMax = temp;
            }
            return levelTimeMax;
        }
    }

    /// <summary>
    /// Loads Resources/Configs/&lt;filename&gt;, waits one frame, then hands the text, the key
    /// column name and the target dictionary to XmlReader.ReadXmlData. The new() constraint lets a
    /// row object be created for each record. A missing asset leaves ta null, and reading .text
    /// then throws.
    /// </summary>
    public IEnumerator ReadXmlData<TKEY, TRECORD>(string filename, string keyName, Dictionary<TKEY, TRECORD> dictRecord) where TRECORD : new()
    {
        TextAsset ta = Resources.Load<TextAsset>("Configs/" + filename);
        yield return 0;
        XmlReader.ReadXmlData(ta.text, keyName, dictRecord);
    }
}


/// <summary>
/// 地图物品表的一行（见ConfigManager.GetPickableConfig）
/// </summary>
public class PickableConfigData
{
    public int _staticId;

    public string _prefab;

    /// <summary>
    /// 分数范围：[0] 最低分, [1] 最高分
    /// </summary>
    public float[] _scoreRange;
}

public class ItemTipData
{
    /// <summary>
    /// Key under which ConfigManager stores and looks up this tip.
    /// </summary>
    public string mLevelId;

    public string mItemName;

    public string mDescription;
}

/// <summary>
/// Serializable so that the icon and count widgets can be assigned in the Inspector.
/// </summary>
[System.Serializable]
public class giftItem
{
    public UnityEngine.UI.Image icon;

    public UnityEngine.UI.Text count;
}

public class giftItemData
{
    public ItemType itemId;

    public string icon;

    public int count;
}

public class _GiftData
{
    public int id;

    public float price;

    public int payId;

    public string giftName;

    public string desc;

    /// <summary>
    /// Gift contents as '|'-separated entries of the form type-count-icon, parsed by
    /// GiftData.itemDatas.
    /// </summary>
    public string Items;
}

/// <summary>
/// Wraps one _GiftData row and parses its Items string into item entries on first access.
/// </summary>
public class GiftData
{
    public _GiftData data;

    private List<giftItemData> _itemDatas;

    /// <summary>
    /// Built once and cached. A null row or a null Items string gives an empty list. Each entry
    /// needs at least three '-'-separated parts with integer type and count, or parsing throws.
    /// </summary>
    public List<giftItemData> itemDatas
    {
        get
        {
            if (_itemDatas == null)
            {
                _itemDatas = new List<giftItemData>();
                if (data != null && data.Items != null)
                {
                    string[] itemList = data.Items.Split(new char[] { '|' });
                    for (int i = 0; i < itemList.Length; i++)
                    {
                        string[] temp = itemList[i].Split(new char[] { '-' });
                        giftItemData item = new giftItemData();
                        // Example: "1-3000-coin" gives itemId (ItemType)1, count 3000 and icon
                        // "coin".
                        item.itemId = (ItemType)int.Parse(temp[0]);
                        item.count = int.Parse(temp[1]);
                        item.icon = temp[2];
                        if (!_itemDatas.Contains(item))
                        {
                            _itemDatas.Add(item);
                        }
                    }
                }
            }
            return _itemDatas;
        }
    }
}


/// <summary>
/// 角色配置数据
/// </summary>
public class HeroData
{
    public int heroId;

    public string prefab;

    public string uiPrefab;

    public string desc;

    public int payType;

    public int payID;

    public string carPrefab;

    public string hookPrefab;
}

/// <summary>
/// One upgrade cost: an amount and the currency it is paid in.
/// </summary>
public class priceAndType
{
    public float price;

    public ItemCostType type;
}

public class ShopData
{
    public int id;

    public int mItemStyle;

    public string itemListString;

    public string numlistString;

    public string iconlistString;

    public int mCostType;

    public float costPrice;

    public float costPriceOrigin;

    public string describe;

    public int mIsOnce;

    public int mPayID;

    public string headImange;

    /// <summary>
    /// Casts the raw int to the enum without checking it, so an unlisted value passes through
    /// unchanged.
    /// </summary>
    public ShopGridStyle ItemStyleType
    {
        get
        {
            return (ShopGridStyle)mItemStyle;
        }
    }

    public ItemCostType CostType
    {
        get
        {
            return (ItemCostType)mCostType;
        }
    }

    /// <summary>
    /// Parsed again on each access into a new array, for example "1|2|3" becomes [1, 2, 3]. A null
    /// column gives null, and an empty segment, such as one left by a trailing '|', throws
    /// FormatException.
    /// </summary>
    public int[] itemList
    {
        get
        {
            if (itemListString != null)
            {
                string[] temp = itemListString.Split(new char[] { '|' });
                int[] values = new int[temp.Length];
                for (int i = 0; i < temp.Length; i++)
                {
                    values[i] = int.Parse(temp[i]);
                }
                return values;
            }
            return null;
        }
    }

    /// <summary>
    /// Same parsing as itemList, over the count column.
    /// </summary>
    public int[] numList
    {
        get
        {
            if (numlistString != null)
            {
                string[] temp = numlistString.Split(new char[] { '|' });
                int[] values = new int[temp.Length];
                for (int i = 0; i < temp.Length; i++)
                {
                    values[i] = int.Parse(temp[i]);
                }
                return values;
            }
            return null;
        }
    }

    /// <summary>
    /// Splits on '|' with no further parsing; a null column gives null.
    /// </summary>
    public string[] iconList
    {
        get
        {
            if (iconlistString != null)
            {
                return iconlistString.Split(new char[] { '|' });
            }
            return null;
        }
    }

    /// <summary>
    /// Only the value 1 means true; any other value is false.
    /// </summary>
    public bool isOnce
    {
        get
        {
            return mIsOnce == 1;
        }
    }
}


/// <summary>
/// One player level row. Its '|'-separated columns are parsed on demand, and its cost list and
/// property levels are cached after their first parse.
/// </summary>
public class PlayerLevelData
{
    public int id;

    public int minlevel;

    public int maxlevel;

    public string updatePrice;

    public string name;

    public string gradeIcon;

    public string propertyLv;

    public string mScoreUpString;

    public string mTimeUpString;

    public string mItemUpString;

    public string mCoinUpString;

    public int mHaveLaser;

    public int mPayID;

    private priceAndType[] lvprice;//升级价格与消耗类型
    private int[] property;

    /// <summary>
    /// Entries are type_price, with the type first. Example: "1_500|2_20" gives type
    /// (ItemCostType)1 costing 500 and type 2 costing 20. The array is cached after the first
    /// build, so a later change to updatePrice is not seen.
    /// </summary>
    public priceAndType[] UpdateLvPrice
    {
        get
        {
            if (updatePrice != null)
            {
                if (lvprice == null)
                {
                    string[] updatePList = updatePrice.Split(new char[] { '|' });
                    lvprice = new priceAndType[updatePList.Length];
                    for (int i = 0; i < updatePList.Length; i++)
                    {
                        string[] temp = updatePList[i].Split(new char[] { '_' });
                        lvprice[i] = new priceAndType();
                        lvprice[i].price = float.Parse(temp[1]);
                        lvprice[i].type = (ItemCostType)int.Parse(temp[0]);
                    }
                }
                return lvprice;
            }

            return null;
        }
    }

    /// <summary>
    /// Parsed again on each access. ConfigManager reads the last element of this array as the
    /// level's top value.
    /// </summary>
    public float[] ScoreUp
    {
        get
        {
            if (mScoreUpString != null)
            {
                string[] temp = mScoreUpString.Split(new char[] { '|' });
                float[] values = new float[temp.Length];
                for (int i = 0; i < temp.Length; i++)
                {
                    values[i] = float.Parse(temp[i]);
                }
                return values;
            }
            return null;
        }
    }

    public float[] TimeUp
    {
        get
        {
            if (mTimeUpString != null)
            {
                string[] temp = mTimeUpString.Split(new char[] { '|' });
                float[] values = new float[temp.Length];
                for (int i = 0; i < temp.Length; i++)
                {
                    values[i] = float.Parse(temp[i]);
                }
                return values;
            }
            return null;
        }
    }

    public float[] ItemUp
    {
        get
        {
            if (mItemUpString != null)
            {
                string[] temp = mItemUpString.Split(new char[] { '|' });
                float[] values = new float[temp.Length];
                for (int i = 0; i < temp.Length; i++)
                {
                    values[i] = float.Parse(temp[i]);
                }
                return values;
            }
            return null;
        }
    }

    public float[] CoinUp
    {
        get
        {
            if (mCoinUpString != null)
            {
                string[] temp = mCoinUpString.Split(new char[] { '|' });
                float[] values = new float[temp.Length];
                for (int i = 0; i < temp.Length; i++)
                {
                    values[i] = float.Parse(temp[i]);
                }
                return values;
            }
            return null;
        }
    }

    public bool HaveLaser
    {
        get
        {
            return mHaveLaser == 1;
        }
    }

    /// <summary>
    /// Each getter indexes the parsed propertyLv by a PropertyGroup value, so propertyLv needs an
    /// entry at every index used.
    /// </summary>
    public int getScorePropertyLv()
    {
        initProperty();
        return property[(int)PropertyGroup.score];
    }

    public int getCoinPropertyLv()
    {
        initProperty();
        return property[(int)PropertyGroup.coin];
    }

    public int getLevelTimePropertyLv()
    {
        initProperty();
        return property[(int)PropertyGroup.levelTime];
    }

    public int getItemUpPropertyLv()
    {
        initProperty();
        return property[(int)PropertyGroup.item];
    }

    /// <summary>
    /// Parses propertyLv once and caches it; a null propertyLv throws on first use.
    /// </summary>
    private void initProperty()
    {
        if (property == null)
        {
            string[] temp = propertyLv.Split(new char[] { '|' });
            property = new int[temp.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                property[i] = int.Parse(temp[i]);
            }
        }
    }
}

public class PayCost
{
    public int id;

    public int rmbcost;//单位分

    public int payType;

    public string desc;

    /// <summary>
    /// Integer division drops the fen, for example 650 gives 6.
    /// </summary>
    public int GetYuan()
    {
        return rmbcost / 100;
    }

    /// <summary>
    /// Keeps the fraction, for example 650 gives 6.5.
    /// </summary>
    public float GetYuanFloat()
    {
        return rmbcost / 100f;
    }
}

public static class GameDefine
{
    /// <summary>
    /// Evaluated once during static initialization: false on Android and true on every other
    /// platform.
    /// </summary>
    public static bool isCoinBuyPanel = Application.platform == RuntimePlatform.Android ? false : true;
}
