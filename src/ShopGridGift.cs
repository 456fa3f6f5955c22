/*
 * One gift bundle row in the shop. SetGridData fills prices, item icons and the description from a
 * ShopData entry and keeps the item types and counts. Buy charges coins or starts a cash payment,
 * and buyCallBack grants every item. Bundles marked isOnce are removed from ShopPanel after their
 * first purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShopGridGift : MonoBehaviour
{
    public Text price;
    public GameObject iconPrefab;
    public GameObject coinObj;
    public Text priceOld;
    /// <summary>
    /// itemList, numList and iconList are parallel: index i of each describes the same granted
    /// item.
    /// </summary>
    public List<ItemType> itemList;
    public List<int> numList;
    public List<Sprite> iconList;
    public ShopData config;
    public Transform iconParent;
    public Text desTxt;
    public Image HeadImage;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetGridData(ShopData data)
    {
        config = data;
        // Coin prices show as "x" plus the amount next to a coin icon; other prices show the
        // amount with 元. The original price always uses 元.
        if (config.CostType == ItemCostType.coin)
        {
            price.text = "x" + config.costPrice;
            coinObj.SetActive(true);
        }
        else
        {
            price.text = config.costPrice + "元";
            coinObj.SetActive(false);
        }
        priceOld.text = config.costPriceOrigin + "元";
        // data.numList and data.iconList need at least as many entries as data.itemList. Entries
        // are appended to the existing lists rather than replacing them.
        for (int i = 0; i < data.itemList.Length; i++)
        {
            itemList.Add((ItemType)data.itemList[i]);
            numList.Add(data.numList[i]);
            iconList.Add(ShopPanel.instance.GetItemIcon(data.iconList[i]));
            GameObject go = Instantiate(iconPrefab);
            go.GetComponentInChildren<Image>().sprite = iconList[i];
            go.GetComponentInChildren<Image>().SetNativeSize();
            go.GetComponentInChildren<Text>().text = "x" + numList[i];
            go.transform.SetParent(iconParent);
            go.transform.localPosition = Vector3.zero;
        }
        if (data.headImange != null)
        {
            HeadImage.sprite = ShopPanel.instance.GetItemIcon(data.headImange);
            HeadImage.SetNativeSize();
        }

        //*******************描述
        desTxt.text = ConfigManager.Instance.GetPayConfig((ChargeID)data.mPayID).desc;
    }


    /// <summary>
    /// A coin bundle is granted only if DataRecord.Cost succeeds, and a failed coin payment does
    /// nothing. A cash bundle goes through PaymentManager with the same callback.
    /// </summary>
    public void Buy()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        if (config.CostType == ItemCostType.coin && DataRecord.Cost(ItemType.金币, (int)config.costPrice))
        {
            buyCallBack((ChargeID)config.mPayID, true, null);
        }
        else if (config.CostType == ItemCostType.rmb)
        {
            PaymentManager.Instance.StartPayment((ChargeID)config.mPayID, buyCallBack);
        }
    }

    public void buyCallBack(ChargeID id, bool isSuccess, object data)
    {
        if (isSuccess)
        {
            string curItem = "获得";
            // Grants each item and builds one message listing every type and count.
            for (int i = 0; i < itemList.Count; i++)
            {
                DataRecord.AddItem(itemList[i], numList[i], ItemType.None);
                curItem = curItem + itemList[i].ToString() + " x " + numList[i];
            }
            if (GamerunPanel.instance != null)
            {
                GamerunPanel.instance.UpdateItemNum();
            }

            UIManager.Instance.ShowAlertTips(curItem, true);

            // The "costHad" + id flag makes the removal happen once. The container transRoot[1]
            // loses 120 units of height for the removed row, and the row leaves giftItemList and
            // is destroyed.
            if (config.isOnce && DataRecord.GetBool("costHad" + config.id, false) == false)
            {
                DataRecord.SetBool("costHad" + config.id, true);
                ShopPanel.instance.transRoot[1].GetComponent<RectTransform>().sizeDelta -= new Vector2(0, 120);
                ShopPanel.instance.giftItemList.Remove(this);
                Destroy(this.gameObject);
            }
        }

    }



}
