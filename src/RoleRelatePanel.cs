/*
 * Drives a role-selection screen. It reads the selected role id and each role's level from
 * DataRecord and shows the role's name, grade icon, property pips, buy or upgrade controls and
 * three gift buttons. Start does a first refresh and then subscribes handlers to DataRecord's
 * static events, and OnDestroy removes the same handlers. Swipes or left/right clicks step the
 * stored role id around a cycle and ask RoleCreator to move the role models. Buying spends coin or
 * diamond through DataRecord.Cost, or pays through PaymentManager, and both routes end in
 * OnPayCallBack, which sets the role's level to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class RoleRelatePanel : MonoBehaviour, IBeginDragHandler,IDragHandler,IEndDragHandler {

    /// <summary>
    /// Assigned in Awake, so it holds whichever panel woke last; other classes reach the panel
    /// through Instance.
    /// </summary>
    private static RoleRelatePanel _mInstance;
    public GameObject AllRoleGift;
    public GameObject SpaceRoleGift;
    public GameObject FirstPayGift;
    public GameObject buyEff;
    public Text updateLab;
    public Text UpdateTip;
    public RoleProperty roleProperty;

    public Image rolePriceIcon;
    public Text roleCoinPrice;
    public Text rolePrice;

    public Text CoinLab;
    public GameObject[] Roles;

    Vector3 roleInitPos;
    float[] ViewposX = new float[] { -10, -10 };
    float showOffset;
    /// <summary>
    /// One-based role id; every per-role array here is read at roleIndex - 1.
    /// </summary>
    private int mRoleIndex = 1;
    public bool isEndlessMode;
    public GameObject BuyBtn;
    public DOTweenAnimation ShopAnim;
    public GameObject blcakCover;
    public GameObject fingerObj;
    public Vector2 scrollPosition = Vector2.zero;
    /// <summary>
    /// The neutral value for first and second. Both points are reset to it after each drag and on
    /// enable, so an old drag start is never reused.
    /// </summary>
    Vector2 DefaultCenterPoint = new Vector2(Screen.width/2,Screen.height/2);
    public float runtime = 0.7f;
    public float turntime = 0.2f;
    private int updateTime;
    public static RoleRelatePanel Instance
    {
        get
        {
            return _mInstance;
        }
    }

    public int roleIndex
    {
        get
        {
            return mRoleIndex;
        }
        // Only the lower bound is clamped: 0 or -3 becomes 1, so roleIndex - 1 never goes
        // negative; there is no upper limit.
        set
        {
            mRoleIndex = value < 1 ? 1 : value;
        }
    }

    void Awake()
    {
        _mInstance = this;
    }

    public void UpdateAllBtns()
    {
        updateFirstPay();
        updateAllRolePay();
        updateSpaceRolePay();
    }
    /// <summary>
    /// A firstPay record above 0 hides the first-pay button once and moves SpaceRoleGift into the
    /// slot that frees up; otherwise the button is shown again.
    /// </summary>
    private void updateFirstPay()
    {
        if (FirstPayGift == null)
            return;
        int isPay = DataRecord.GetInt("firstPay", -1);
        if (isPay>0)
        {
            if (FirstPayGift.activeSelf)
            {
                FirstPayGift.SetActive(false);
                // While the all-role button is still visible, the space button takes the first-pay
                // slot; if not, it takes the all-role slot.
                if (AllRoleGift.activeSelf)
                {
                    SpaceRoleGift.transform.localPosition = FirstPayGift.transform.localPosition;
                }
                else
                {
                    SpaceRoleGift.transform.localPosition = AllRoleGift.transform.localPosition;
                }
            }
        }
        else
        {
            if (!FirstPayGift.activeSelf)
            {
                FirstPayGift.SetActive(true);
            }
        }
    }
    /// <summary>
    /// The signature matches OnRoleLvUp so it can be added to roleLvChangedCall; the arguments are
    /// not read, and ownership comes from ConfigManager.
    /// </summary>
    private void updateAllRolePay(int id = 1, int level = 1, bool iscur = false)
    {
        bool isAllRole = ConfigManager.Instance.isHaveAllRole();
        if (AllRoleGift == null)
            return;
        if (isAllRole)
        {
            if (AllRoleGift.activeSelf)
            {
                AllRoleGift.SetActive(false);

                // When the first-pay button is still showing, the buttons each shift one slot: the
                // space button takes the first-pay slot, and first-pay takes the freed all-role
                // slot.
                if (FirstPayGift.activeSelf)
                {
                    SpaceRoleGift.transform.localPosition = FirstPayGift.transform.localPosition;
                    FirstPayGift.transform.localPosition = AllRoleGift.transform.localPosition;
                }
                else
                {
                    SpaceRoleGift.transform.localPosition = AllRoleGift.transform.localPosition;
                }
            }
        }
        else
        {
            if (!AllRoleGift.activeSelf)
            {
                AllRoleGift.SetActive(true);
            }
        }
    }
    private void updateSpaceRolePay(int id = 1, int level = 1, bool iscur = false)
    {
        if (SpaceRoleGift == null)
            return;
        // Role 3 reports -1 while it has not been bought; any level of 0 or more hides its gift
        // button.
        int spaceRoleLevel = DataRecord.GetRoleLevel(3, -1);
        PlayerLevelData level3 = ConfigManager.Instance.GetPlayerData(3);
        if (spaceRoleLevel>=0)
        {
            if (SpaceRoleGift.activeSelf)
            {
                SpaceRoleGift.SetActive(false);
            }
        }
        else
        {
            if (!SpaceRoleGift.activeSelf)
            {
                SpaceRoleGift.SetActive(true);
            }
        }
    }
    private void ShopAnimPlay()
    {
    }
    /// <summary>
    /// When isCurID is true, the passed num is replaced by the stored RoleID. OnRoleLvUp then runs
    /// with its own isCurID default of true, so it reads the level again.
    /// </summary>
    private void OnRoleIdUp(int num = 0, bool isCurID = true)
    {
        if (isCurID)
        {
            num = DataRecord.GetInt("RoleID", 0);
        }
        int curLv = DataRecord.GetRoleLevel(num, -1);
        OnRoleLvUp(num, curLv);
    }
    /// <summary>
    /// A level (num) of -1 means the role is not owned: the upgrade group is hidden and the buy
    /// button shows price entry 0. That entry is shown as an icon plus number for coin, or as
    /// formatted text otherwise. Next, the remaining-level count decides the label. For example,
    /// with maxlevel 5 and num 2, the tip shows 5 - 3 = 2; with num 4, 5 &lt;= 5 hides the tip and
    /// switches the label.
    /// </summary>
    private void OnRoleLvUp(int rolid = 0, int num = 0, bool isCurID = true)
    {
        // Starts from roleIndex's config, but when isCurID is set and the stored RoleID differs,
        // that role's config is used instead.
        PlayerLevelData curdata = ConfigManager.Instance.GetPlayerData(roleIndex);

        if (isCurID)
        {
            int roleId = DataRecord.GetInt("RoleID", 0);
            if (roleId != roleIndex)
            {
                curdata = ConfigManager.Instance.GetPlayerData(roleId);
            }

            num = DataRecord.GetRoleLevel(roleId, -1);
        }
        // Two levels are toggled: the tip's parent follows whether any levels remain, and the
        // grandparent (the whole upgrade group) follows ownership.
        GameObject updateTipObj = UpdateTip.transform.parent.gameObject;
        if (num < 0)
        {
            updateTipObj.transform.parent.gameObject.SetActive(false);
            if (!BuyBtn.activeSelf)
            {
                BuyBtn.SetActive(true);
            }
            if (curdata.UpdateLvPrice[0].type == ItemCostType.coin)
            {
                roleCoinPrice.text = curdata.UpdateLvPrice[0].price +"";
                rolePrice.gameObject.SetActive(false);
                rolePriceIcon.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                rolePrice.gameObject.SetActive(true);
                rolePrice.text = string.Format("{0}元购买", curdata.UpdateLvPrice[0].price);
                rolePriceIcon.transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            if (BuyBtn.activeSelf)
            {
                BuyBtn.SetActive(false);
            }
            updateTipObj.transform.parent.gameObject.SetActive(true);
        }
        if (curdata.maxlevel <= num+1)
        {
            if (updateTipObj.activeSelf)
            {
                updateTipObj.SetActive(false);
            }
            updateLab.text = "查看";
            return;
        }
        else
        {
            if (!updateTipObj.activeSelf)
            {
                updateTipObj.SetActive(true);
            }
            updateLab.text = "升级";
        }
        UpdateTip.text = (curdata.maxlevel-(num+1)).ToString();

    }

    private void OnCoinChanged(int num = 0)
    {
        CoinLab.text = num.ToString();
    }

    /// <summary>
    /// Unity calls OnEnable before Start on the first enable, so this flag keeps OnEnable from
    /// playing the role entry before Start has loaded roleIndex.
    /// </summary>
    private bool isStart = false;

    void Start()
    {
        isStart = true;
        isEndlessMode = false;
        // Makes sure role 1 counts as owned, at level 0, when no level has been recorded for it
        // yet.
        if (DataRecord.GetRoleLevel(1, -1) < 0)
            DataRecord.SetRoleLevel(1, 0);

        roleIndex = DataRecord.GetInt("RoleID", 1);
        // The length check keeps animators[roleIndex - 1] in range when the stored id is larger
        // than the array.
        if (animators.Length>=roleIndex && animators[roleIndex-1] != null)
        {
            RoleToAnother1();
        }
        UpdateChangeData(roleIndex);

        int level = DataRecord.GetRoleLevel(roleIndex, -1);
        // The arguments do not decide the result: isCurID defaults to true, so OnRoleLvUp reads
        // the stored role and its level itself.
        OnRoleLvUp(level, 0);
        OnCoinChanged(DataRecord.GetItem(ItemType.金币));

        UpdateAllBtns();
        // Handlers are added only after the first refresh. Each += here needs a matching -= in
        // OnDestroy, or the static events would keep calling into a destroyed panel.
        DataRecord.GiftBuyCall += updateFirstPay;
        DataRecord.CoinChangedCall += OnCoinChanged;

        DataRecord.roleIDChangedCall += UpdateChangeData;
        DataRecord.roleIDChangedCall += OnRoleIdUp;
        DataRecord.roleLvChangedCall += OnRoleLvUp;
        DataRecord.roleLvChangedCall += updateAllRolePay;
        DataRecord.roleLvChangedCall += updateSpaceRolePay;
    }

    void OnEnable()
    {
        ShopAnimPlay();
        first = DefaultCenterPoint;
        second = DefaultCenterPoint;

        // Unlike Start, there is no length check here, so roleIndex must be within animators.
        if (isStart && animators != null && animators[roleIndex-1] != null)
        {
            RoleToAnother1();
        }
        buyEff.SetActive(false);

        AudioController.Instance.PlayMusic(AudioController.AudioType.bgm_xzrw, false, false);

        // Tutorial mode shows the cover and the finger hint; the same flag makes drags and
        // OnLightComin return early.
        blcakCover.SetActive(UIManager.Instance.mTutorial);
        fingerObj.SetActive(UIManager.Instance.mTutorial);
    }

    void OnDestroy()
    {
        DataRecord.GiftBuyCall -= updateFirstPay;
        DataRecord.CoinChangedCall -= OnCoinChanged;

        DataRecord.roleIDChangedCall -= UpdateChangeData;
        DataRecord.roleIDChangedCall -= OnRoleIdUp;
        DataRecord.roleLvChangedCall -= OnRoleLvUp;
        DataRecord.roleLvChangedCall -= updateAllRolePay;
        DataRecord.roleLvChangedCall -= updateSpaceRolePay;
    }
    /// <summary>
    /// Parallel arrays indexed by role id - 1. The int arrays hold animator parameter ids that are
    /// passed to SetTrigger.
    /// </summary>
    [HideInInspector]
    public Animator[] animators;
    [HideInInspector]
    public int[] comeinFirst;
    [HideInInspector]
    public int[] toMoveIdle;
    [HideInInspector]
    public int[] toStand;
    /// <summary>
    /// Plays the current role's entry trigger and its voice. The sound is picked by offsetting
    /// SoundRoleStart by roleIndex, and it is started only if it is not already playing.
    /// </summary>
    public void OnLightComin()
    {
        if (UIManager.Instance.mTutorial)
        {
            return;
        }
        if (animators[roleIndex - 1] != null)
        {
            animators[roleIndex - 1].SetTrigger(comeinFirst[roleIndex - 1]);
            if (!AudioController.Instance.IsPlaying(AudioController.AudioType.SoundRoleStart + roleIndex))
            {
                AudioController.Instance.Play(AudioController.AudioType.SoundRoleStart + roleIndex, true, true);
            }
        }
    }
    public void OnLightClose()
    {
    }
    /// <summary>
    /// Puts every role model back at x = 0 with no rotation; nothing happens while animators is
    /// null.
    /// </summary>
    private void reSetRoleShow()
    {
        if (animators != null)
        {
            for (int i = 0; i < Roles.Length; i++)
            {
                Vector3 pos = Roles[i].transform.localPosition;
                pos.x = 0;
                Roles[i].transform.localPosition = pos;
                Roles[i].transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }
    void Update()
    {
        roleIdleMoveLogic();
    }

    private void roleIdleMoveLogic()
    {
        // Roughly once per 15 seconds of real time the remainder falls under 0.1, and then about
        // one in five checks fires the idle-move trigger of a role that has an animator; every
        // frame inside that 0.1-second window rolls again, so more than one roll can pass.
        float vvv = Time.realtimeSinceStartup % 15;
        if (vvv < 0.1f)
        {
            // Random.Range with ints excludes 100, so values 81 to 99 pass: 19 chances in 100.
            if (Random.Range(0, 100) > 80 && animators[roleIndex - 1] != null)
            {
                animators[roleIndex - 1].SetTrigger(toMoveIdle[roleIndex - 1]);
            }
        }
    }
    public Vector2 lastDeltaPos;
    public Vector2 first, second;
    public void OnBeginDrag(PointerEventData eventData)
    {
        first = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// A swipe counts only when both the start and end heights fall between 15% and 70% of the
    /// screen and the horizontal move is over 20 pixels. For example, on a screen 1000 pixels tall,
    /// a swipe from (500, 300) to (400, 320) has dx = -100, so it moves leftward and calls
    /// OnRightClick.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (UIManager.Instance.mTutorial)
        {
            return;
        }
        second = eventData.position;
        lastDeltaPos = second - first;
        float r = second.y / Screen.height;
        float r1 = first.y / Screen.height;
        if (r<=0.7f && r>=0.15f && r1<=0.7f && r1 >= 0.15f  && Mathf.Abs(lastDeltaPos.x) > 20)
        {
            if (second.x < first.x) //向左翻页
            {
                OnRightClick();
            }
            else
            { //向右翻页
                OnLeftClick();
            }
        }
        first = DefaultCenterPoint;
        second = DefaultCenterPoint;
    }

    /// <summary>
    /// Plays the target role's entry trigger if it has an animator, then saves the id, updates
    /// roleIndex and lets RoleCreator place the models. nextid is not range-checked.
    /// </summary>
    void setToRole(int nextid)
    {
        if (animators[nextid - 1] != null)
        {
            animators[nextid - 1].SetTrigger(comeinFirst[nextid - 1]);
        }
        DataRecord.SetInt("RoleID", nextid);
        roleIndex = nextid;
        RoleCreator.Instance.OnStayPos(nextid);
    }

    /// <summary>
    /// Fills the info block from roleID's config. The name, grade icon, four pip rows and laser
    /// marker are each skipped when their UI reference is unset.
    /// </summary>
    public void UpdateChangeData(int roleID,bool iscurID=true)
    {
        int num = 0;
        if (iscurID)
        {
            num = DataRecord.GetRoleLevel(roleID, -1);
        }
        else
        {
            num = DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0),-1);
        }
        PlayerLevelData curdata = ConfigManager.Instance.GetPlayerData(roleID);
        if (roleProperty.roleName != null)
        {
            roleProperty.roleName.text = curdata.name;
        }
        if (roleProperty.grade_icon != null)
        {
            // The atlas is loaded again on every call, and the grade sprite is looked up by the
            // config's icon name.
            AtlasMap iconAtlas = AtlasMap.LoadAtlasMap("Atlas", "RolePick");
            Sprite gradeSprite = iconAtlas.GetSprite(curdata.gradeIcon);
            roleProperty.grade_icon.sprite = gradeSprite;
        }

        int level = curdata.getScorePropertyLv();
        if (roleProperty.scoreAdd != null)
        {
            SetProperty(level, roleProperty.scoreAdd.items);
        }
        level = curdata.getCoinPropertyLv();
        if (roleProperty.coinAdd != null)
        {
            SetProperty(level, roleProperty.coinAdd.items);
        }
        level = curdata.getItemUpPropertyLv();
        if (roleProperty.buffDelay != null)
        {
            SetProperty(level, roleProperty.buffDelay.items);
        }
        level = curdata.getLevelTimePropertyLv();
        if (roleProperty.levelTime != null)
        {
            SetProperty(level, roleProperty.levelTime.items);
        }
        level = curdata.mHaveLaser;
        if (roleProperty.LaserLight != null)
        {
            if (level > 0)
            {
                roleProperty.LaserLight.SetActive(true);
            }
            else
            {
                roleProperty.LaserLight.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Turns on the first `values` items and turns off the rest. For example, values 3 with 5 items
    /// gives 0-2 on and 3-4 off; 0 or less turns all off, and a value above the length turns all
    /// on. Only items whose state differs are touched.
    /// </summary>
    private void SetProperty(int values, GameObject[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if(values > i)
            {
                if (!items[i].activeSelf)
                {
                    items[i].SetActive(true);
                }
            }
            else
            {
                if (items[i].activeSelf)
                {
                    items[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Treats values above 1 as present: it shows the row, sets its text, moves it to pos and
    /// returns true. A value of exactly 1 counts as absent, and the row is then either hidden
    /// (forceUnenable) or given the placeholder text.
    /// </summary>
    private bool setProperty(float values, string str, Text properlab, Transform transs, Vector3 pos, bool forceUnenable = false)
    {
        if (values > 1f)
        {
            if (!transs.gameObject.activeSelf)
            {
                transs.gameObject.SetActive(true);
            }
            if (properlab != null)
            {
                properlab.text = str;
            }
            transs.localPosition = pos;
            return true;
        }
        if (forceUnenable)
        {
            if (transs.gameObject.activeSelf)
            {
                transs.gameObject.SetActive(false);
            }
        }
        else
        {
            if (properlab != null)
            {
                properlab.text = "无";
            }
        }
        return false;
    }

    /// <summary>
    /// A single shared slot: each setAnimator call overwrites it, so a pending reset always acts on
    /// the latest animator and parameter.
    /// </summary>
    AnimatorParam animatorp;
    public AnimatorParam getAnimator()
    {
        return animatorp;
    }

    /// <summary>
    /// Invoke looks up ResetAnimatorState by its string name, so renaming that method silently
    /// stops the delayed reset, which runs 0.5 s later.
    /// </summary>
    public void setAnimator(Animator animt, int param,bool isBool = true, bool isReset = true)
    {
        if (animatorp == null)
        {
            animatorp = new AnimatorParam();
        }
        animatorp._anim = animt;
        animatorp._param = param;
        animatorp.isbool = isBool;
        if (isReset)
        {
            Invoke("ResetAnimatorState", 0.5f);
        }
    }

    /// <summary>
    /// Sets the stored parameter back to its rest value: false for a bool, 0 for an int.
    /// </summary>
    void ResetAnimatorState()
    {
        if (animatorp == null)
        {
            Debug.Log("the AnimatorParam is null");
            return;
        }
        if (animatorp.isbool)
        {
            animatorp._anim.SetBool(animatorp._param, false);
        }
        else
        {
            animatorp._anim.SetInteger(animatorp._param, 0);
        }
    }

    public void RoleToAnother1()
    {
        RoleTo();
    }
    /// <summary>
    /// Falls back to role 1 when no RoleID has been stored.
    /// </summary>
    public void RoleTo()
    {
        setToRole(DataRecord.GetInt("RoleID", 1));
    }
    /// <summary>
    /// Steps forward with wraparound. With 4 roles, id 4 becomes 5 &gt; 4, which gives 1. roleIndex
    /// and the record change before RoleCreator moves the models.
    /// </summary>
    public void OnLeftClick()
    {
        int roleId = DataRecord.GetInt("RoleID", 0);
        roleId++;
        if (roleId > RoleCreator.Instance.Roles.Count)
        {
            roleId = 1;
        }
        roleIndex = roleId;
        DataRecord.SetInt("RoleID", roleId);
        RoleCreator.Instance.updateRolePos(false);
    }

    /// <summary>
    /// Steps backward with wraparound: id 1 becomes 0, which gives the role count.
    /// </summary>
    public void OnRightClick()
    {
        int roleId = DataRecord.GetInt("RoleID", 0);
        roleId--;
        if (roleId < 1)
        {
            roleId = RoleCreator.Instance.Roles.Count;
        }
        roleIndex = roleId;
        DataRecord.SetInt("RoleID", roleId);
        RoleCreator.Instance.updateRolePos(true);
    }
    /// <summary>
    /// Refuses to start for a role whose level is below 0. Otherwise it clears the endless flag,
    /// opens the mission panel and hides this one.
    /// </summary>
    public void OnClickStartGame()
    {
        if (DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1) < 0)
        {
            UIManager.Instance.ShowAlertTips("角色未购买！", false);
            return;
        }
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true, false);
        isEndlessMode = false;
        UIManager.Instance.ShowPanel("MissionPanel", 200);//开始游戏
        UIManager.Instance.HidePanel("RolePanel", false);
    }

    /// <summary>
    /// Same ownership check as normal start, but sets the endless flag and goes through the loading
    /// panel.
    /// </summary>
    public void OnClickStartUnLimitGame()
    {
        if (DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1) < 0)
        {
            UIManager.Instance.ShowAlertTips("角色未购买！", false);
            return;
        }
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true, false);
        isEndlessMode = true;
        UIManager.Instance.ShowPanel("LoadingPanel", 200);
        LoadingPanel.Instance.OnGameLoad();
        UIManager.Instance.HidePanel("RolePanel", false);
    }

    public void OnClickRoleUp()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true, false);
        UIManager.Instance.ShowPanel(RoleUpdatePanel._Name, 600); 
    }
    /// <summary>
    /// Set by OnClickRoleBuy and read only there; OnRoleLvUp uses its own local of the same name.
    /// </summary>
    private PlayerLevelData curdata;
    public void OnClickRoleBuy()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true, false);
        int lv = DataRecord.GetRoleLevel(roleIndex, -1);
        curdata = ConfigManager.Instance.GetPlayerData(roleIndex);
        // Only an unbought role goes on to buying here; lv is then -1 and lv+1 selects entry 0, the
        // purchase price.
        if (lv >= 0)
        {
            UIManager.Instance.ShowAlertTips("已购买！", false);
            return;
        }
        priceAndType price = curdata.UpdateLvPrice[lv+1];
        if (price.type != ItemCostType.rmb)
        {
            // A coin price spends gold, and any other non-rmb price spends diamonds. The purchase
            // completes only when Cost returns true; a false result ends the click with no further
            // action.
            if (DataRecord.Cost(price.type == ItemCostType.coin ? ItemType.金币 : ItemType.钻石, (int)price.price, ItemType.None))
            {
                OnPayCallBack((ChargeID)curdata.mPayID, true, null);
            }
        }
        else
        {
            // rmb prices go through PaymentManager, which reports back via OnPayCallBack with its
            // success flag.
            PaymentManager.Instance.StartPayment((ChargeID)curdata.mPayID, OnPayCallBack, null);
        }
    }

    /// <summary>
    /// Ownership is written for whatever roleIndex is current when the callback runs.
    /// </summary>
    private void OnPayCallBack(ChargeID id, bool isSuccess, object data)
    {
        if (isSuccess)
        {
            DataRecord.SetRoleLevel(roleIndex, 0);
            AudioController.Instance.Play(AudioController.AudioType.yx_levelup, true, false);
            // Switching the effect off before on makes it re-enable even when it is already
            // active, so its enable-time behaviour runs again.
            buyEff.SetActive(false);
            buyEff.SetActive(true);
        }
    }

    public void OnClickStore()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true, false);
        UIManager.Instance.ShowPanel("ShopPanel", 1000);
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
    /// Hides every panel before opening the main loading panel, so this panel closes as well.
    /// </summary>
    public void OnClose()
    {
        UIManager.Instance.HideAllPanel();
        UIManager.Instance.ShowPanel("LoadingPanelMain", 0);
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true, false);
    }
}
/// <summary>
/// Serialized groups of UI references for the role info block; UpdateChangeData skips any that are
/// null.
/// </summary>
[System.Serializable]
public class RoleProperty
{
    public Text roleName;
    public Image grade_icon;
    public propertyItem scoreAdd;
    public propertyItem coinAdd;
    public propertyItem levelTime;
    public propertyItem buffDelay;
    public GameObject LaserLight;

}
/// <summary>
/// One property shown as a row of pip objects; SetProperty lights the first n.
/// </summary>
[System.Serializable]
public class propertyItem
{
    public GameObject[] items;
}

/// <summary>
/// One animator parameter to be reset later; isbool decides whether SetBool(false) or SetInteger(0)
/// is used.
/// </summary>
[System.Serializable]
public class AnimatorParam
{
    public Animator _anim;
    public int _param;
    public string _paramstr;
    public bool isbool;
}
