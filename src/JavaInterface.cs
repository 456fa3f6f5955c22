/*
 * Bridges the game to an Android payment library. JavaInterface is a component kept across scenes:
 * it creates the native side once on Awake, and it turns the string result it receives into an
 * integer for PaymentManager. PaymentSDK is a single, lazily created instance that holds one
 * handle to a Java class and forwards each call to a static Java method, usually passing the
 * current Unity activity. On Android, PaymentSDKOnCreat or InitPaymentSDK must run before any
 * other call because they set that handle. On other platforms the Java calls are skipped and fixed
 * defaults are returned.
 */
using System;

using UnityEngine;

public class JavaInterface : MonoBehaviour
{
    public delegate void OnPaymentResult();

    // Use this for initialization
    void Awake()
    {
        // Keeps this component and its handleResult in place across scene changes.
        DontDestroyOnLoad(gameObject);

        // Runs the native onCreate at most once; an Awake on any later copy is stopped by
        // PaymentSDK's isCreated flag.
        PaymentSDK.getInstance().PaymentSDKOnCreat();
    }

    /// <summary>
    /// Expects the result as decimal integer text such as "1". int.Parse throws on any other text,
    /// and then nothing reaches PaymentManager. PaymentManager compares the parsed code against
    /// PaymentResultCode, where 1 means success.
    /// </summary>
    public void handleResult(
        string result)
    {
        DortanorLog.Log(string.Format("JavaInterface___result = {0}", result));

        int res = int.Parse(result);

        PaymentManager.Instance.onPaymentResult(res);
    }
}

public class PaymentSDK
{
    /// <summary>
    /// Created on the first getInstance call and reused after that.
    /// </summary>
    private static PaymentSDK mInstance = null;

    /// <summary>
    /// Handle to the Java payment class, set only by PaymentSDKOnCreat or InitPaymentSDK on Android
    /// and null until then. Every other Android call uses it, so one of those two must run first.
    /// </summary>
    private UnityEngine.AndroidJavaClass mJavaPayClass;

    /// <summary>
    /// These are separate once-only guards: each setup method runs its Java call at most once,
    /// independently of the other.
    /// </summary>
    private bool isCreated = false;
    private bool isInit = false;    

    public static PaymentSDK getInstance()
    {
        if (mInstance == null)
        {
            mInstance = new PaymentSDK();
        }
        return mInstance;
    }

    public void PaymentSDKOnCreat()
    {
        if (isCreated)
        {
            DortanorLog.Log("PaymentSDK___init already");
            return;
        }
        isCreated = true;

        if (Application.platform == RuntimePlatform.Android)
        {
            // Both setup methods create their own class handle, so whichever runs later replaces
            // the field.
            mJavaPayClass = new UnityEngine.AndroidJavaClass("com.aldenia.PaymentSdkV2.PaymentJoy");
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The using blocks dispose the UnityPlayer class and activity handles right after
                // the call, releasing those Java references.
                mJavaPayClass.CallStatic("onCreate", activity);
            }
        }
    }

    public void InitPaymentSDK()
    {
        if (isInit)
        {
            DortanorLog.Log("PaymentSDK___init already");
            return;
        }
        isInit = true;

        if (Application.platform == RuntimePlatform.Android)
        {
            mJavaPayClass = new UnityEngine.AndroidJavaClass("com.aldenia.PaymentSdkV2.PaymentJoy");
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaPayClass.CallStatic("initSdk", activity);
            }
        }
    }

    /// <summary>
    /// Off Android this reports true, so the editor behaves as if it were online.
    /// </summary>
    public bool isHaveInternet
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    return mJavaPayClass.CallStatic<bool>("IsHaveInternet", jo);
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Each of these two queries calls a static Java method with no arguments; off Android both
    /// report false.
    /// </summary>
    public bool IsDianXin()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<bool>("isCT");
        }
        return false;
    }
    public bool IsYiDong()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<bool>("isCMuser");
        }
        return false;
    }

    /// <summary>
    /// Passes the current activity to the Java pause method; does nothing off Android.
    /// </summary>
    public void onPause()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaPayClass.CallStatic("pause", activity);
            }
        }
    }

    ///_chargeIndex: 支付类型
    public void startPayment(ChargeID _chargeIndex)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Java receives the ChargeID enum's integer value, so the enum values have to match
            // the charge indexes used on the Java side.
            mJavaPayClass.CallStatic("doCharge", (int)_chargeIndex);
        }
    }

    ///chargeIndex: 支付类型
    public int getResult(ChargeID chargeIndex)
    {
        // Off Android this reports PAYMENT_SUCCESS, so purchases come out as successful outside
        // the device.
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<int>("getResult", (int)chargeIndex);
        }
        else
        {
            return PaymentResultCode.PAYMENT_SUCCESS;
        }
    }

    public void exitGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaPayClass.CallStatic("exitGame", activity);
            }
        }
    }

    #region 更多游戏
    public bool haveMoreGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<bool>("haveMoreGame");
        }
        return false;
    }
    public void startMoreGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaPayClass.CallStatic("startMoreGame", activity);
            }
        }
    }
    #endregion

    /// <summary>
    /// Off Android this and getAboutStr return an empty string.
    /// </summary>
    public string getHelpStr()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<string>("gethelpstr");
        }
        return String.Empty;
    }

    public string getAboutStr()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<string>("getaboutstr");
        }
        return String.Empty;
    }

    /// <summary>
    /// Off Android music counts as switched on.
    /// </summary>
    public bool isMusic()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return mJavaPayClass.CallStatic<bool>("isMusicon");
        }
        return true;
    }

    /// <summary>
    /// Unlike most calls here, this method and openInternet call an instance method on the activity
    /// object itself rather than the payment class; off Android both return 1.
    /// </summary>
    public int getVersionCode()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return activity.Call<int>("getApkVersionCode");
            }
        }
        return 1;
    }

    public int openInternet()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                return activity.Call<int>("toggleMobileData");
            }
        }
        return 1;
    }

    public void interstitialAd()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (UnityEngine.AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (UnityEngine.AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                mJavaPayClass.CallStatic("interstitialAd");
            }
        }
    }

    /// <summary>
    /// Passes the given name to the Java side; does nothing off Android.
    /// </summary>
    public void setHandleName(string name)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            mJavaPayClass.CallStatic("setHandleName", name);
        }
    }
}
