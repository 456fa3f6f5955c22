/*
 * Shows one gift pack and sells it. SetUp reads the pack config for a GiftType and fills in the
 * texts and slots, and OnClickBuy pays with the pack's payId. On success OnPayCallBack adds every
 * item to DataRecord, sets firstPay for the FirstPay pack, shows an alert and hides the panel.
 * SetUp must run first, because both later steps read the data it stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GiftPanelBase : MonoBehaviour {

	public Text titleTxt;
	public Text giftDesc;

	public Image giftIcon;

    public List<giftItem> GiftItems;


	private GiftType gifttype;
	private GiftData datas;


	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// 设置礼包数据.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetUp(GiftType type = GiftType.FirstPay)
	{
		gifttype = type;

		datas = ConfigManager.Instance.GetGiftConfig( type);

        // With no config, the panel keeps its old text and the stored data stays null.
        if (datas == null)
        {
            return;
        }


        if (giftDesc)
        {
            giftDesc.text = datas.data.desc;
        }


        if ( titleTxt != null)
        {
            titleTxt.text = datas.data.giftName;
        }

        try
        {
            
            if (this.GiftItems != null)
            {
                // Slot i shows itemDatas[i], so there must be at least as many items as slots;
                // each count reads as x then the number, e.g. x3.
                for (int i = 0; i <  this.GiftItems.Count; ++i)
                {
                    var item = this.GiftItems[ i];

                 var uiAtlas = AtlasMap.LoadAtlasMap("Atlas", "UI");
                    Sprite sprite = uiAtlas.GetSprite(datas.itemDatas[i].icon);
                    item.icon.sprite = sprite;

                    item.count.text = "x" + datas.itemDatas[i].count;

                }
            }

        }
        catch (InvalidCastException ex)
        {
            throw ex;
        }


	}


	public void OnClose() {
		this.gameObject.SetActive(false);
	}
	
	public void OnClickBuy()
	{
        PaymentManager.Instance.StartPayment((ChargeID)datas.data.payId, OnPayCallBack);

    }


	public void OnPayCallBack(ChargeID id, bool isSuccess, object data)
	{
		if(!isSuccess) return ;

		if (gifttype == GiftType.FirstPay) {
			DataRecord.SetInt( "firstPay", 1);	
		}


		for (int i = 0; i < datas.itemDatas.Count; ++i) {

			var item = datas.itemDatas[i];
			DataRecord.AddItem (item.itemId, item.count);

		}

		UIManager.Instance.ShowAlertTips(string.Format("购买{0}成功！",datas.data.giftName),false);

		this.gameObject.SetActive(false);
	}



}
