/*
 * Coin purchase panel. Buying plays the button sound and starts a Coin_Middle charge. Closing
 * plays the same sound and hides the panel.
 */
using UnityEngine;

public class CoinBuyPanel : MonoBehaviour 
{
	public static CoinBuyPanel Instance;

	void Start () {
	
	}
	
	void Update () 
	{
	
	}

	public void OnBuy(){
		AudioController.Instance.Play (AudioController.AudioType.yx_anniu, true, false);
		PaymentManager.Instance.StartPayment (ChargeID.Coin_Middle, OnBuyCallBack, null);
	}

	/// <summary>
	/// Only a successful charge adds 3000 gold and hides the panel; a failed one leaves the panel
	/// open.
	/// </summary>
	public void OnBuyCallBack (ChargeID id, bool isSuccess, System.Object data) {
		if (isSuccess) {
			DataRecord.AddItem (ItemType.金币, 3000, ItemType.None);
			UIManager.Instance.HidePanel ("CoinBuyPanel", false);
		}
	}
	public void OnClose(){
		AudioController.Instance.Play (AudioController.AudioType.yx_anniu, true, false);
		UIManager.Instance.HidePanel ("CoinBuyPanel", false);
	}

}
