/*
 * Gift panel with a static instance that closes by hiding itself.
 */
using UnityEngine;

public class GiftPanel : GiftPanelBase {

	public static GiftPanel instance;

	public static string _name = "GiftPanel";
	void Awake()
	{

		instance = this;
	}


	public void OnClose()
	{
		this.gameObject.SetActive(false);
	}
}
