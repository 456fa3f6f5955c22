/*
 * One single-item shop row with a quantity picker. Coin items can be bought 1 to 20 at a time,
 * with the price label tracking the count, while cash items are bought one at a time. The first
 * tap shows the item's description through ShopPanel, and each later tap while the row is selected
 * adds one to the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopGridSingle : MonoBehaviour
{

    public Image icon;

    public Text price;

    public ShopData config;
    public int id;
    public ItemType type;
    public int num;
    public GameObject coinObj;
    public Text countTxt;
    public GameObject minusObj;
    // Use this for initialization
    void Start()
    {
    }
    void OnEnable()
    {
        // Reopening resets the count to 1 and the price label to the unit price.
        count = 1;
        countTxt.text = "x " + count;
        if (config != null)
        {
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
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Only the first entry of the item, count and icon arrays is used.
    /// </summary>
    public void SetDridData(ShopData data)
    {
		config = data;
		id = data.id;
		if (data.CostType == ItemCostType.coin)
		{
			price.text = "x" + data.costPrice;
			coinObj.SetActive(true);
		}
		else
		{
			price.text = data.costPrice + "元";
			coinObj.SetActive(false);
		}
		type = (ItemType)data.itemList[0];
		num = data.numList[0];
		icon.sprite = ShopPanel.instance.GetItemIcon(data.iconList[0]);
		icon.SetNativeSize();
		UpdateGrid();
    }

    private void UpdateGrid()
    {
        if (config != null)
        {
            // Quantity controls are shown only for coin-priced items.
            minusObj.transform.parent.gameObject.SetActive(config.CostType == ItemCostType.coin);
            countTxt.gameObject.SetActive(config.CostType == ItemCostType.coin);
        }
    }
    public void Buy()
    {
        // The cast applies to costPrice before the multiplication, so a unit price of 30 at count
        // 3 charges 90 coins.
        if (config.CostType == ItemCostType.coin && DataRecord.Cost(ItemType.金币, (int)config.costPrice * count))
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
            // Grants num per unit times count. For cash purchases count stays 1, because only coin
            // items can change it.
            DataRecord.AddItem(type, num * count, ItemType.None);
            if (GamerunPanel.instance != null)
            {
                GamerunPanel.instance.UpdateItemNum();
            }
            DortanorLog.Log("购买成功");
            UIManager.Instance.ShowAlertTips("获得" + type.ToString() + " x " + num * count, true);
        }
    }
    public void OnClick()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        // A tap on the already-selected row hides the open description and adds one to the count;
        // a tap on any other row selects this one and shows its description.
        if (ShopPanel.instance.curObj == this.gameObject)
        {
            if (ShopPanel.instance.DesObj.activeSelf)
            {
                ShopPanel.instance.DesObj.SetActive(false);
            }

            OnAddBuyCount();
        }

        if (ShopPanel.instance.curObj != this.gameObject)
        {
            ShopPanel.instance.OnShowDes(config.describe, gameObject);
        }
    }
    private int count = 1;
    /// <summary>
    /// Caps the count at 20 units. For example, a unit price of 5 at count 3 shows "x15".
    /// </summary>
    public void OnAddBuyCount()
    {
        if (count < 20 && config.CostType == ItemCostType.coin)
        {
            count++;
            countTxt.text = "x " + count;
            price.text = "x" + config.costPrice * count;
        }
    }

    /// <summary>
    /// The count never drops below 1.
    /// </summary>
    public void OnSubBuyCount()
    {
        if (count > 1 && config.CostType == ItemCostType.coin)
        {
            count--;
            countTxt.text = "x " + count;
            price.text = "x" + config.costPrice * count;
        }
    }
}
