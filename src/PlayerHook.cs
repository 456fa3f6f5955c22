/*
 * Drives a swinging grab hook. Each fixed step, unless the game is over, paused or logicPause is
 * set, it swings hookParent between plus and minus maxAngleLimit/2, lowers the hook during a
 * catch, or reels it back; it then stretches the rope image and counts down the buff timers.
 * Update turns a click or touch into CatchStart; CatchEnd switches to reeling back, and
 * SetCatchBackData records the held object, its score and its pull speed. When the hook gets home,
 * ExecuteCatchEnd destroys the object, pays the score, updates the combo and may open a chest.
 * Init must run first, because it caches the origin, the canvas, limitY and roleConfig.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// 钩子角度变化，抓取物品
/// </summary>
public class PlayerHook : MonoBehaviour
{
    [DortanorInspectorLabel("钩子父对象")]
    public GameObject hookParent;
    /// <summary>
    /// OnCheckChangeItem uses the first pair whose item1 occurs anywhere in the caught object's
    /// name.
    /// </summary>
    public changeItem[] ChangeItemList;

    private float angleLimit;
    [DortanorInspectorLabel("钩子对象")]
    public GameObject hook;
    [HideInInspector]
    public bool isCatch;
    [HideInInspector]
    public bool isCatchBack;
    /// <summary>
    /// Remaining descent time before a throw gives up; it is reset to catchTime by Init and
    /// CatchEnd.
    /// </summary>
    private float mCatchDuration;
    private Vector3 hookOrginPos;
    /// <summary>
    /// Score of the held object, set by SetCatchBackData or SetChangeToGold and paid out when the
    /// hook gets home.
    /// </summary>
    private int mScoreTemp;
    private GameObject catchObj = null;
    [DortanorInspectorLabel("抓取位置")]
    public Transform catchPos;
    private Canvas canvas;
    private int mComboNum;
    /// <summary>
    /// Set by CatchEnd to !noItem; the timeout path passes noItem true, so a throw that hits
    /// nothing breaks the combo.
    /// </summary>
    private bool isCombom;

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one others reach.
    /// </summary>
    public static PlayerHook Instance; 
    //角速度
    private float mAngleSpeed = 10f;
    [DortanorInspectorLabel("角速度最小值")]
    public int angleMinValue = 1;
    [DortanorInspectorLabel("角速度初始值")]
    public int angleOrginValue = 5;
    [DortanorInspectorLabel("最大限制角度")]
    public float maxAngleLimit = 180f;
    [DortanorInspectorLabel("与最低点角速度差")]
    public float angleSpeedInc = 0.01f;
    private float mAngleSpeedInc = 0.01f;
    /// <summary>
    /// +1 or -1; it multiplies the rotation step and flips at each swing edge.
    /// </summary>
    private float direction = 1;

    [DortanorInspectorLabel("抓取速度")]
    public float catchSpeed = 5;
    [DortanorInspectorLabel("回归速度")]
    public float backSpeedOrgin = 10;
    private float mBackSpeed = 10;
    [DortanorInspectorLabel("抓取最大时间")]
    public float catchTime = 3;

    [DortanorInspectorLabel("激光对象")]
    public GameObject laserObj;
    private bool isLaser = false;
    private float mLaserDuration;

    private bool isSpeedUp = false;
    private float mBackSpeedUpDuration;

    private bool doubleScore = false;
    private float mDoubleScoreDuration;

    [HideInInspector]
    public bool isIgnoreTrash = false;
    private float mIgnoreTrashDuration;

    public bool isChangeItem = false;
    private float mChangeItemDuration;

    [DortanorInspectorLabel("绳子对象")]
    public Image line;
    /// <summary>
    /// The y at which reeling counts as home: one reel step below the origin. Example: origin y 0,
    /// backSpeed 10, canvas scale 0.01 and fixedDeltaTime 0.02 give -0.002.
    /// </summary>
    private float limitY;
    /// <summary>
    /// The rope fill recorded at Init; Reset treats a positive value as proof that Init has run.
    /// </summary>
    private float _lineInitLength;

    #region property
    public float angleSpeed
    {
        set
        {
            // A value below angleMinValue is dropped and the old speed is kept. Example: with a
            // minimum of 1, a request for 0.95 leaves the speed at, say, 1.05.
            if (value < angleMinValue)
            {
                return;
            }
            mAngleSpeed = value;
        }
        get
        {
            return mAngleSpeed;
        }
    }

    public float backSpeed
    {
        set
        {
            mBackSpeed = value;
        }
        get
        {
            // With the honey buff active and an object held, the speed comes from level 0 of
            // SpeedLevelManager. mBackSpeed is left alone, so the object's own pull speed returns
            // when the buff ends.
            if (isSpeedUp && catchObj != null)
            {
                return SpeedLevelManager.Instance.GetSpeedByLevel(0);
            }
            return mBackSpeed;
        }
    }

    public int comboNum
    {
        get
        {
            return mComboNum;
        }
    }

    public float laserDuration
    {
        set
        {
            // The buff display starts only when the timer goes from negative (inactive) to
            // positive; extending a running timer does not restart it. The other four timers below
            // follow the same rule.
            if (mLaserDuration < 0 && value > 0)
            {
                PlayerBuff.instance.StartBuff(BuffType.激光);
            }
            mLaserDuration = value;
        }
        get
        {
            return mLaserDuration;
        }
    }

    public float backSpeedUpDuration
    {
        set
        {

            if (mBackSpeedUpDuration < 0 && value > 0)
            {
                PlayerBuff.instance.StartBuff(BuffType.蜂蜜);
            }
            mBackSpeedUpDuration = value;
        }
        get
        {
            return mBackSpeedUpDuration;
        }
    }

    public float doubleScoreDuration
    {
        set
        {

            if (mDoubleScoreDuration < 0 && value > 0)
            {
                PlayerBuff.instance.StartBuff(BuffType.幸运草);
            }
            mDoubleScoreDuration = value;
        }
        get
        {
            return mDoubleScoreDuration;
        }
    }

    public float ignoreTrashDuration
    {
        set
        {

            if (mIgnoreTrashDuration < 0 && value > 0)
            {
                PlayerBuff.instance.StartBuff(BuffType.钻头);
            }
            mIgnoreTrashDuration = value;
        }
        get
        {
            return mIgnoreTrashDuration;
        }
    }

    public float changeItemDuration
    {
        set
        {

            if (mChangeItemDuration < 0 && value > 0)
            {
                PlayerBuff.instance.StartBuff(BuffType.点金手);
            }
            mChangeItemDuration = value;
        }
        get
        {
            return mChangeItemDuration;
        }
    }
    #endregion

    void Awake()
    {
        Instance = this;
    }
    
	void Start ()
	{
        Init();
	}

    public void Init()
    {
        hookOrginPos = hook.transform.localPosition;
        mCatchDuration = catchTime;
        angleSpeed = angleOrginValue;
        mAngleSpeedInc = angleSpeedInc;
        mComboNum = 0;
        mScoreTemp = 0;
        backSpeed = backSpeedOrgin;
        catchObj = null;
        isCatch = false;
        isCatchBack = false;
        if (maxAngleLimit != 0)
        {
            // Starts the swing at one edge. Example: 180 gives z = 270. A limit of 0 leaves the
            // current rotation as it is.
            hookParent.transform.eulerAngles = new Vector3(0, 0, 360 - maxAngleLimit / 2);
        }
        isLaser = false;
        // Setting -1 through the property marks the buff as inactive without starting it, so the
        // next positive value starts the display.
        laserDuration = -1;
        isSpeedUp = false;
        backSpeedUpDuration = -1;
        doubleScore = false;
        doubleScoreDuration = -1;
        isIgnoreTrash = false;
        ignoreTrashDuration = -1;
        isChangeItem = false;
        changeItemDuration = -1;

        if (canvas == null)
        {
            // Looked up once. Its x scale converts speeds into world units in ExcuteCatch,
            // ExecuteCatchEnd and limitY.
            canvas = GetComponentInParent<Canvas>();
        }
        limitY = hookOrginPos.y - backSpeed * canvas.transform.localScale.x * Time.fixedDeltaTime;
        _lineInitLength = line.fillAmount;
        isCombom = false;

        if (laserObj != null)
        {
            laserObj.SetActive(false);
        }
        logicPause = false;

        // roleConfig is loaded only when RoleRelatePanel exists. The buff setters and the payout
        // index into it whatever the case.
        if (RoleRelatePanel.Instance != null)
        {
            int roleId = DataRecord.GetInt("RoleID", 0);
            roleConfig = ConfigManager.Instance.GetPlayerData(roleId);

            if (roleConfig.HaveLaser)
            {
                // A role with HaveLaser gets a 999-second laser without the buff sound.
                SetLaser(999, false);
            }
        }
    }

    public void Reset()
    {
        // Restores the hook and rope only if Init recorded a positive rope fill.
        if (_lineInitLength > 0)
        {
            hook.transform.localPosition = hookOrginPos;
            line.fillAmount = _lineInitLength;
        }
        isCombom = false;
        mComboNum = 0;
        mScoreTemp = 0;
        catchObj = null;
        isCanOperation = false;
    }

	void FixedUpdate ()
	{
        if (GameManager.Instance == null)
        {
            return;
        }

        if (!GameManager.Instance.IsGameOver && !GameManager.Instance.IsPaused && !logicPause)
        {
            angleLimit = maxAngleLimit / 2f;
            //物体跟随抓取绳索
            if (catchObj != null)
            {
                // The held object is moved onto catchPos each step, offset by 0.1 on z.
                catchObj.transform.position = new Vector3(catchPos.transform.position.x, catchPos.transform.position.y, catchPos.transform.position.z + 0.1f);
            }
            //计算物体的下降和上升
            if (!isCatch && !isCatchBack)
            {
                ExcuteRotate();
            }
            else if (mCatchDuration > 0 && isCatch)
            {
                mCatchDuration -= Time.fixedDeltaTime;
                // On timeout CatchEnd switches to reeling back, but ExcuteCatch still moves the
                // hook one more step down in this same step.
                if (mCatchDuration < 0)
                {
                    CatchEnd(true, true);
                }
                ExcuteCatch();
            }
            else if (isCatchBack)
            {
                ExecuteCatchEnd();
            }

            // The rope grows with the hook's distance from its origin, measured in rect heights.
            // Example: an initial fill of 0.1, a distance of 50 and a height of 500 give 0.2.
            line.fillAmount = _lineInitLength + Mathf.Abs(hookOrginPos.y - hook.transform.localPosition.y) / line.rectTransform.rect.height;
            // Buff timers tick only while the logic runs, so pausing or a bomb freezes them.
            ExcuteSpeed();
            ExcuteThrogh();
            ExcuteLaser();
            ExcuteChangeToGold();
            ExcuteDoubleScore();
        }
        else if (GameManager.Instance.IsGameOver)
        {
            // Runs each fixed step while the game is over, keeping the hook at rest.
            Reset();
        }
	}

    void Update()
    {
        // Input is ignored during game over, pause, logicPause or the tutorial.
        if (GameManager.Instance.IsGameOver || GameManager.Instance.IsPaused || logicPause || UIManager.Instance.mTutorial)
        {
            return;
        }
        // Keyboard shortcuts work only in the Windows editor: down throws the hook, up uses a
        // bomb.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.DownArrow) && !isCatch && !isCatchBack)
            {
                CatchStart(true);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                OnBomb();
            }
        }
        // A mouse press or a first touch throws the hook only when it is idle and EventSystem has
        // no selected object.
        if (Input.GetMouseButtonDown(0) ||
            (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (isCatch || isCatchBack)
            {
                return;
            }
            if (EventSystem.current.currentSelectedGameObject == null)
            {
                CatchStart(true);
                DortanorLog.Log("当前没有触摸在UI上");
            }
            else
            {
                DortanorLog.Log("当前触摸在UI上");
            }
        }
    }

    private void ExcuteRotate()
    {
        float angleZ = Mathf.Abs(hookParent.transform.eulerAngles.z);
        // z in (limit, 180) is past the positive edge, so the swing turns back; z in (180,
        // 360-limit) is past the negative edge. Example: limit 90 with z 91 gives -1, and z 269
        // gives +1.
        if (angleZ > angleLimit && angleZ < 180)
        {
            direction = -1;
            mAngleSpeedInc = angleSpeedInc;
        }
        else if (angleZ < 360 - angleLimit && angleZ > 180)
        {
            direction = 1;
            mAngleSpeedInc = angleSpeedInc;
        }
        // Inside the band, speed rises while moving toward z 0 and falls while moving away, so the
        // swing is fastest at the bottom.
        if (angleZ > 0 && angleZ < angleLimit)
        {
            if (direction == -1)
            {
                angleSpeed = mAngleSpeed + calulateSpeeed(angleOrginValue, angleOrginValue + mAngleSpeedInc) * Time.fixedDeltaTime;
            }
            else
            {
                angleSpeed = mAngleSpeed - calulateSpeeed(angleOrginValue, angleOrginValue + mAngleSpeedInc) * Time.fixedDeltaTime;
            }
        }
        else if (angleZ < 360 && angleZ > 360 - angleLimit)
        {
            if (direction == 1)
            {
                angleSpeed = mAngleSpeed + calulateSpeeed(angleOrginValue, angleOrginValue + mAngleSpeedInc) * Time.fixedDeltaTime;
            }
            else
            {
                angleSpeed = mAngleSpeed - calulateSpeeed(angleOrginValue, angleOrginValue + mAngleSpeedInc) * Time.fixedDeltaTime;
            }
        }
        hookParent.transform.Rotate(0, 0, angleSpeed * direction * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Example: v0 5, v1 5.01 and a limit of 180 give 0.01 + 10.01/180 ≈ 0.0656. ExcuteRotate
    /// multiplies this by fixedDeltaTime, about 0.0013 per step.
    /// </summary>
    private float calulateSpeeed(float v0, float v1)
    {
        return (v1 - v0) + (v0 + v1) / maxAngleLimit;
    }

    private void ExcuteCatch()
    {
        // Translate defaults to Space.Self, so the hook moves along its own down axis, which
        // follows the swing angle.
        hook.transform.Translate(new Vector3(0, -catchSpeed * canvas.transform.localScale.x * Time.fixedDeltaTime, 0));
    }

    private void ExecuteCatchEnd()
    {
        if (hook.transform.localPosition.y < limitY)
        {
            hook.transform.Translate(new Vector3(0, backSpeed * canvas.transform.localScale.x * Time.fixedDeltaTime, 0));
        }
        else
        {
            // Snaps to the origin on overshoot, so the next throw starts from the same spot.
            if (hook.transform.localPosition.y > limitY)
            {
                hook.transform.localPosition = hookOrginPos;
            }
            isCatch = false;
            isCatchBack = false;
            if (catchObj != null)
            {
                Destroy(catchObj);
                if (doubleScore)
                {
                    // Doubling is applied before both the tip and UpdateScore see the score.
                    mScoreTemp *= 2;
                }
                // The role bonus is ScoreUp at the role's level, truncated to int. Example: score
                // 100 and ScoreUp 0.2 show 120 and call UpdateScore(100, 20).
                GamerunPanel.instance.ShowScoreTips(mScoreTemp + (int)(mScoreTemp * roleConfig.ScoreUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)]));
                GameManager.Instance.UpdateScore(mScoreTemp, (int)(mScoreTemp * roleConfig.ScoreUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)]));
                AudioController.Instance.Play(AudioController.AudioType.yx_hdjf);
                Player.Instance.SetPlayerStatus(PlayerStatus.得分);
            }
            else
            {
                Player.Instance.SetPlayerStatus(PlayerStatus.抓空);
            }
            // A catch with an item extends the combo. A miss after a run of 2 or more shows the
            // fail tip; any other miss resets the combo silently.
            if (isCombom)
            {
                mComboNum++;
            }
            else if (mComboNum > 1 && !isCombom)
            {
                GamerunPanel.instance.ShowComboFailTips();
                mComboNum = 0;
            }
            else
            {
                mComboNum = 0;
            }
            GamerunPanel.instance.SetComboCount(mComboNum);
            GamerunPanel.instance.UpdateComboBar(mComboNum, GameManager.Instance.GetMaxComboNum());
            int finishRewardId = GameManager.Instance.IsFinishCombo(mComboNum);
            // A non-negative id from IsFinishCombo opens that reward chest.
            if (finishRewardId >= 0)
            {
                ChestController.instance.initChest(finishRewardId);
                GamerunPanel.instance.ShowComboRewardTips(finishRewardId);
                GamerunPanel.instance.ComboChestOpen(finishRewardId);
            }
            AudioController.Instance.StopMusic(AudioController.AudioType.yx_gzs);
        }
    }

    private void ExcuteThrogh()
    {
        // Each buff ticks the same way: while its flag is set and its timer is positive, the timer
        // counts down; once the timer drops below zero, the flag clears.
        if (isIgnoreTrash && ignoreTrashDuration > 0)
        {
            ignoreTrashDuration -= Time.fixedDeltaTime;
        }
        else if (isIgnoreTrash && ignoreTrashDuration < 0)
        {
            isIgnoreTrash = false;
        }
    }

    private void ExcuteSpeed()
    {
        if (isSpeedUp && backSpeedUpDuration > 0)
        {
            backSpeedUpDuration -= Time.fixedDeltaTime;
        }
        else if (isSpeedUp && backSpeedUpDuration < 0)
        {
            isSpeedUp = false;
        }
    }

    private void ExcuteLaser()
    {
        if (isLaser && laserDuration > 0)
        {
            laserDuration -= Time.fixedDeltaTime;
        }
        else if (isLaser && laserDuration < 0)
        {
            isLaser = false;
        }
        if (laserObj == null)
        {
            return;
        }
        // The laser object is toggled only when its state differs from isLaser.
        if (laserObj.activeSelf != isLaser)
        {
            laserObj.SetActive(isLaser);
        }
    }

    private void ExcuteChangeToGold()
    {
        if (isChangeItem && changeItemDuration > 0)
        {
            changeItemDuration -= Time.fixedDeltaTime;
        }
        else if (isChangeItem && changeItemDuration < 0)
        {
            isChangeItem = false;
        }
    }

    private void ExcuteDoubleScore()
    {
        if (doubleScore && doubleScoreDuration > 0)
        {
            doubleScoreDuration -= Time.fixedDeltaTime;
        }
        else if (doubleScore && doubleScoreDuration < 0)
        {
            doubleScore = false;
        }
    }

    public void SetCatchBackData(GameObject _mCatchObj)
    {
        int score = 0;
        int speed = 0;
        // 点金手状态
        if (isChangeItem)
        {
            GameObject obj = OnCheckChangeItem(_mCatchObj.name);
            if (obj != null)
            {
                obj.transform.SetParent(_mCatchObj.transform.parent);
            }
            catchObj = obj;
        }
        if (catchObj != null)
        {
            Destroy(_mCatchObj);
            GameManager.Instance.AddPickableLeft(1);
        }
        else
        {
            catchObj = _mCatchObj;
        }

        Pickable pick = catchObj.GetComponent<Pickable>();
        score = pick._pickableData._scoreFinal;
        speed = (int)pick.GetPullSpeed();
        // The back speed becomes the object's pull speed truncated to int. isCatch clears here,
        // but reeling back begins only when CatchEnd sets isCatchBack.
        backSpeed = speed;
        mScoreTemp = score;
        isCatch = false;
        // The flag is set on the touched object even when a replacement took its place.
        if (_mCatchObj.GetComponent<ScenesItemEffect>() != null)
        {
            _mCatchObj.GetComponent<ScenesItemEffect>().isCatched = true;
        }
        GameObject effect = SpawnPool.Instance.ShowPoolItem(prefabType.抓取特效).gameObject;
        effect.transform.position =
            UIManager.transformPosition(UIManager.transfromType.从Game到UI, catchPos.transform.position);
        effect.GetComponent<Animator>().SetTrigger("PaTrigger");
        if (UIManager.Instance.mTutorial)
        {
            GamerunPanel.instance.ShowTutorial();
        }
    }

    public GameObject OnCheckChangeItem(string name)
    {
        string objRes = null;
        for (int i = 0; i < ChangeItemList.Length; i++)
        {
            if (name.Contains(ChangeItemList[i].item1))
            {
                objRes = ChangeItemList[i].item2;
                break;
            }
        }

        if (objRes != null)
        {
            // The replacement prefab is loaded from Resources under "items/", placed at catchPos,
            // and its score and gold are rolled between its min and max.
            GameObject item = Resources.Load("items/" + objRes) as GameObject;
            GameObject itemObj = Instantiate(item, catchPos.position, Quaternion.identity);
            Pickable itemPick = itemObj.GetComponent<Pickable>();
            itemPick._pickableData._scoreFinal = UnityEngine.Random.Range(itemPick._pickableData._scoreMin, itemPick._pickableData._scoreMax);
            itemPick._pickableData._goldFinal = UnityEngine.Random.Range(itemPick._pickableData._goldMin, itemPick._pickableData._goldMax);
            return itemObj;
        }
        return null;
    }

    public void CatchStart(bool flag)
    {
        isCatch = flag;
        Player.Instance.SetPlayerStatus(PlayerStatus.下钩);
        AudioController.Instance.Play(AudioController.AudioType.yx_gzf);
    }

    public void CatchEnd(bool flag,bool noItem = false)
    {
        // With flag false, nothing changes. With no object held, the reel uses the base back
        // speed; the speed then picks the fast (over 100) or slow pulling pose.
        if (flag)
        {
            isCatchBack = true;
            mCatchDuration = catchTime;
            isCatch = false;
            if (catchObj == null)
            {
                backSpeed = backSpeedOrgin;
            }
            isCombom = !noItem;
            if (backSpeed > 100)
            {
                Player.Instance.SetPlayerStatus(PlayerStatus.抓回快);
            }
            else
            {
                Player.Instance.SetPlayerStatus(PlayerStatus.抓回慢);
            }
            AudioController.Instance.Stop(AudioController.AudioType.yx_gzf);
            AudioController.Instance.PlayMusic(AudioController.AudioType.yx_gzs);
        }
    }

    /// <summary>
    /// A bomb only works while reeling in a held ordinary item (trash or treasure, not a prop);
    /// logicPause stops both a second bomb and the game logic until the coroutine ends.
    /// </summary>
    public void OnBomb()  //使用炸弹
    {
        if (!isCatchBack || catchObj == null || (catchObj.GetComponent<Pickable>()._pickableData._type >= PickableType.可穿透道具))
        {
            return;
        }
        if (logicPause)
        {
            return;
        }
        logicPause = true;
        // One bomb is taken from the record before the effect plays.
        DataRecord.AddItem(ItemType.炸弹, -1);
        GamerunPanel.instance.UpdateItemNum();
        StartCoroutine(Bomb());
    }

    /// <summary>
    /// The projectile flies from the hook's pivot to the hook; 0.2 s later the explosion appears
    /// there. The score is paid without doubling or role bonus, the object is destroyed and reeling
    /// goes on at base speed. As nothing is then held, the return ends as an empty grab. logicPause
    /// freezes the hook during the wait.
    /// </summary>
    private IEnumerator Bomb()
    {
        GameObject obj = SpawnPool.Instance.ShowPoolItem(prefabType.炸弹特效图片).gameObject;
        obj.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI, hookParent.transform.position);
        obj.GetComponent<PoolItem>().setMoveTarget(UIManager.transformPosition(UIManager.transfromType.从Game到UI, hook.transform.position), 25, false);
        yield return new WaitForSeconds(0.2f);
        obj = SpawnPool.Instance.ShowPoolItem(prefabType.炸弹特效动画).gameObject;
        obj.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI, hook.transform.position);
        backSpeed = backSpeedOrgin;
        obj = SpawnPool.Instance.ShowPoolItem(prefabType.得分数字).gameObject;
        obj.GetComponentInChildren<Text>().text = "+" + mScoreTemp;
        obj.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI, hook.transform.position);
        GameManager.Instance.UpdateScore(mScoreTemp, 0);
        AudioController.Instance.Play(AudioController.AudioType.yx_hdjf);
        logicPause = false;
        Destroy(catchObj);
        AudioController.Instance.Play(AudioController.AudioType.yx_zhakuang);
        logicPause = false;
    }

    public void OnLuckyClover()
    {
        // 15 seconds plus the role's ItemUp.
        SetDoubleScore(15);
    }

    public void OnHoneyPot()
    {
        SetDoubleSpeed(15);
    }

    /// <summary>
    /// 钻头
    /// </summary>
    public void SetThrogh(float time)
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_buff);
        isIgnoreTrash = true;
        // The duration is overwritten, not added to: time plus ItemUp at the role's level.
        ignoreTrashDuration = time + roleConfig.ItemUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)];
    }

    /// <summary>
    /// 蜂蜜
    /// </summary>
    public void SetDoubleSpeed(float time)
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_buff);
        isSpeedUp = true;
        backSpeedUpDuration = time + roleConfig.ItemUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)];
    }

    /// <summary>
    /// 激光标签
    /// </summary>
    /// <param name="time">时间</param>
    public void SetLaser(float time, bool playSound = true)
    {
        if (playSound)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_buff);
        }
        isLaser = true;
        // A laser is replaced only by a longer one, so a shorter grant never cuts a running laser.
        if (mLaserDuration < time)
        {
            laserDuration = time + roleConfig.ItemUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), 1)];
        }
    }

    /// <summary>
    /// 点金手
    /// </summary>
    public void SetChangeToGold(float time)
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_buff);
        isChangeItem = true;
        changeItemDuration = time + roleConfig.ItemUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)];
        // Gold-hand also converts an object already held. DestroyImmediate removes the old one at
        // once, and the score and pull speed are refreshed from whichever object remains.
        if (catchObj != null)
        {
            GameObject obj = OnCheckChangeItem(catchObj.name);
            if (obj != null)
            {
                obj.transform.SetParent(catchObj.transform.parent);
            }
            if (obj != null)
            {
                DestroyImmediate(catchObj);
                GameManager.Instance.AddPickableLeft(1);
                catchObj = obj;
            }
            mScoreTemp = catchObj.GetComponent<Pickable>()._pickableData._scoreFinal;
            backSpeed = catchObj.GetComponent<Pickable>().GetPullSpeed();
        }
    }

    public void SetDoubleScore(float time)
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_buff);
        doubleScore = true;
        doubleScoreDuration = time + roleConfig.ItemUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)];
    }

    /// <summary>
    /// Set by OnBomb until the bomb coroutine ends; it halts FixedUpdate logic and input.
    /// </summary>
    public bool logicPause = false;
    public PlayerLevelData roleConfig;

    public bool isCanOperation;
}

/// <summary>
/// One before-to-after pair for the gold-hand buff: item1 is matched against object names, and
/// item2 names the prefab under Resources/items.
/// </summary>
[Serializable]
public class changeItem
{
    [DortanorInspectorLabel("变换前")]
    public string item1;
    [DortanorInspectorLabel("变换后")]
    public string item2;
}
