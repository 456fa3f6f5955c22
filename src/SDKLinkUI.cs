/*
 * Receives Android SDK callbacks, which arrive as string arguments to named methods on this
 * persistent GameObject, and turns reward, deduction and gift-purchase payloads into item changes.
 * Awake publishes Instance, starts the SDK and reloads already claimed gift offers from
 * PlayerPrefs. Item lists are type_id_count strings; each entry passes through addSingleItem,
 * which updates DataRecord and returns alert text, and the combined text is shown in one alert.
 * Gift offers go through PaymentManager and are marked as claimed only after a successful payment.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;

/*
 * 比较早的SDK，Api规定好的通知方式是 “gameObject: function('string value')”，就只能用monoBehavior的方式来进行回调
 */
public class SDKLinkUI : MonoBehaviour
{
    private static string TAG = "SDKLinkUI";
    public static SDKLinkUI Instance;

    void Awake()
    {
        // Set before InitSDK, because off Android AldeniaSDK starts its HTTP coroutine on this
        // instance.
        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        AldeniaSDK.Instance.InitSDK();
        this.initLogFlag();
        // Keys are read from discount0 upward and reading stops at the first empty one, so a gap
        // hides later entries; at most 1024 are loaded.
        for (int i = 0; i < 1024; i++)
        {
            string curDiscount = PlayerPrefs.GetString("discount" + i, string.Empty);
            if (string.Empty == curDiscount)
            {
                break;
            }
            saveDiscountList.Add(curDiscount);
        }
    }

    private string initStr_editor = "{'status':1,'data':[1,1,1,1,1,1]}";

