/*
 * Runs one purchase at a time. StartPayment records the charge, callback and data, then either
 * reports success at once in the Windows editor, before it returns, or asks PaymentSDK to start
 * the charge. onPaymentResult later calls the callback and accepts the next request.
 */
using UnityEngine;

public class PaymentResultCode
{
    public const int PAYMENT_SUCCESS = 1;
    public const int PAYMENT_FAILED = 2;
    public const int PAYMENT_NORESULT = -1;
}

public class PaymentManager
{
    private static PaymentManager mInstance;

    public delegate void PaymentCallback(ChargeID id, bool isSuccess, object data);

    bool isWaitingForResult = false;

    float timeScale;

    ChargeID mCurChargeId = ChargeID.None;

    PaymentCallback mCallBack;

    object mData;

    #region 构造
    public static PaymentManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new PaymentManager();
            }
            return mInstance;
        }
    }
    #endregion

    public void StartPayment(ChargeID chargeId, PaymentCallback call = null, object data = null)
    {
        // A request made while a result is pending is dropped without calling its callback; only
        // onPaymentResult clears this flag.
        if (isWaitingForResult)
        {
            return;
        }
        isWaitingForResult = true;

        mCurChargeId = chargeId;
        mCallBack = call;
        mData = data;

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            onPaymentResult(1);
        }
        else
        {
            DortanorLog.Log("Pay___StartPayment, id = " + chargeId);
            PaymentSDK.getInstance().startPayment(chargeId);
        }
    }

    #region 接口
    /// <summary>
    /// 支付回调
    /// </summary>
    public void onPaymentResult(int result)
    {
        DortanorLog.Log("Pay___onPaymentResult, result = " + result);
        if (mCallBack != null)
        {

            if (result == PaymentResultCode.PAYMENT_SUCCESS)
            {
                AudioController.Instance.Play(AudioController.AudioType.yx_gmcg, true, false);
            }
            // Only code 1 counts as success; codes 2 and -1 both reach the callback as false.
            mCallBack(mCurChargeId, PaymentResultCode.PAYMENT_SUCCESS == result, mData);
        }
        // Cleared even when there is no callback, so a payment started without one still frees the
        // manager.
        isWaitingForResult = false;
    }
    #endregion
}
