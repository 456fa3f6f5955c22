/*
 * Wraps a static Java SDK class behind a lazily created singleton. InitSDK binds that class on
 * Android and then asks for game switches and the ad page; feature calls for CDKey redemption,
 * customer service, channel, rank and mail go straight to static Java methods. Asynchronous
 * requests pass a callback name that matches a public method on SDKLinkUI, which forwards switch
 * and CDKey payloads back here. Off Android the class stays null, so methods check the platform or
 * null, and switches come over HTTP instead.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;

public class AldeniaSDK
{
    private static AldeniaSDK mInstance;

    /// <summary>
    /// Set only by initAPI on Android, so it stays null in the editor and on other platforms.
    /// </summary>
    private AndroidJavaClass mJavaClass;

    private static string TAG = "AldeniaSDK";

    [HideInInspector]
    public string Uid;

    public static AldeniaSDK Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AldeniaSDK();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// initAPI must run first, because the other two calls use mJavaClass on Android.
    /// </summary>
    public void InitSDK()
    {
        initAPI();
        initGameSwitches();
        initAdT();
    }

    public int appId = 230;

    private void initAPI()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mJavaClass = new AndroidJavaClass("com.aldenia.gamecenter.sdk.offline.api.SdkAPI");
            // The Java init needs the current activity, read from UnityPlayer's static
            // currentActivity; the using blocks release these local Java references, while
            // mJavaClass is kept.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    mJavaClass.CallStatic("initAPIT", activity, appId, string.Empty);
                    DortanorLog.Log(string.Format("{0}___InitSDK Successed, appId = {1}", TAG, appId));
                }
            }
        }
    }

    public string GetUID()
    {
        if (mJavaClass != null)
        {
            Uid = mJavaClass.CallStatic<string>("getUid");
            return Uid;
        }
        return "******";
    }

    public delegate void OnGetServiceData(String data);

    public void Android_CallStatic(string methodName, params object[] args)
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            mJavaClass.CallStatic(methodName, args);
        }
    }

    //-----------------游戏开关相关功能----------------------
    private void initGameSwitches()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The second argument names the callback; the JSON answer arrives later in
            // onGotGameSwitches.
            this.mJavaClass.CallStatic("getPacksListT", "onGotGameSwitches");
        }
        else
        {
            // Runs on SDKLinkUI's coroutine host, which exists because SDKLinkUI.Awake sets
            // Instance before calling InitSDK.
            SDKLinkUI.Instance.StartCoroutine(GetPackageListDataByUrl());
        }
    }

    private IEnumerator GetPackageListDataByUrl()
    {
        WWW www = new WWW("http://switches.example:8100/bigbear/getPacksList/?app_id=230");
        yield return www;
        onGotGameSwitches(www.text);
    }

    public void onGotGameSwitches(String data)
    {
        if (data.Length == 0)
        {
            return;
        }
        DortanorLog.Log(string.Format("{0}___onGotPackageListData = {1}", TAG, data));
        try
        {
            JsonData json = JsonMapper.ToObject(data);
            // Adding an empty string turns the node into text, so a numeric 0 and a string "0"
            // both stop here.
            if (json["status"] + string.Empty == "0")
            {
                return;
            }
            if (json["param"].IsObject)
            {
                JsonData paramData = json["param"];
                // Only a present key with a value other than "0" turns the flag on; e.g.
                // {"status":1,"param":{"isCoinBuyPanel":1}} sets it, while 0 or a missing key
                // leaves it unchanged.
                if (paramData.Keys.Contains("isCoinBuyPanel"))
                {
                    if (paramData["isCoinBuyPanel"].ToString() != "0")
                    {
                        GameDefine.isCoinBuyPanel = true;
                    }
                }
            }
        }
        catch (Exception)
        {
            // Malformed JSON or a missing status or param key throws, and the payload is then
            // dropped without changing anything.
            return;
        }
    }

    //-----------------CDKey兑换相关功能---------------------
    public void OpenCDKey()
    {
        // Stops with an alert before reaching the SDK when PaymentSDK reports no connection.
        if (!PaymentSDK.getInstance().isHaveInternet)
        {
            UIManager.Instance.ShowAlertTips("网络没连接！",false);
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            this.mJavaClass.CallStatic("showCDKeyT", "onGotCDKeyData");
        }
        else
        {
            onGotCDKeyData("{\"data\":[\"1_2_100\",\"1_3_5\",\"1_4_5\"],\"status\":1}");
        }
    }

    public void onGotCDKeyData(String data)
    {
        if (data.Length == 0)
        {
            UIManager.Instance.ShowAlertTips("无效的操作！",false);
            return;
        }
        DortanorLog.Log(string.Format("{0}___onGotCDKeyData = {1}", TAG, data));
        JsonData json = JsonMapper.ToObject(data);
        if (json["status"] + string.Empty == "0" || !json["data"].IsArray)
        {
            UIManager.Instance.ShowAlertTips("请输入正确的兑换码！",false);
            return;
        }
        // Each element is a type_id_count string; e.g. "1_2_100" grants 100 of ItemType value 2.
        SDKLinkUI.addUserItemByJsonData(json["data"]);
    }

    //-----------------客服相关功能----------------
    public void OpenKefu()
    {
        if (mJavaClass != null)
        {
            this.mJavaClass.CallStatic("showKefu");
        }
    }

    public string getChannelID()
    {
        string channelId = string.Empty;
        if (mJavaClass != null)
        {
            // Stays empty without a bound class, so off Android IsCP is false and IsCanShowGift is
            // true.
            channelId = mJavaClass.CallStatic<string>("getChannelId");
        }
        DortanorLog.Log(string.Format("{0}___channelId = {1}", TAG, channelId));
        return channelId;
    }

    public bool IsCP()
    {
        string channelId = getChannelID();
        return channelId == "1000000" || channelId == "2000000" || channelId == "0002160";
    }

    public bool IsCanShowGift()
    {
        return !IsCP();
    }

    public AndroidJavaClass GetSDKJavaClass()
    {
        return mJavaClass;
    }

    private void initAdT()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        this.mJavaClass.CallStatic("getAdPage");
        DortanorLog.Log(string.Format("{0}___getAdPage", TAG));
    }

    //--------------排行榜相关接口--------------
    public void openRank()
    {
        if (!PaymentSDK.getInstance().isHaveInternet)
        {
            UIManager.Instance.ShowAlertTips("网络错误，请打开网络后再尝试!", false);
            return;
        }

        bool isWork = false;
        if (mJavaClass != null)
        {
            // Without a bound class isWork stays false, so the coming-soon alert shows.
            isWork = mJavaClass.CallStatic<bool>("getActivityPage");
        }
        if (!isWork)
        {
            UIManager.Instance.ShowAlertTips("即将上线，敬请期待！", false);
        }

        DortanorLog.Log(string.Format("{0}___getActivityPage, result = {1}", TAG, isWork));
    }

    //----------邮箱相关功能----------------
    public int GetUnReadMailCount()
    {
        // Off Android it returns 0 without touching mJavaClass, which is null there.
        int count = Application.platform == RuntimePlatform.Android ? this.mJavaClass.CallStatic<int>("getNeverReadMailNum") : 0;
        DortanorLog.Log(string.Format("{0}___getNeverReadMailNum, count = {1}", TAG, count));
        return count;
    }

    public void OpenMailPage()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        this.mJavaClass.CallStatic("getMailPage");
        DortanorLog.Log(string.Format("{0}___getMailPage", TAG));
    }

}