    #region 日志执行相关接口
    public void initLogFlag()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AldeniaSDK.Instance.Android_CallStatic("getLogInitT", "onGotInitLog");
        }
        else
        {
            // Off Android the handler is given a built-in payload; its body ignores the argument
            // either way.
            onGotInitLog(initStr_editor);
        }
    }

    public void onGotInitLog(String data)
    {
    }
    #endregion

    #region 游戏开关
    public void onGotGameSwitches(string data)
    {
        AldeniaSDK.Instance.onGotGameSwitches(data);
    }
    #endregion

    #region cdkey兑换
    public void onGotCDKeyData(string data)
    {
        AldeniaSDK.Instance.onGotCDKeyData(data);
    }
    #endregion

    #region 活动奖励物品
    //---获得物品的回调
    public void giveUserReward(string data)
    {
        DortanorLog.Log(string.Format("{0}___giveUserReward = {1}", TAG, data));
        if (string.Empty == data)
        {
            return;
        }
        JsonData json = JsonMapper.ToObject(data);
        // data may be an array of item strings or one comma-separated string; e.g.
        // {"data":"1_1_5,1_2_10"} takes the string overload and grants two items.
        if (!json["data"].IsArray)
        {
            addUserItemByJsonData(json["data"].ToString());
        }
        else
        {
            addUserItemByJsonData(json["data"]);
        }
    }

    public void addUserItem(string data)
    {
        DortanorLog.Log(string.Format("{0}___giveUserReward = {1}", TAG, data));
        if (string.Empty == data)
        {
            return;
        }
        JsonData json = JsonMapper.ToObject(data);
        if (!json["data"].IsArray)
        {
            addUserItemByJsonData(json["data"].ToString());
        }
        else
        {
            addUserItemByJsonData(json["data"]);
        }
    }

    public void reduceUserItems(string data)
    {
        DortanorLog.Log(string.Format("{0}___reduceUserItems = {1}", TAG, data));
        // Expects id_count and always uses type 1; e.g. "3_2" passes -2 for ItemType value 3.
        string[] arr = data.Split(new char[] { '_' });
        int id = int.Parse(arr[0]);
        int count = int.Parse(arr[1]);
        string info = addSingleItem(1, id, -count);
        UIManager.Instance.ShowAlertTips(info, false);
    }

    public void activityIconPath(string iconPath)
    {
        DortanorLog.Log(string.Format("{0}___activityIconPath = {1}", TAG, iconPath));
    }


    public static void addUserItemByJsonData(string data)
    {
        if (data == null) { return; }
        // int.Parse throws on an entry that is not three integers joined by underscores, and
        // entries before it have already been applied.
        string[] arr = data.Split(new char[] { ',' });
        int count = arr.Length;
        DortanorLog.Log(string.Format("{0}___addUserItem_count = {1}", TAG, count));
        string info = string.Empty;
        for (int i = 0; i < count; i++)
        {
            string item = arr[i];
            DortanorLog.Log(string.Format("{0}___addUserItem_item = {1}", TAG, item));
            string[] items = item.Split(new char[] { '_' });
            int type = int.Parse(items[0]);
            int id = int.Parse(items[1]);
            int cntNum = int.Parse(items[2]);
            info += addSingleItem(type, id, cntNum);
        }
        UIManager.Instance.ShowAlertTips(info, false);
    }

    public static void addUserItemByJsonData(JsonData data)
    {
        if (null == data)
        {
            return;
        }
        int count = data.Count;
        DortanorLog.Log(string.Format("{0}___addUserItem_count = {1}", TAG, count));
        string info = string.Empty;
        for (int i = 0; i < count; i++)
        {
            // Adding an empty string turns each element into its text, e.g. a string element
            // "1_3_5".
            string item = data[i] + string.Empty;
            DortanorLog.Log(string.Format("{0}___addUserItem_item = {1}", TAG, item));
            string[] items = item.Split(new char[] { '_' });
            int type = int.Parse(items[0]);
            int id = int.Parse(items[1]);
            int cntNum = int.Parse(items[2]);
            info += addSingleItem(type, id, cntNum);
        }
        UIManager.Instance.ShowAlertTips(info, false);
    }

    public static string addSingleItem(int type, int id, int count)
    {
        string info = string.Empty;
        switch (type)
        {
            // Only type 1 is handled; any other type changes nothing and adds no text.
            case 1: //NORMI = 1 普通道具
                ItemType itemType = (ItemType)id;
                DataRecord.AddItem(itemType,count,ItemType.None);
                if (count>0)
                {
                    info="恭喜你获得"+ itemType.ToString() + "x" + count.ToString() + "\n";
                }
                else
                {
                    // Deductions show the absolute value, e.g. count -3 is reported as x3.
                    info = "消耗："+itemType.ToString() + "x" + Mathf.Abs(count).ToString() + "\n";
                }
                break;
            default:
                break;
        }
        return info;
    }
    #endregion

    #region 礼包相关
    /// <summary>
    /// Raw JSON of claimed gift offers; its Count is also the next free PlayerPrefs index.
    /// </summary>
    ArrayList saveDiscountList = new ArrayList();
    /// <summary>
    /// Holds the offer being paid for until the payment callback; a second discount call before
    /// that replaces it.
    /// </summary>
    string cur_discount = string.Empty;

    //礼包：购买成功回调
    public void discount(string str)
    {
        bool isThisGift = false;
        // Duplicates are found by exact string equality, so the same offer with other key order or
        // spacing counts as new.
        for (int i = 0; i < saveDiscountList.Count; i++)
        {
            string discountStr = saveDiscountList[i].ToString();
            if (str == discountStr)
            {
                isThisGift = true;
                break;
            }
        }
        if (isThisGift)
        {
            UIManager.Instance.ShowAlertTips("请勿重复领取！",false);
            return;
        }
        cur_discount = str;
        JsonData json = JsonMapper.ToObject(str);
        ChargeID chargeId = (ChargeID)int.Parse(json["chargeId"].ToString());
        // The data node rides along as the payment param and comes back in addUserItemByDiscount.
        PaymentManager.Instance.StartPayment(chargeId, SDKLinkUI.Instance.addUserItemByDiscount, json["data"]);
    }

    public void addUserItemByDiscount(ChargeID chargeId, bool isSuccess, object param)
    {
        if (!isSuccess)
        {
            return;
        }
        
        JsonData json = (JsonData)param; 
        // Writing at index Count before the append keeps list and keys in step; e.g. with two
        // saved offers it writes discount2.
        PlayerPrefs.SetString("discount" + saveDiscountList.Count, cur_discount);
        saveDiscountList.Add(cur_discount);
        if (!json.IsArray)
        {
            addUserItemByJsonData(json.ToString());
        }
        else
        {
            addUserItemByJsonData(json);
        }
    }
    #endregion

    #region 排行榜相关接口
    public void JumpIntoGameType(string strPage)
    {
        DortanorLog.Log(string.Format("{0}___JumpIntoGameType = {1}", TAG, strPage));
    }
    #endregion

    #region 邮箱相关接口
    public void GetNeverReadMailNum()
    {
        DortanorLog.Log(string.Format("{0}___GetNeverReadMailNum", TAG));
    }
    #endregion

    public void LoginQHSuccess()
    {
    }
}
