/*
 * Shows and upgrades the selected playable role. It rebuilds a preview of the role and displays
 * its level, its buy, upgrade and max prices, and its stat bars, and it runs the purchases. The
 * selected role ID is stored in DataRecord under "RoleID". OnEnable and the roleIDChangedCall
 * subscription both pass it to ChangeEnableRoles, which sets roleId and then calls
 * UpdateChangeData to refresh the numbers. Purchases go through DataRecord.Cost or PaymentManager
 * and end in OnPayCallBack or OnPayMaxCallBack, which write the new level back to DataRecord.
 * Stored levels are zero-based, and -1 means the role isn't owned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class PropertySlide
{
    public Text _txt;
    public Slider _cur;
    public Slider _next;
}
[Serializable]
public class rolePropertySlide
{
    public PropertySlide scoreAdd;
    public PropertySlide coinAdd;
    public PropertySlide levelTimeAdd;
    public PropertySlide itemAdd;
    public PropertySlide laserAdd;
}

public class RoleUpdatePanel : MonoBehaviour
{
    public static string _Name= "RoleUpdatePanel";
    public static RoleUpdatePanel instance;
    /// <summary>
    /// The two gift buttons are not shown together: while SpaceRoleGift is active, updateAllRolePay
    /// leaves AllRoleGift alone.
    /// </summary>
    public GameObject SpaceRoleGift;
    public GameObject AllRoleGift;

    public Text CoinLab;

    //角色升级
    public Image Title;
    public GameObject prefabObj;
    public GameObject roleupEff;
    public GameObject maxupEff;

    /// <summary>
    /// Container for the role preview. Its Lvlab is pointed at the label of each newly built
    /// preview, so the level text lands on the visible instance.
    /// </summary>
    public RoleCreateGrid curRole;
    public rolePropertySlide roleProperty;

    public Text updatePrice;
    public Text maxUpPrice;
    public Text buyPrice;

    public GameObject BuyedRoleBtn;
    public GameObject UnBuyRoleBtn;
    public GameObject MaxBtn;

    private Animator roleAnim;
    /// <summary>
    /// Role being shown. It stays -1 until ChangeEnableRoles runs, and every purchase and price
    /// lookup uses it.
    /// </summary>
    private int roleId = -1;
    /// <summary>
    /// Config of roleId, captured by OnBuy, OnUpdate and OnUpdateMax. The pay callbacks read
    /// maxlevel from it, so one of those methods must run first.
    /// </summary>
    private PlayerLevelData curdata;

    private int roleIndex = -1;
    // Use this for initialization
    void Start()
    {
        // The handlers added here are removed one for one in OnDestroy. Unity has already called
        // OnEnable before Start, so the first view doesn't wait for these events.
        instance = this;
        updateSpaceRolePay();
        // Fills the coin label once, before any CoinChangedCall arrives.
        OnCoinChanged(DataRecord.GetItem(ItemType.金币));
        DataRecord.CoinChangedCall += OnCoinChanged;
        DataRecord.roleIDChangedCall += ChangeEnableRoles;
        // The three level handlers share the (id, level, bool) shape; the gift updaters ignore
        // their arguments, which is why they have defaults.
        DataRecord.roleLvChangedCall += UpdateChangeData;
        DataRecord.roleLvChangedCall += updateSpaceRolePay;
        DataRecord.roleLvChangedCall += updateAllRolePay;
    }
    void OnEnable()
    {
        // Both effects are switched off so a level-up effect from an earlier purchase isn't
        // visible when the panel reopens.
        roleupEff.SetActive(false);
        maxupEff.SetActive(false);
        // Falls back to role 1 when no selection has been stored.
        int index = DataRecord.GetInt("RoleID", 1);
        ChangeEnableRoles(index);
    }
    /// <summary>
    /// Shows the all-role gift button only while ConfigManager reports that not every role is
    /// owned, and leaves it untouched while the single-role gift is visible.
    /// </summary>
    void updateAllRolePay(int id = 1, int level = 1, bool iscur = false)
    {
        bool _isHave = ConfigManager.Instance.isHaveAllRole();
        if (AllRoleGift == null)
            return;

        if (SpaceRoleGift != null && SpaceRoleGift.activeSelf)
            return;

        if (_isHave)
        {
            if (AllRoleGift.activeSelf)
                AllRoleGift.SetActive(false);
        }
        else
        {
            if (!AllRoleGift.activeSelf)
                AllRoleGift.SetActive(true);
        }

    }
    void updateSpaceRolePay(int id = 1, int level = 1, bool iscur = false)
    {
        if (SpaceRoleGift == null)
            return;

        // Role 3 is read with a -1 default, so a level of 0 or more means it is owned. Owning it
        // hides its gift and re-evaluates the all-role gift; not owning it shows its gift and
        // hides the all-role one.
        int _levelspace = DataRecord.GetRoleLevel(3, -1);
        var mdata = ConfigManager.Instance.GetPlayerData(3);
        if (_levelspace >= 0)
        {
            if (SpaceRoleGift.activeSelf)
            {
                SpaceRoleGift.SetActive(false);
                // Called without arguments because the all-role check ignores them.
                updateAllRolePay();
            }
        }
        else
        {
            if (!SpaceRoleGift.activeSelf)
            {
                SpaceRoleGift.SetActive(true);
                AllRoleGift.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Refreshes the level label, buttons, title, prices and stat bars for roleId. The roleid
    /// argument is not read, and when iscurID is true the level argument is replaced by the stored
    /// level.
    /// </summary>
    public void UpdateChangeData(int roleid, int level, bool iscurID = true)
    {
        int _roleID = roleId;
        if (iscurID)
            level = DataRecord.GetRoleLevel(_roleID);
        // Levels are stored zero-based, so the label shows level + 1 and nextLevel indexes the
        // following entry in the per-level arrays.
        int nextLevel = level + 1;
        if (curRole.Lvlab != null)
        {
            if (level < 0)
                curRole.Lvlab.text = string.Empty;
            else
                curRole.Lvlab.text = "Lv." + (level + 1);
        }
        var config = ConfigManager.Instance.GetPlayerData(_roleID);
        // UpdateLvPrice is indexed by the level being reached: entry 0 buys the role, and entry k
        // upgrades to stored level k. The last entry is also shown as the max-upgrade price.
        var pricAry = config.UpdateLvPrice;
        if (MaxBtn.activeSelf)
            MaxBtn.SetActive(false);

        // Unowned role: the buy button shows the price of entry 0, and the role is then treated as
        // level 0 so the stat arrays below are read at index 0.
        if (level < 0)
        {

            level = 0;
            if (BuyedRoleBtn.activeSelf)
                BuyedRoleBtn.SetActive(false);
            if (!UnBuyRoleBtn.activeSelf)
                UnBuyRoleBtn.SetActive(true);
            if (pricAry[level].type == ItemCostType.rmb)
                buyPrice.text = string.Format("{0}元", pricAry[0].price);
            else if (pricAry[level].type == ItemCostType.coin)
                buyPrice.text = string.Format("{0}金币", pricAry[0].price);
        }
        else
        {
            if (!BuyedRoleBtn.activeSelf)
                BuyedRoleBtn.SetActive(true);
            if (UnBuyRoleBtn.activeSelf)
                UnBuyRoleBtn.SetActive(false);
        }
        // At the last level, nextLevel is pinned to the current index, so both bars match and each
        // label shows only the current value. For example, maxlevel 5 with stored level 4 gives 5
        // >= 5 and nextLevel 4, while stored level 3 takes the else branch and prices entry 4.
        if (level + 1 >= config.maxlevel)
        {
            nextLevel = config.maxlevel - 1;
            if (BuyedRoleBtn.activeSelf)
                BuyedRoleBtn.SetActive(false);
            // The title sprite is swapped only when its name differs, so the atlas isn't loaded
            // again on every refresh.
            if (Title.sprite.name != "img_ymj")
            {
                AtlasMap rolePick = AtlasMap.LoadAtlasMap("Atlas", "RolePick");
                Sprite spr = rolePick.GetSprite("img_ymj");
                Title.sprite = spr;
                Title.SetNativeSize();

            }
            var lastPrice = pricAry[pricAry.Length - 1];
            maxUpPrice.text = string.Format("{0}元", lastPrice.price);
        }
        else
        {
            if (Title.sprite.name != "img_sj")
            {
                AtlasMap rolePick = AtlasMap.LoadAtlasMap("Atlas", "RolePick");
                Sprite spr = rolePick.GetSprite("img_sj");
                Title.sprite = spr;
                Title.SetNativeSize();
            }

            // A price of zero or below is shown as free before the cost type is checked.
            if (pricAry[level + 1].price <= 0) updatePrice.text = "免费";
            else if (pricAry[level + 1].type == ItemCostType.rmb)
                updatePrice.text = string.Format("{0}元", pricAry[level + 1].price);
            else if (pricAry[level + 1].type == ItemCostType.coin)
                updatePrice.text = string.Format("{0}金币", pricAry[level + 1].price);
        }
        //加分
        float value1 = config.ScoreUp[level];
        // Percent stats are scaled by 100 and truncated to int, so 0.25 becomes 25 and shows as
        // "+25%", with the next-level gain in green when it differs.
        float value2 = config.ScoreUp[nextLevel];
        if (roleProperty.scoreAdd != null)
            setProperty((int)(value1 * 100), (int)(value2 * 100), (int)(ConfigManager.Instance.rolePropertyScoreMax * 100), "+{0}%<color=#baff6b>+{1}%</color>", "+{0}%", roleProperty.scoreAdd._txt
                , roleProperty.scoreAdd._cur, roleProperty.scoreAdd._next);

        value1 = config.CoinUp[level];
        value2 = config.CoinUp[nextLevel];
        if (roleProperty.coinAdd != null)
            setProperty((int)(value1 * 100), (int)(value2 * 100), (int)(ConfigManager.Instance.rolePropertyCoinMax * 100), "+{0}%<color=#baff6b>+{1}%</color>", "+{0}%", roleProperty.coinAdd._txt
                , roleProperty.coinAdd._cur, roleProperty.coinAdd._next);
        // Item and time stats stay floats and are shown in seconds, so the float overload of
        // setProperty handles them.
        value1 = config.ItemUp[level];
        value2 = config.ItemUp[nextLevel];
        if (roleProperty.itemAdd != null)
            setProperty(value1, value2, ConfigManager.Instance.rolePropertyItemMax, "+{0}s<color=#baff6b>+{1}s</color>", "+{0}s", roleProperty.itemAdd._txt
                , roleProperty.itemAdd._cur, roleProperty.itemAdd._next);
        value1 = config.TimeUp[level];
        value2 = config.TimeUp[nextLevel];
        if (roleProperty.levelTimeAdd != null)
            setProperty(value1, value2, ConfigManager.Instance.rolePropertyLevelTimeMax, "+{0}s<color=#baff6b>+{1}s</color>", "+{0}s", roleProperty.levelTimeAdd._txt
                , roleProperty.levelTimeAdd._cur, roleProperty.levelTimeAdd._next);
        // The laser row is shown only when mHaveLaser is positive.
        value1 = config.mHaveLaser;
        if (roleProperty.laserAdd != null)
        {
            if (value1 > 0)
                roleProperty.laserAdd._cur.transform.parent.gameObject.SetActive(true);
            else
                roleProperty.laserAdd._cur.transform.parent.gameObject.SetActive(false);
            roleProperty.laserAdd._cur.value = value1;
        }
    }
    /// <summary>
    /// Writes one stat row. When the next value equals the current one, only str2 is used;
    /// otherwise str gets the current value and the gain. Each bar is value / MaxValue, so 15 of 50
    /// fills 0.3.
    /// </summary>
    void setProperty(float curValues, float nextValues, float MaxValue, string str, string str2, Text properlab, Slider cur, Slider next)
    {
        if (properlab != null)
        {
            if (nextValues == curValues)
                properlab.text = string.Format(str2, curValues);
            else
                properlab.text = string.Format(str, curValues, (nextValues - curValues));
        }
        cur.value = curValues / MaxValue;
        next.value = nextValues / MaxValue;
    }
    /// <summary>
    /// Same as the float overload but formats whole numbers. Dividing by the float MaxValue keeps
    /// the bar fraction from being truncated to 0.
    /// </summary>
    void setProperty(int curValues, int nextValues, float MaxValue, string str, string str2, Text properlab, Slider cur, Slider next)
    {
        if (properlab != null)
        {
            if (nextValues == curValues)
                properlab.text = string.Format(str2, curValues);
            else
                properlab.text = string.Format(str, curValues, (nextValues - curValues));
        }
        cur.value = curValues / MaxValue;
        next.value = nextValues / MaxValue;
    }

    /// <summary>
    /// Rebuilds the preview for roleid and refreshes the data. It does nothing while the panel is
    /// inactive; OnEnable calls it again when the panel opens.
    /// </summary>
    public void ChangeEnableRoles(int roleid, bool isCurID = true)
    {
        if (!this.gameObject.activeSelf)
            return;
        // DestroyImmediate removes the child at once, so childCount falls on each pass. A deferred
        // Destroy would leave the count unchanged, and this loop would never end.
        while (curRole.transform.childCount > 0)
        {
            DestroyImmediate(curRole.transform.GetChild(0).gameObject);
        }
        roleIndex = roleid;
        roleId = roleid;
        var heroconfigData = ConfigManager.Instance.GetHeroConfig(roleid);

        var go = Instantiate(prefabObj);
        var cretedata = go.GetComponent<RoleCreateGrid>();
        if (cretedata == null)
            cretedata = go.AddComponent<RoleCreateGrid>();

        // curRole's label reference is redirected to the new preview's label before
        // UpdateChangeData writes to it.
        curRole.Lvlab = cretedata.Lvlab;
        go.transform.parent = curRole.transform;
        cretedata.CreateGridData(heroconfigData);
        go.name = "role" + heroconfigData.heroId;
        roleAnim = go.GetComponentInChildren<Animator>();
        // The entry animation uses a default trigger, which is switched by text found in the hero
        // description.
        int showAnim = Animator.StringToHash("xd_comeIn");
        if (heroconfigData.desc.Contains("光头强"))
        {
            showAnim = Animator.StringToHash("gtqcomeIn");
        }
        else if (heroconfigData.desc.Contains("熊二"))
        {
            showAnim = Animator.StringToHash("xe_comeIn");
        }
        roleAnim.SetTrigger(showAnim);
        // The stored level passed here is read again inside UpdateChangeData, because iscurID
        // defaults to true.
        UpdateChangeData(roleIndex, DataRecord.GetRoleLevel(roleIndex));
    }

    /// <summary>
    /// Removes the handlers added in Start so DataRecord keeps no references to a destroyed panel.
    /// </summary>
    void OnDestroy()
    {
        DataRecord.CoinChangedCall -= OnCoinChanged;
        DataRecord.roleIDChangedCall -= ChangeEnableRoles;
        DataRecord.roleLvChangedCall -= UpdateChangeData;
        DataRecord.roleLvChangedCall -= updateSpaceRolePay;
        DataRecord.roleLvChangedCall -= updateAllRolePay;
    }

    void OnCoinChanged(int num = 0)
    {
        CoinLab.text = num + "";
    }

    public void OnClose()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        this.gameObject.SetActive(false);
        RoleRelatePanel.Instance.RoleTo();
    }

    /// <summary>
    /// Steps to the previous role and stores the choice under "RoleID", wrapping from 1 to
    /// RoleCount (with 4 roles, 1 becomes 4). This method does not rebuild the preview.
    /// </summary>
    public void OnLeft()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        roleId--;
        if (roleId <= 0) roleId = ConfigManager.Instance.RoleCount;
        DataRecord.SetInt("RoleID", roleId);
    }

    /// <summary>
    /// Mirror of OnLeft: stepping past RoleCount wraps to 1.
    /// </summary>
    public void OnRight()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        roleId++;
        if (roleId > ConfigManager.Instance.RoleCount) roleId = 1;
        DataRecord.SetInt("RoleID", roleId);
    }


    /// <summary>
    /// Buying moves the role from stored level -1 to 0 at the price of entry 0; an owned role only
    /// gets a tip.
    /// </summary>
    public void OnBuy()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        int level = DataRecord.GetRoleLevel(roleId, -1);
        curdata = ConfigManager.Instance.GetPlayerData(roleId);
        if (level >= 0)
        {
            UIManager.Instance.ShowAlertTips("角色已购买！", false);
            return;
        }
        priceAndType data = curdata.UpdateLvPrice[level + 1];
        // Non-cash prices are deducted through DataRecord.Cost, coin prices from ItemType.金币 and
        // others from ItemType.钻石, and success is applied by calling OnPayCallBack directly. Cash
        // prices go to PaymentManager with the role's mPayID and the same callback. A failed
        // deduction does nothing further here.
        if (data.type != ItemCostType.rmb)
        {
            if (DataRecord.Cost(data.type == ItemCostType.coin ? ItemType.金币 : ItemType.钻石, (int)data.price))
                OnPayCallBack((ChargeID)curdata.mPayID, true, null);
        }
        else
        {
            PaymentManager.Instance.StartPayment((ChargeID)curdata.mPayID, OnPayCallBack);
        }
    }

    public void OnClickFirstPayGift()
    {
        UIManager.Instance.ShowPanel(FirstGiftPanel._name, UIPanelOrder.Gift);
        FirstGiftPanel.Instance.SetUp(GiftType.FirstPay);
    }

    public void OnClickAllRoleGift()
    {
        UIManager.Instance.ShowPanel(GiftPanel._name, UIPanelOrder.Gift);
        GiftPanel.instance.SetUp(GiftType.AllRole);
    }

    public void OnClickSpaceBearGift()
    {
        UIManager.Instance.ShowPanel(SpaceBearGiftPanel._name, UIPanelOrder.Gift);
        SpaceBearGiftPanel.Instance.SetUp(GiftType.SpecialRole);
    }

    /// <summary>
    /// Upgrades one level at the price entry of the level being reached. It is blocked once level +
    /// 1 reaches maxlevel, e.g. stored 4 with maxlevel 5. For an unowned role (-1) it reads entry
    /// 0, the same as OnBuy.
    /// </summary>
    public void OnUpdate()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        int level = DataRecord.GetRoleLevel(roleId, -1);
        curdata = ConfigManager.Instance.GetPlayerData(roleId);
        if (curdata.maxlevel <= level + 1)
        {
            UIManager.Instance.ShowAlertTips("角色已满级！", false);
            return;
        }
        priceAndType data = curdata.UpdateLvPrice[level + 1];
        if (data.type != ItemCostType.rmb)
        {
            if (DataRecord.Cost(data.type == ItemCostType.coin ? ItemType.金币 : ItemType.钻石, (int)data.price))
                OnPayCallBack((ChargeID)curdata.mPayID, true, null);
        }
        else
        {
            PaymentManager.Instance.StartPayment((ChargeID)curdata.mPayID, OnPayCallBack);
        }

    }

    /// <summary>
    /// Pays through ChargeID.Level_Max to jump straight to the last level, after the same max check
    /// as OnUpdate.
    /// </summary>
    public void OnUpdateMax()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        int level = DataRecord.GetRoleLevel(roleId, -1);
        curdata = ConfigManager.Instance.GetPlayerData(roleId);
        if (curdata.maxlevel <= level + 1)
        {
            UIManager.Instance.ShowAlertTips("角色已满级！", false);
            return;
        }
        PaymentManager.Instance.StartPayment(ChargeID.Level_Max, OnPayMaxCallBack);
    }

    /// <summary>
    /// Applies one purchased level by raising the stored level by one. The effect is switched off
    /// and on so it restarts even if still active. When the new level is the last one (level + 2
    /// &gt;= maxlevel), the max effect and its extra sound also play.
    /// </summary>
    public void OnPayCallBack(ChargeID id, bool isSuccess, object data)
    {
        if (isSuccess)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_levelup);
            int level = DataRecord.GetRoleLevel(roleId, -1);
            roleupEff.SetActive(false);
            roleupEff.SetActive(true);
            DataRecord.SetRoleLevel(roleId, level + 1);
            if (level + 2 >= curdata.maxlevel)
            {
                maxupEff.SetActive(false);
                maxupEff.SetActive(true);
                AudioController.Instance.Play(AudioController.AudioType.yx_yanhua);
            }
        }
    }

    /// <summary>
    /// Sets the stored level to maxlevel - 1, the highest zero-based level, using the curdata
    /// captured by OnUpdateMax.
    /// </summary>
    public void OnPayMaxCallBack(ChargeID id, bool isSuccess, object data)
    {
        if (isSuccess)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_levelup);
            maxupEff.SetActive(false);
            maxupEff.SetActive(true);
            roleupEff.SetActive(false);
            roleupEff.SetActive(true);
            AudioController.Instance.Play(AudioController.AudioType.yx_yanhua);
            DataRecord.SetRoleLevel(roleId, curdata.maxlevel - 1);
        }
    }

}
