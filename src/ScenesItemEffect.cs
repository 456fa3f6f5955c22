/*
 * Gives a pickable scene item its special behaviour when the player hook catches it, with the
 * behaviour chosen by type: bomb, magnet, gear, light, spray, wire, snake and several bubble
 * power-ups. Init prepares per-type state and setEffect fires the type's action. FixedUpdate then
 * drives the ongoing parts, such as magnet pulling, gear movement, spray cycling and light
 * fade-in, but only while the game is neither over nor paused. Affected neighbours are gathered
 * from objects under the same parent into effectObjList, and their sprites into spriteList.
 * InteractionList, indexed by a neighbour's type, decides whether that neighbour runs its own
 * effect (是), is destroyed (否) or is ignored (无).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;


public class ScenesItemEffect : MonoBehaviour
{
    [HideInInspector]
    public Pickable pa;
    [DortanorInspectorLabel("类型")]
    public scenesItemType type;
    [DortanorInspectorLabel("爆炸特效")]
    public GameObject bombEffect;
    public ItemMoveData moveData;
    [DortanorInspectorLabel("可被攻击次数")]
    public float hp;
    private GameObject prepareDestoryObj;
    [HideInInspector]
    private bool isPauseMove;
    [HideInInspector]
    public bool isCanThrough;
    [HideInInspector]
    public bool isCatched;
    private bool isSpray;
    [DortanorInspectorLabel("范围")]
    public float bombRange = 10;
    [DortanorInspectorLabel("穿透时间")]
    public float throghTime = 5;
    [DortanorInspectorLabel("吸附速度")]
    public float mangnetSpeed = 50;
    [DortanorInspectorLabel("喷雾器对象")]
    public GameObject sprayPrefab;
    private GameObject sprayObj;
    [DortanorInspectorLabel("电线消除方向")]
    public moveDerection wireDerection = moveDerection.横向;
    [HideInInspector]
    public List<GameObject> effectObjList = new List<GameObject>();
    /// <summary>
    /// Running total of _scoreFinal over the gathered items. When pulling ends it becomes the
    /// magnet's own score.
    /// </summary>
    private int mangnetScore;
    private bool isActive;
    [DortanorInspectorLabel("灯光光晕")]
    public GameObject haloObj;
    [DortanorInspectorLabel("齿轮图片")]
    public GameObject gearIcon;
    [DortanorInspectorLabel("齿轮特效")]
    public GameObject gearEffect;
    /// <summary>
    /// Seconds a gear stays still, with gearEffect shown, before it starts moving. A catch reloads
    /// it from moveData.pauseTime.
    /// </summary>
    private float pauseTime = 5;
    /// <summary>
    /// Countdown of the current spray phase. Init sets it to 0, so the first OnSpray flips isSpray
    /// on immediately and starts a 5 second phase.
    /// </summary>
    private float sprayDuration = 5;
    private List<SpriteRenderer> spriteList = new List<SpriteRenderer>();
    [HideInInspector]
    public List<interactionType> mInteractionList = new List<interactionType>();

    public List<interactionType> InteractionList
    {
        // Pads mInteractionList with 无 up to scenesItemType.Max_Cnt, so indexing by any item type
        // stays in range. For example, 3 entries with Max_Cnt 10 gain 7 entries of 无.
        get
        {
            int maxtype = (int)scenesItemType.Max_Cnt;
            if (mInteractionList.Count < maxtype)
            {
                int missing = maxtype - mInteractionList.Count;
                for (int i = 0; i < missing; i++)
                {
                    mInteractionList.Add(interactionType.无);
                }
            }
            return mInteractionList;
        }
        set
        {
            mInteractionList = value;
        }
    }


    void Awake()
    {
    }

    void Start()
    {
        // Outside edit mode Start does not call Init, so Init must run some other way before
        // FixedUpdate relies on pa, sprayObj and the gear state.
        if (UIManager.Instance.mEditMode)
            Init();
    }

    public void Init()
    {
        pa = gameObject.GetComponent<Pickable>();
        if (type == scenesItemType.灯光)
        {
            // A light starts with its in-range neighbours deactivated and their sprites at zero
            // alpha. They reappear only after the light is caught.
            OnSetOtherItemVisable(false);
            haloObj.SetActive(false);
        }
        if (type == scenesItemType.齿轮 && moveData != null)
        {
            // A gear with move data starts paused. The kinematic Rigidbody2D lets it receive
            // OnTriggerEnter2D while it is moved by setting its transform.
            isPauseMove = true;
            gearEffect.SetActive(false);
            gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        }
        if (type == scenesItemType.喷雾器)
        {
            if (sprayPrefab == null)
                DortanorLog.Error("没有喷雾器对象");
            sprayObj = Instantiate(sprayPrefab, transform.position, Quaternion.identity);
            // The spray object is a sibling, not a child, so OnDestroy removes it explicitly.
            sprayObj.transform.SetParent(transform.parent);
            sprayObj.transform.SetAsLastSibling();
            sprayObj.transform.localScale = Vector3.one;
            sprayObj.SetActive(false);
            sprayDuration = 0;
        }
        isActive = false;
    }

    void FixedUpdate()
    {
        //  游戏暂停暂不执行操作
        if (GameManager.Instance == null || GameManager.Instance.IsGameOver || GameManager.Instance.IsPaused)
            return;
        //  吸磁石吸收道具
        if (type == scenesItemType.吸铁石 && isActive && !isCanThrough)
        {
            // After a catch the magnet pulls every fixed step until OnMangnet empties its list and
            // sets isCanThrough.
            OnMangnet();
        }
        //  是否可移动并且为齿轮时移动暂停
        if (isCanMove() && moveData != null)
        {
            // isCanMove accepts gears and snakes, but OnMove still returns at once unless
            // moveData.autoMove is on and the item has not been caught.
            OnMove();
        }
        //  喷雾器
        if (type == scenesItemType.喷雾器)
        {
            OnSpray();
        }
        //  灯光
        if (type == scenesItemType.灯光 && isCanThrough)
        {
            // After a light is caught, this fades its neighbours back in a little each step until
            // both lists have drained.
            if (effectObjList.Count > 0 || spriteList.Count > 0)
                OnSetOtherItemVisable(true);
        }
    }
    /// <summary>
    /// 气泡爆炸
    /// </summary>
    private void BubbleBlowup()
    {
        // Hides the item's own sprite and triggers the "blowup" animation on an optional child
        // named "qipao". Every caller then destroys the item after 0.3 s, so the pop has that long
        // to play.
        transform.GetComponent<SpriteRenderer>().enabled = false;
        Transform subTransform = transform.FindChild("qipao");
        if (subTransform != null)
        {
            Animator anim = subTransform.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetTrigger("blowup");
            }
        }
    }
    /// <summary>
    /// 捕捉后功能触发
    /// </summary>
    public void setEffect()
    {
        // Once isCanThrough is set, the item's effect is spent and any further catch does nothing.
        // Every branch ends the hook's catch, either directly or through OnCatch.
        if (isCanThrough)
            return;
        if (type == scenesItemType.喷雾器)
        {
            Destroy(sprayObj);
            AudioController.Instance.Stop(AudioController.AudioType.yx_pwq);
            // Restores full alpha on every sprite the spray faded. Destroyed entries are dropped,
            // and i-- keeps the index on the entry that slid into the removed slot.
            for (int i = 0; i < spriteList.Count; i++)
            {
                if (spriteList[i] == null)
                {
                    spriteList.RemoveAt(i);
                    i--;
                    continue;
                }
                if (spriteList[i].color.a != 1)
                    spriteList[i].color = new Color(1, 1, 1, 1);
            }
            OnCatch();
        }
        else if (type == scenesItemType.普通蛇)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_shebz);
            OnCatch();
            this.gameObject.isStatic = true;
            Animator m_animator = this.GetComponent<Animator>();
            if (m_animator != null)
            {
                m_animator.SetTrigger("Caught");
            }
        }
        else if (type == scenesItemType.灯光)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_deng);
            PlayerHook.Instance.CatchEnd(true);
            if (!haloObj.activeSelf)
                haloObj.SetActive(true);
            isCanThrough = true;
        }
        else if (type == scenesItemType.齿轮)
        {
            // The caught gear becomes see-through: its pickable type changes to 可穿透道具, it moves
            // automatically after a fresh pause, and isActive lets OnTriggerEnter2D act on
            // whatever it touches.
            isCanThrough = true;
            isActive = true;
            moveData.autoMove = true;
            pauseTime = moveData.pauseTime;
            isPauseMove = true;
            PlayerHook.Instance.CatchEnd(true);
            pa._pickableData._type = PickableType.可穿透道具;
            AudioController.Instance.Play(AudioController.AudioType.yx_juchi);
        }
        else if (type == scenesItemType.电线)
        {
            OnWire();
            isCanThrough = true;
            AudioController.Instance.Play(AudioController.AudioType.yx_dianxian);
            PlayerHook.Instance.CatchEnd(true);
        }
        else if (type == scenesItemType.沙漏)
        {
            OnClock();
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.幸运草)
        {
            PlayerHook.Instance.OnLuckyClover();
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.钻头)
        {
            PlayerHook.Instance.SetThrogh(15);
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.炸药棒)
        {
            DataRecord.AddItem(ItemType.炸弹, 1);
            GamerunPanel.instance.UpdateItemNum();
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.蜂蜜罐)
        {
            PlayerHook.Instance.OnHoneyPot();
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.瞄准镜)
        {
            PlayerHook.Instance.SetLaser(15, true);
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.点金手)
        {
            PlayerHook.Instance.SetChangeToGold(15);
            PlayerHook.Instance.CatchEnd(true);
            BubbleBlowup();
            Destroy(gameObject, 0.3f);
        }
        else if (type == scenesItemType.炸弹)
        {
            // OnBomb sets isActive, so a bomb reached a second time through a chain of explosions
            // does nothing.
            if (isActive)
                return;
            PlayerHook.Instance.CatchEnd(true);
            OnBomb();
        }
        else if (type == scenesItemType.吸铁石)
        {
            AudioController.Instance.Play(AudioController.AudioType.tx_xitieshi);
            // Gathering happens at catch time. With isActive set, the pulling starts on the next
            // FixedUpdate.
            GetEffectObjList();
            isActive = true;
            PlayerHook.Instance.CatchEnd(true);
        }
    }

    /// <summary>
    /// 获取吸铁石范围内的对象并加入列表
    /// </summary>
    private void GetEffectObjList()
    {
        // Walks every descendant of the parent, not just direct children. It keeps each Pickable
        // within range except this item and the parent: plain pickables always, scripted ones only
        // when their InteractionList entry is not 无. Each kept object adds its own and its
        // children's SpriteRenderers to spriteList, plus its _scoreFinal to mangnetScore.
        // effectObjList is cleared here, but spriteList is only appended to.
        effectObjList.Clear();
        mangnetScore = 0;
        Transform[] childList = transform.parent.GetComponentsInChildren<Transform>();
        foreach (Transform item in childList)
        {
            ScenesItemEffect ste = item.GetComponent<ScenesItemEffect>();
            if (item.gameObject.GetComponent<Pickable>() != null && Vector3.Distance(item.localPosition, transform.localPosition) < bombRange * MapGrid._pixelsToGrid)
            {
                if (item == transform || item == transform.parent)
                    continue;
                if (ste == null)
                {
                    effectObjList.Add(item.gameObject);
                }
                else if (InteractionList[(int)ste.type] != interactionType.无)
                {
                    effectObjList.Add(item.gameObject);
                }
                else
                {
                    continue;
                }
                SpriteRenderer[] childSprites = item.GetComponentsInChildren<SpriteRenderer>();
                for (int i = 0; i < childSprites.Length; i++)
                {
                    spriteList.Add(childSprites[i]);
                }
                mangnetScore += item.GetComponent<Pickable>()._pickableData._scoreFinal;
            }
        }
    }

    /// <summary>
    /// 捕捉到玩家手上
    /// </summary>
    private void OnCatch()
    {
        //  设置被捕捉的对象后退
        PlayerHook.Instance.SetCatchBackData(gameObject);
        PlayerHook.Instance.CatchEnd(true);
        isCatched = true;
    }
    /// <summary>
    /// 炸弹 技能
    /// </summary>
    private void OnBomb()
    {
        //  获取范围内物体
        if (effectObjList.Count == 0)
        {
            // Gathers only when nothing is already listed, so a list that another path has filled
            // is reused.
            GetEffectObjList();
        }
        isActive = true;
        ScenesItemEffect ste;
        // The first pass runs backwards so RemoveAt never shifts an entry that has not been
        // visited yet. It destroys plain pickables and keeps scripted ones for the second pass.
        for (int i = effectObjList.Count - 1; i >= 0; i--)
        {
            ste = effectObjList[i].GetComponent<ScenesItemEffect>();
            if (effectObjList[i] == null)
            {
                effectObjList.RemoveAt(i);
            }
            else if (effectObjList[i] != null && ste != null)
            {
                continue;
            }
            else
            {
                Destroy(effectObjList[i]);
                effectObjList.RemoveAt(i);
            }
        }
        //  枚举列表执行操作
        for (int i = effectObjList.Count - 1; i >= 0; i--)
        {
            ste = effectObjList[i].GetComponent<ScenesItemEffect>();
            if (effectObjList[i] == null)
            {
                effectObjList.RemoveAt(i);
            }
            else if (InteractionList[(int)ste.type] == interactionType.是)
            {
                effectObjList.RemoveAt(i);
                ste.setEffect();
            }
            else
            {
                Destroy(effectObjList[i]);
                effectObjList.RemoveAt(i);
            }
        }
        // Once the list is empty, a pooled explosion is shown at the bomb's position mapped into
        // UI space. It is handed back to the pool after 0.5 s, and the bomb destroys itself.
        if (effectObjList.Count == 0)
        {
            GameObject bomb = SpawnPool.Instance.ShowPoolItem(prefabType.爆炸特效).gameObject;
            SpawnPool.Instance.HidePoolItemDelay(bomb, .5f);
            AudioController.Instance.Play(AudioController.AudioType.yx_boom, false, false);
            bomb.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI,transform.position);
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// 吸铁石
    /// </summary>
    private void OnMangnet()
    {
        // The "Start" trigger is set on every step while the magnet is pulling.
        Animator m_animator = GetComponent<Animator>();
        m_animator.SetTrigger("Start");
        ScenesItemEffect ste;
        for (int i = effectObjList.Count - 1; i >= 0; i--)
        {
            ste = effectObjList[i] != null ? effectObjList[i].GetComponent<ScenesItemEffect>() : null;
            if (!PlayerHook.Instance.logicPause)
                PlayerHook.Instance.logicPause = true;
            //  移除空对象
            if (effectObjList[i] == null)
            {
                effectObjList.RemoveAt(i);
            }
            //  对象较近销毁
            else if (Vector3.Distance(effectObjList[i].transform.localPosition, transform.localPosition) <= 10)
            {
                if (ste != null && InteractionList[(int)ste.type] == interactionType.是)
                {
                    ste.setEffect();
                }
                else
                {
                    Destroy(effectObjList[i]);
                }
                effectObjList.RemoveAt(i);
            }
            //  移动靠近
            else
            {
                effectObjList[i].transform.Translate(Vector3.Normalize(transform.localPosition - effectObjList[i].transform.localPosition) * mangnetSpeed * Time.fixedDeltaTime);
            }
        }
        if (effectObjList.Count == 0)
        {
            // When nothing is left, the magnet carries the summed score of everything it pulled
            // and is handed to the hook to be drawn back. An empty list reaches this point on the
            // first step.
            if (pa == null)
            {
                pa = gameObject.GetComponent<Pickable>();
            }
            pa._pickableData._scoreFinal = mangnetScore;
            PlayerHook.Instance.SetCatchBackData(gameObject);
            PlayerHook.Instance.logicPause = false;
            isCanThrough = true;
        }
    }
    /// <summary>
    /// 齿轮移动
    /// </summary>
    private void OnMove()
    {
        if (moveData.moveType == moveDerection.无 || !moveData.autoMove || isCatched)
            return;
        // A gear whose bounces have run down to 0 is destroyed. Destroy takes effect later, so the
        // rest of this step still runs.
        if (moveData.moveLimit == 0 && type == scenesItemType.齿轮)
        {
            Destroy(gameObject);
        }
        if (type == scenesItemType.齿轮)
        {
            // The gear icon turns by rotateSpeed degrees on every fixed step, including during the
            // pause.
            gearIcon.transform.eulerAngles += new Vector3(0, 0, moveData.rotateSpeed);
        }
        if (isPauseMove)
        {
            // The pause counts pauseTime down with gearEffect shown, then hides the effect.
            // Returning here means a paused gear does not move.
            if (pauseTime > 0)
            {
                pauseTime -= Time.fixedDeltaTime;
                if (!gearEffect.activeSelf)
                    gearEffect.SetActive(true);
            }
            else
            {
                isPauseMove = false;
                gearEffect.SetActive(false);
            }
            return;
        }

        // Flips the sprite to face the direction of travel: derection 1 gives a negative x scale
        // and -1 a positive one.
        transform.localScale = new Vector3(-moveData.derection * Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        // Ping-pongs along one axis between moveStartPos and moveEndPos, moving moveSpeed ×
        // fixedDeltaTime per step. Bounds are compared in local position while the step is added
        // to world position. Each turn-around reduces moveLimit by one, so a gear with moveLimit 3
        // is destroyed after its third turn.
        if (moveData.moveType == moveDerection.横向)
        {
            if (moveData.derection == 1)
            {
                if (transform.localPosition.x < moveData.moveEndPos.x)
                {
                    transform.position += Vector3.right * moveData.moveSpeed * Time.fixedDeltaTime;
                }
                else
                {
                    moveData.derection = -1;
                    moveData.moveLimit -= 1;
                }
            }
            else if (moveData.derection == -1)
            {
                if (transform.localPosition.x > moveData.moveStartPos.x)
                {
                    transform.position +=Vector3.left * moveData.moveSpeed * Time.fixedDeltaTime;
                }
                else
                {
                    moveData.derection = 1;
                    moveData.moveLimit -= 1;
                }
            }
        }
        else if (moveData.moveType == moveDerection.纵向)
        {
            if (moveData.derection == 1)
            {
                if (transform.localPosition.y < moveData.moveEndPos.y)
                {
                    transform.position += Vector3.up * moveData.moveSpeed * Time.fixedDeltaTime;
                }
                else
                {
                    moveData.derection = -1;
                    moveData.moveLimit -= 1;
                }
            }
            else if (moveData.derection == -1)
            {
                if (transform.localPosition.y > moveData.moveStartPos.y)
                {
                    transform.position += Vector3.down * moveData.moveSpeed * Time.fixedDeltaTime;
                }
                else
                {
                    moveData.derection = 1;
                    moveData.moveLimit -= 1;
                }
            }
        }
    }
    /// <summary>
    /// 齿轮或者普通蛇移动
    /// </summary>
    /// <returns></returns>
    private bool isCanMove()
    {
        return type == scenesItemType.齿轮 || type == scenesItemType.普通蛇;
    }
    /// <summary>
    /// 齿轮撞击其它对象
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only a gear that has been caught acts on contact. A touched 是 item runs its own effect,
        // a 否 item or a pickable without this script is destroyed, and a 无 item is left alone.
        if (type != scenesItemType.齿轮)
            return;
        if (!isActive)
            return;
        if (other.GetComponent<Pickable>() != null)
        {
            ScenesItemEffect ste = other.GetComponent<ScenesItemEffect>();
            if (ste != null && InteractionList[(int)ste.type] == interactionType.是)
            {
                other.GetComponent<ScenesItemEffect>().setEffect();
            }
            else if (ste != null && InteractionList[(int)ste.type] == interactionType.否)
            {
                Destroy(other.gameObject);
            }
            else if (ste == null)
            {
                Destroy(other.gameObject);
            }
        }
    }
    /// <summary>
    /// 影响范围内的对象隐藏或显示
    /// </summary>
    /// <param name="vis"></param>
    private void OnSetOtherItemVisable(bool vis)
    {
        //  获取范围内物体
        // Only hiding gathers them; fading in works through what was gathered, adding nothing twice.
        if (effectObjList.Count == 0 && !vis)
        {
            GetEffectObjList();
        }
        // Hiding deactivates each gathered object. Showing reactivates inactive objects and drops
        // any that are already active, so the list drains over later calls.
        for (int i = 0; i < effectObjList.Count; i++)
        {
            if (effectObjList[i] == null)
            {
                effectObjList.RemoveAt(i);
            }
            else if (!vis)
            {
                effectObjList[i].SetActive(vis);
            }
            else if (!effectObjList[i].activeSelf)
            {
                effectObjList[i].SetActive(true);
            }
            else
            {
                effectObjList.RemoveAt(i);
            }
        }
        // Hiding sets each sprite to white at zero alpha. Showing adds 0.02 alpha per call, so a
        // sprite at 0 takes 50 calls to reach opaque white, and it is then dropped.
        for (int i = 0; i < spriteList.Count; i++)
        {
            if (spriteList[i] == null)
            {
                spriteList.RemoveAt(i);
            }
            else if (!vis)
            {
                spriteList[i].color = new Color(1, 1, 1, 0);
            }
            else if (spriteList[i].color != new Color(1, 1, 1, 1))
            {
                spriteList[i].color += new Color(0, 0, 0, 0.02f);
            }
            else
            {
                spriteList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// 喷雾器功能
    /// </summary>
    private void OnSpray()
    {
        if (isCatched)
            return;
        // Gathering repeats on every step for as long as nothing is in range.
        if (effectObjList.Count == 0)
        {
            GetEffectObjList();
        }
        // Spraying alternates 5 second on and off phases. During a phase, the spray object's
        // active state follows isSpray and the spray sound starts whenever it turns on. When a
        // phase runs out, isSpray flips and the sound stops.
        if (sprayDuration > 0)
        {
            sprayDuration -= Time.fixedDeltaTime;
            if (sprayObj != null && sprayObj.activeSelf != isSpray)
            {
                sprayObj.SetActive(isSpray);
                if (sprayObj.activeSelf)
                {
                    AudioController.Instance.Play(AudioController.AudioType.yx_pwq);
                }
            }
        }
        else
        {
            isSpray = !isSpray;
            sprayDuration = 5;
            AudioController.Instance.Stop(AudioController.AudioType.yx_pwq);
        }
        // Runs backwards so removing destroyed sprites does not skip entries. Alpha above 1 is
        // clamped. While spraying, alpha drops by 0.02 per step to 0; otherwise it climbs back
        // toward 1. A full fade takes 50 steps, well inside a 5 second phase.
        for (int i = spriteList.Count - 1; i >= 0; i--)
        {
            if (spriteList[i] == null)
            {
                spriteList.RemoveAt(i);
                continue;
            }
            if (spriteList[i].color.a > 1)
            {
                spriteList[i].color = new Color(1, 1, 1, 1);
            }
            if (spriteList[i].color.a > 0 && isSpray)
            {
                spriteList[i].color -= new Color(0, 0, 0, 0.02f);
            }
            else if (!isSpray)
            {
                if (spriteList[i].color.a != 1)
                    spriteList[i].color += new Color(0, 0, 0, 0.02f);
            }
        }
    }
    /// <summary>
    /// 沙漏技能
    /// </summary>
    private void OnClock()
    {
        // Adds 10 to the game time and shows a pooled 获得时间 marker at this item's UI position.
        GameManager.Instance.AddTime(10);
        GameObject addtimeObj = SpawnPool.Instance.ShowPoolItem(prefabType.获得时间).gameObject;
        addtimeObj.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI, transform.position);
        Destroy(gameObject, 0.3f);
    }
    /// <summary>
    /// 拆电线技能
    /// </summary>
    private void OnWire()
    {
        // Hides the wire's own sprite, then collects every other Pickable under the parent that
        // shares a band with the wire. With 横向, the vertical gap between centres must be under
        // half the summed grid heights times _pixelsToGrid; with 纵向 the same test uses x and
        // widths. For example, heights of 2 and 4 cells give a band of 3 × _pixelsToGrid.
        Pickable[] childList = transform.parent.GetComponentsInChildren<Pickable>();
        gameObject.GetComponent<SpriteRenderer>().enabled = false;
        for (int i = 0; i < childList.Length; i++)
        {
            if (childList[i].gameObject == gameObject)
            {
                continue;
            }
            if (Mathf.Abs(childList[i].gameObject.transform.localPosition.y -
                                 transform.localPosition.y) < (pa._pickableData._sizeInGrid.y +
                                                               childList[i]._pickableData._sizeInGrid.y) * MapGrid._pixelsToGrid / 2 && wireDerection == moveDerection.横向)
            {
                effectObjList.Add(childList[i].gameObject);
            }
            else if (Mathf.Abs(childList[i].gameObject.transform.localPosition.x -
                                transform.localPosition.x) < (pa._pickableData._sizeInGrid.x +
                                                              childList[i]._pickableData._sizeInGrid.x) * MapGrid._pixelsToGrid / 2 && wireDerection == moveDerection.纵向)
            {
                effectObjList.Add(childList[i].gameObject);
            }
           
        }
        StartCoroutine(OnWireDestory());
        GameObject wireObj = SpawnPool.Instance.ShowPoolItem(prefabType.闪电特效).gameObject;
        wireObj.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI, transform.position);
    }

    private IEnumerator OnWireDestory()
    {
        // The half-second wait lets the pooled lightning effect show before anything is removed.
        yield return new WaitForSeconds(0.5f);
        int scoreGet = 0;
        // The first pass scores and destroys plain pickables, showing a pooled "+score" number at
        // each one. Scripted items are kept for the second pass.
        for (int i = effectObjList.Count - 1; i >= 0; i--)
        {
            if (effectObjList[i] != null)
            {
                ScenesItemEffect ste = effectObjList[i].GetComponent<ScenesItemEffect>();
                if (ste != null)
                {
                    continue;
                }
                int score = effectObjList[i].GetComponent<Pickable>()._pickableData._scoreFinal;
                scoreGet += score;
                GameObject scoreObj = SpawnPool.Instance.ShowPoolItem(prefabType.得分数字).gameObject;
                scoreObj.GetComponentInChildren<Text>().text = "+" + score;
                scoreObj.transform.position = UIManager.transformPosition(UIManager.transfromType.从Game到UI, effectObjList[i].transform.position);
                Destroy(effectObjList[i]);
                effectObjList.RemoveAt(i);
            }
        }

        //GUI先显示得分，然后再按照阶梯加到最终得分得到
        GameManager.Instance.UpdateScore(
            scoreGet,
            (int)(scoreGet * PlayerHook.Instance.roleConfig.ScoreUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID"))]));

        // Remaining scripted items marked 是 run their own effect and the rest are destroyed. The
        // wire then destroys itself.
        for (int i = effectObjList.Count - 1; i >= 0; i--)
        {
            if (effectObjList[i] != null)
            {
                ScenesItemEffect ste = effectObjList[i].GetComponent<ScenesItemEffect>();
                if (InteractionList[(int)ste.type] == interactionType.是)
                    ste.setEffect();
                else
                {
                    Destroy(ste.gameObject);
                }
                effectObjList.RemoveAt(i);
            }
        }
        Destroy(gameObject);
    }

    public void RemoveItemFromList(GameObject obj)
    {
        // Removes only the object's own SpriteRenderer from spriteList; renderers gathered from
        // its children stay in the list.
        effectObjList.Remove(obj);
        spriteList.Remove(obj.GetComponent<SpriteRenderer>());
    }

    void OnDestroy()
    {
        // The spray object is parented beside this item, so it would outlive the item without this
        // cleanup.
        if (sprayObj != null)
            Destroy(sprayObj);
    }






}
