/*
 * Drives the game-over screen: on each show it plays a sound, hides pooled objects and shows a
 * title for two seconds before the full panel. The full panel has one role card with level, prices
 * and stat bars, plus relive, restart, home and gift buttons. ChangeEnableRoles rebuilds the card
 * and then calls UpdateChangeData, which reads the role's stored level and config to choose
 * buttons and price labels and to fill sliders through setProperty. OnBuy, OnUpdate and
 * OnUpdateMax either spend items directly or start a payment; the result lands in OnPayCallBack or
 * OnPayMaxCallBack, which raise the stored level. The roleId and curdata fields carry the selected
 * role and its config from the button handlers to those callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FailPanel : MonoBehaviour
{
    /// <summary>
    /// Static handle to the live panel; it is assigned in Start, so it stays unset until the first
    /// Start has run.
    /// </summary>
    public static FailPanel instance;
    public Text CoinLab;
    public Image Title;
    public GameObject prefabObj;

    public GameObject roleupEff, maxupEff;
    /// <summary>
    /// Container for the role card; its children are replaced whenever a role is shown, and its
    /// Lvlab is pointed at the new card's level label.
    /// </summary>
    public RoleCreateGrid curRole;
    public rolePropertySlide roleProperty;

    public Text updatePrice;
    public Text maxUpPrice;
    public Text buyPrice;
    public GameObject BuyedRoleBtn;
    public GameObject UnBuyRoleBtn;
    
    public GameObject MaxBtn;
    public GameObject endlessReliveBtn;

    public Text priceTxt;

    public GameObject failTitle;
    public GameObject allObj;

    public GameObject SpaceGiftObj;
    public GameObject RestartObj;
    public GameObject AllRoleObj;
    
    /// <summary>
    /// Selected role id in the range 1..RoleCount once ChangeEnableRoles has run; -1 before that.
    /// </summary>
    private int roleId = -1;
    private int roleIndex = -1;
    private Animator roleAnim;
    /// <summary>
    /// Config of the role last acted on by OnBuy, OnUpdate or OnUpdateMax; the level-up callbacks
    /// read maxlevel from it, so one of those methods must run before the payment result arrives.
    /// </summary>
    private PlayerLevelData curdata;
    
    /// <summary>
    /// Subscriptions are made once here while OnEnable runs on every show; OnDestroy removes them
    /// all.
    /// </summary>
    private void Start()
    {
        instance = this;

        // Fills the coin label once with the current amount, because the subscription below only
        // reacts to later changes.
        OnCoinChanged(DataRecord.GetItem(ItemType.金币));
        DataRecord.CoinChangedCall += OnCoinChanged;
        DataRecord.roleIDChangedCall += ChangeEnableRoles;
        DataRecord.roleLvChangedCall += UpdateChangeData;
        DataRecord.roleLvChangedCall += updateAllRolePay;
    }
    private void OnEnable()
    {
        roleupEff.SetActive(false);
        maxupEff.SetActive(false);

        // Uses the saved role id, or role 1 if none has been stored.
        int id = DataRecord.GetInt("RoleID", 1);
        ChangeEnableRoles(id);
        AudioController.Instance.Play(AudioController.AudioType.yx_over);
        SpawnPool.Instance.HideAll();

        // The relive button exists only in endless mode; the price text below matches OnRestart,
        // which charges coins while the free-relive flag is set and starts a money payment
        // otherwise.
        endlessReliveBtn.SetActive(GameManager.Instance.IsEndlessMode);
        if(GameManager.Instance.IsEndlessMode && !MapRandom.Instance.isFreeRelive)
        {
            priceTxt.text = "2元";
        }
        else if(GameManager.Instance.IsEndlessMode && MapRandom.Instance.isFreeRelive)
        {
             priceTxt.text = "500金币";
        }

       
        failTitle.SetActive(true);
        allObj.SetActive(false);
        SpaceGiftObj.SetActive(false);
        // Both parts are reset here before the coroutine runs, so every show starts on the fail
        // title again.
        StartCoroutine(ShowAll());

        updateAllRolePay();
    }
    IEnumerator ShowAll()
    {
        // WaitForSeconds counts scaled game time, so the switch depends on Time.timeScale.
        yield return new WaitForSeconds(2);
        failTitle.SetActive(false);
        allObj.SetActive(true);
    }

     private void updateAllRolePay(int id = 1,int level = 1, bool iscur = false)
     {
     }

    /// <summary>
    /// Picks one random role whose stored level is negative and stores it as RoleID; if there is no
    /// such role, nothing is stored. Random.Range with int bounds excludes the upper bound, so each
    /// index from 0 to Count-1 is possible.
    /// </summary>
    private void OnChangeToRandomRole()
    {
        var tempList = new List<int>();
        for (int i = 1; i <= ConfigManager.Instance.RoleCount; i++)
        {
            if (DataRecord.GetRoleLevel(i) < 0)
            {
                tempList.Add(i);
            }
        }

        if (tempList.Count == 0)
        {
            return;
        }

        int index = UnityEngine.Random.Range(0, tempList.Count);
        DataRecord.SetInt("RoleID", tempList[index]);
    }

    /// <summary>
    /// Redraws the card details for the field roleId and ignores the roleid argument; with iscurID
    /// true, the level argument is also replaced by the stored level. A negative level means the
    /// role is not owned: the buy button shows the first price entry, and the restart button is
    /// hidden.
    /// </summary>
    public void UpdateChangeData(int roleid, int level,bool iscurID=true)
    {
        int id = roleId;
        if (iscurID)
        {
            level = DataRecord.GetRoleLevel(id);
        }
        int nextlevel = level + 1;
        if (curRole.Lvlab != null)
        {
            if (level < 0)
            {
                curRole.Lvlab.text = string.Empty;
            }
            else
            {
                // Stored levels are zero-based, so stored level 0 is shown as Lv.1.
                curRole.Lvlab.text = ("Lv." +  (level+1));
            }
        }

        PlayerLevelData data = ConfigManager.Instance.GetPlayerData(id);
        priceAndType[] levelPrice = data.UpdateLvPrice;

        MaxBtn.SetActive(level == 4);

        if (level < 0)
        {
            // Clamping to 0 lets the stat arrays and the price lookups below index an unowned role
            // as if it were at the first level.
            level = 0;
            if (BuyedRoleBtn.activeSelf)
                BuyedRoleBtn.SetActive(false);

            if (!UnBuyRoleBtn.activeSelf)
                UnBuyRoleBtn.SetActive(true);

            if (levelPrice[level].type == ItemCostType.rmb)
            {
                buyPrice.text = String.Format("{0}元", levelPrice[0].price);
            }
            else if (levelPrice[level].type == ItemCostType.coin)
            {
                buyPrice.text = String.Format("{0}金币", levelPrice[0].price);
            }

            if (RestartObj.activeSelf)
                RestartObj.SetActive(false);
        }
        else
        {
            if (!BuyedRoleBtn.activeSelf)
                BuyedRoleBtn.SetActive(true);

            if (UnBuyRoleBtn.activeSelf)
                UnBuyRoleBtn.SetActive(false);

            if (!RestartObj.activeSelf)
                RestartObj.SetActive(true);
        }


        // With maxlevel 5, a stored level of 4 gives 5 >= 5 and takes this branch. nextlevel
        // becomes 4, equal to the level, so each stat row below shows one value with no increase.
        if (level + 1 >= data.maxlevel)
        {
            nextlevel = data.maxlevel - 1;
            if (BuyedRoleBtn.activeSelf)
                BuyedRoleBtn.SetActive(false);

            if (Title.sprite.name != "img_ymj")
            {
                AtlasMap map = AtlasMap.LoadAtlasMap("Atlas", "RolePick");
                Sprite roletitle = map.GetSprite("img_ymj");
                Title.sprite = roletitle;
                Title.SetNativeSize();
            }
            // The max-level price is always taken from the last price entry and shown as a money
            // amount.
            var max = levelPrice[levelPrice.Length - 1];
            maxUpPrice.text = String.Format("{0}元", max.price);
        }
        else
        {
            if (Title.sprite.name != "img_sj")
            {
                AtlasMap map = AtlasMap.LoadAtlasMap("Atlas", "RolePick");
                Sprite roletitle = map.GetSprite("img_sj");
                Title.sprite = roletitle;
                Title.SetNativeSize();
            }

            // The next level's entry gives the upgrade cost; a price of zero or less shows the
            // free label, whatever its type.
            if (levelPrice[level + 1].price <= 0)
            {
                updatePrice.text = "免费";
            }
            else
            {
                if (levelPrice[level + 1].type == ItemCostType.rmb)
                {
                    updatePrice.text = String.Format("{0}元", levelPrice[level + 1].price);
                }
                else if (levelPrice[level + 1].type == ItemCostType.coin)
                {
                    updatePrice.text = String.Format("{0}金币", levelPrice[level + 1].price);
                }
            }
        }

        float cur = data.ScoreUp[level];
        float next = data.ScoreUp[nextlevel];

        if (roleProperty.scoreAdd != null)
        {
            // Percent stats are scaled to whole numbers and use the int overload. For example, cur
            // 0.1 and next 0.15 become 10 and 15, which show as "+10%" followed by "+5%" in green.
            setProperty((int)(cur * 100), (int)(next * 100), (int)(ConfigManager.Instance.rolePropertyScoreMax * 100),
                "+{0}%<color=#baff6b>+{1}%</color>", "+{0}%",
                roleProperty.scoreAdd._txt,
                roleProperty.scoreAdd._cur,
                roleProperty.scoreAdd._next
            );
        }

        cur = data.CoinUp[level];
        next = data.CoinUp[nextlevel];

        if (roleProperty.coinAdd != null)
        {
            setProperty((int)(cur * 100), (int)(next * 100), (int)(ConfigManager.Instance.rolePropertyCoinMax * 100),
                "+{0}%<color=#baff6b>+{1}%</color>", "+{0}%",
                roleProperty.coinAdd._txt,
                roleProperty.coinAdd._cur,
                roleProperty.coinAdd._next
            );
        }

        cur = data.ItemUp[level];
        next = data.ItemUp[nextlevel];

        if (roleProperty.itemAdd != null)
        {
            // Item and time bonuses are in seconds and keep their fractions, so the float overload
            // is used.
            setProperty(cur, next, ConfigManager.Instance.rolePropertyItemMax,
                "+{0}s<color=#baff6b>+{1}s</color>",
                "+{0}s",
                roleProperty.itemAdd._txt,
                roleProperty.itemAdd._cur,
                roleProperty.itemAdd._next
            );
        }

        cur = data.TimeUp[level];
        next = data.TimeUp[nextlevel];

        if (roleProperty.levelTimeAdd != null)
        {
            setProperty(cur, next, ConfigManager.Instance.rolePropertyLevelTimeMax,
                "+{0}s<color=#baff6b>+{1}s</color>",
                "+{0}s",
                roleProperty.levelTimeAdd._txt,
                roleProperty.levelTimeAdd._cur,
                roleProperty.levelTimeAdd._next
            );
        }

        cur = data.mHaveLaser;
        if (roleProperty.laserAdd != null)
        {
            // The laser row is shown only when the config value is above zero; its slider takes
            // the raw value, not a fraction of a maximum.
            if (cur > 0)
            {
                roleProperty.laserAdd._cur.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                roleProperty.laserAdd._cur.transform.parent.gameObject.SetActive(false);
            }
            roleProperty.laserAdd._cur.value = cur;
        }
    }

    /// <summary>
    /// Writes the single-value format when cur and next are equal, or else the current value and
    /// the difference. Each slider is set to its value divided by MaxValue, giving 0..1 when the
    /// value is within the maximum.
    /// </summary>
    void setProperty(float curValues, float nextValues, float MaxValue, string str, string str2, Text properlab, Slider cur, Slider next)
    {
        if (properlab != null)
        {
            if (nextValues == curValues)
            {
                properlab.text = string.Format(str2, curValues);
            }
            else
            {
                properlab.text = string.Format(str, curValues, nextValues - curValues);
            }
        }

        cur.value = curValues / MaxValue;
        next.value = nextValues / MaxValue;
    }

    void setProperty(int curValues, int nextValues, float MaxValue, string str, string str2, Text properlab, Slider cur, Slider next)
    {
        if (properlab != null)
        {
            if (nextValues == curValues)
            {
                properlab.text = string.Format(str2, curValues);
            }
            else
            {
                properlab.text = string.Format(str, curValues, nextValues - curValues);
            }
        }

        // MaxValue is a float, so these divisions are floating-point; 10 over 50 gives 0.2, not
        // the 0 that integer division would give.
        cur.value = curValues / MaxValue;
        next.value = nextValues / MaxValue;
    }

    /// <summary>
    /// Runs only while the panel object is active, then replaces the card with a new prefab
    /// instance for roleid and updates the details.
    /// </summary>
    public void ChangeEnableRoles(int roleid,bool isCurID=true)
    {
        if(!gameObject.activeSelf)
        {
            return;
        }
        while (curRole.transform.childCount > 0)
        {
            // DestroyImmediate removes the child at once, so childCount drops and the loop ends; a
            // deferred Destroy would leave the count unchanged until the end of the frame.
            DestroyImmediate(curRole.transform.GetChild(0).gameObject);
        }
        roleIndex = roleid;
        roleId = roleid;
        var data = ConfigManager.Instance.GetHeroConfig(roleid);
        var go = Instantiate(prefabObj);
        var grid = go.GetComponent<RoleCreateGrid>();
        if (grid == null)
        {
            grid = go.AddComponent<RoleCreateGrid>();
        }
        // UpdateChangeData writes the level text through curRole.Lvlab, so it must point at the
        // new card's label before that call.
        curRole.Lvlab = grid.Lvlab;
        go.transform.parent = curRole.transform;
        grid.CreateGridData(data);
        go.name = "role" + data.heroId;
        roleAnim = go.GetComponentInChildren<Animator>();
        int triggerID = Animator.StringToHash("xd_comeIn");
        // The entry trigger depends on text found in the hero description; roles that match
        // neither check use the default trigger.
        if (data.desc.Contains("光头强"))
        {
            triggerID = Animator.StringToHash("gtqcomeIn");
        }
        else if (data.desc.Contains("熊二"))
        {
            triggerID = Animator.StringToHash("xe_comeIn");
        }
        roleAnim.SetTrigger(triggerID);
        UpdateChangeData(roleIndex, DataRecord.GetRoleLevel(roleIndex));
    }

    private void OnDestroy()
    {
        // Removes exactly the four handlers added in Start, so a destroyed panel is no longer
        // called back.
        DataRecord.CoinChangedCall -= OnCoinChanged;
        DataRecord.roleIDChangedCall -= ChangeEnableRoles;
        DataRecord.roleLvChangedCall -= UpdateChangeData;
        DataRecord.roleLvChangedCall -= updateAllRolePay;
    }

    private void OnCoinChanged(int num = 0)
    {
        CoinLab.text = num + string.Empty;
    }

    public void OnClose()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        gameObject.SetActive(false);
        RoleRelatePanel.Instance.RoleTo();
    }

    /// <summary>
    /// Moves to the previous id, wrapping below 1 to RoleCount; with RoleCount 3, id 1 becomes 3.
    /// Only the stored RoleID is written here, and this method does not redraw the card.
    /// </summary>
    public void OnLeft()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        roleId--;
        if (roleId <= 0)
        {
            roleId = ConfigManager.Instance.RoleCount;
        }
        DataRecord.SetInt("RoleID", roleId);
    }

    /// <summary>
    /// Moves to the next id, wrapping past RoleCount back to 1.
    /// </summary>
    public void OnRight()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        roleId++;
        if (roleId > ConfigManager.Instance.RoleCount)
        {
            roleId = 1;
        }
        DataRecord.SetInt("RoleID", roleId);
    }

    /// <summary>
    /// For an unowned role the stored level is -1, so the price index curLvel+1 is 0, the same
    /// entry the buy label shows. Coin or other item prices are spent at once and go straight to
    /// the level-up callback; money prices go through the payment flow.
    /// </summary>
    public void OnBuy()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        int curLvel = DataRecord.GetRoleLevel(roleId);
        curdata = ConfigManager.Instance.GetPlayerData(roleId);
        if (curLvel > 0)
        {
            UIManager.Instance.ShowAlertTips("角色已购买！");
            return;
        }

        priceAndType curPrice = curdata.UpdateLvPrice[curLvel + 1];
        if (curPrice.type != ItemCostType.rmb)
        {
            // Cost decides whether the spend succeeded; if it fails, nothing further happens.
            if (DataRecord.Cost(curPrice.type == ItemCostType.coin ? ItemType.金币 : ItemType.钻石, (int)curPrice.price))
            {
                OnPayCallBack((ChargeID)curdata.mPayID, true, null);
            }
        }
        else
        {
            PaymentManager.Instance.StartPayment((ChargeID)curdata.mPayID, OnPayCallBack);
        }
    }

    /// <summary>
    /// Refuses when the next level would reach maxlevel; otherwise it charges the next level's
    /// price the same way OnBuy does.
    /// </summary>
    public void OnUpdate()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        int curLvel = DataRecord.GetRoleLevel(roleId);
        curdata = ConfigManager.Instance.GetPlayerData(roleId);
        if (curdata.maxlevel <= curLvel + 1)
        {
            UIManager.Instance.ShowAlertTips("角色已满级！");
            return;
        }

        priceAndType curPrice = curdata.UpdateLvPrice[curLvel + 1];
        if (curPrice.type != ItemCostType.rmb)
        {
            if (DataRecord.Cost(curPrice.type == ItemCostType.coin ? ItemType.金币 : ItemType.钻石, (int)curPrice.price))
            {
                OnPayCallBack((ChargeID)curdata.mPayID, true, null);
            }
        }
        else
        {
            PaymentManager.Instance.StartPayment((ChargeID)curdata.mPayID, OnPayCallBack);
        }


    }

    /// <summary>
    /// Uses the fixed Level_Max charge and its own callback, which sets the level straight to
    /// maxlevel-1.
    /// </summary>
    public void OnUpdateMax()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        int curLvel = DataRecord.GetRoleLevel(roleId);
        curdata = ConfigManager.Instance.GetPlayerData(roleId);

        if (curdata.maxlevel <= curLvel + 1)
        {
            UIManager.Instance.ShowAlertTips("角色已满级！");
            return;
        }
        PaymentManager.Instance.StartPayment(ChargeID.Level_Max, OnPayMaxCallBack);
    }

    /// <summary>
    /// Handles results from the direct-spend paths and from payments. A failed result does nothing.
    /// Level_Max re-reads the stored RoleID into a local that hides the field, Relive reloads the
    /// level, and any other id raises the selected role by one level.
    /// </summary>
    public void OnPayCallBack(ChargeID id, bool isSuccess, object data)
    {
        if (isSuccess)
        {
            if (id == ChargeID.Level_Max)
            {
                int roleId = DataRecord.GetInt("RoleID");
                int curLvel = DataRecord.GetRoleLevel(roleId);
                var data1 = ConfigManager.Instance.GetPlayerData(roleId);
                if (data1.maxlevel <= curLvel + 1)
                {
                    UIManager.Instance.ShowAlertTips("角色已满级！");
                    return;
                }

                AudioController.Instance.Play(AudioController.AudioType.yx_yanhua);
                DataRecord.SetRoleLevel(roleId, data1.maxlevel - 1);
                UIManager.Instance.ShowAlertTips("角色已升至满级，能力大幅提高！");
            }
            else if (id == ChargeID.Relive)
            {
                GameManager.Instance.RestartCurrLevel();
                // Shows the loading panel at order 200, loads a random map in endless mode or the
                // current level otherwise, and then hides this panel.
                UIManager.Instance.ShowPanel("LoadingPanel", 200);
                if (GameManager.Instance.IsEndlessMode)
                {
                    LoadingManager.Instance.LoadRandomMapOnly(true);
                }
                else
                {
                    LoadingManager.Instance.LoadMapOnly(MapManager.Instance.CurrentLevelIndex);
                }

                UIManager.Instance.HidePanel("FailPanel", false);
            }
            else
            {
                AudioController.Instance.Play(AudioController.AudioType.yx_levelup);
                int curLvel = DataRecord.GetRoleLevel(roleId);
                // Turning the effect off before on restarts it even if it is still active from an
                // earlier upgrade.
                roleupEff.SetActive(false);
                roleupEff.SetActive(true);
                DataRecord.SetRoleLevel(roleId, curLvel + 1);
                // With maxlevel 5 and curLvel 3, the new level 4 is the last one, and 3+2 >= 5
                // plays the max effect as well.
                if (curLvel + 2 >= curdata.maxlevel)
                {
                    maxupEff.SetActive(false);
                    maxupEff.SetActive(true);
                    AudioController.Instance.Play(AudioController.AudioType.yx_yanhua);
                }
            }
        }
    }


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
            // Depends on curdata having been set by OnUpdateMax before the payment began.
            DataRecord.SetRoleLevel(roleId, curdata.maxlevel - 1);
        }
    }
    /// <summary>
    /// Does nothing unless a LoadingPanel instance exists. In endless mode, a set free-relive flag
    /// lets the relive be paid with 500 coins; otherwise a payment starts. Because of short-circuit
    /// evaluation, no coins are taken when the flag is clear.
    /// </summary>
    public void OnRestart()
    {
        if (LoadingPanel.Instance != null)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            if (GameManager.Instance.IsEndlessMode)
            {
                if (MapRandom.Instance.isFreeRelive && DataRecord.Cost(ItemType.金币, 500))
                {
                    MapRandom.Instance.isFreeRelive = false;
                    OnPayCallBack(ChargeID.Relive, true, null);
                }
                else
                {
                    PaymentManager.Instance.StartPayment(ChargeID.Relive, OnPayCallBack);
                }
            }
            else
            {
                if (MapRandom.Instance != null)
                {
                    // Outside endless mode the restart is free and clears the free-relive flag.
                    MapRandom.Instance.isFreeRelive = false;
                }
                GameManager.Instance.RestartCurrLevel();
                UIManager.Instance.ShowPanel("LoadingPanel", 200);
                if (GameManager.Instance.IsEndlessMode)
                {
                    LoadingManager.Instance.LoadRandomMapOnly(true);
                }
                else
                {
                    LoadingManager.Instance.LoadMapOnly(MapManager.Instance.CurrentLevelIndex);
                }

                UIManager.Instance.HidePanel("FailPanel", false);
            }
        }
    }

    public void OnHome()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        // Sends the game back home before hiding this panel.
        LoadingPanel.Instance.BackToHome();
        UIManager.Instance.HidePanel("FailPanel", false);
    }

    /// <summary>
    /// Opens the gift panel at the gift order and sets it up for the special-role gift; the
    /// all-role handler below does the same with the all-role gift type.
    /// </summary>
    public void OnClickSpaceBearGift()
    {
        UIManager.Instance.ShowPanel(SpaceBearGiftPanel._name, UIPanelOrder.Gift);
        SpaceBearGiftPanel.Instance.SetUp(GiftType.SpecialRole);
    }
    public void OnClickAllRoleGift()
    {
        UIManager.Instance.ShowPanel(GiftPanel._name, UIPanelOrder.Gift);
        GiftPanel.instance.SetUp(GiftType.AllRole);
    }
}
