/*
 * Plays the chest-opening sequence: initChest spawns a chest prefab at startPos, Update moves it
 * toward endPos each frame, and on arrival it plays the open animation and starts a coroutine.
 * That coroutine shows a pooled fountain effect and sprays pooled coins toward coinMoveTarget.
 * After destroyTime the effect returns to the pool and the chest is destroyed, which lets debug
 * mode spawn a new one. One chest at a time is tracked in chestObj.
 */
using UnityEngine;
using System.Collections;
using System;
/// <summary>
/// 开宝箱表现
/// </summary>
public class ChestController : MonoBehaviour {
    public static ChestController instance;

    [DortanorInspectorLabel("箱子起始点")]
    public Transform startPos;      //箱子从哪儿开始
    [DortanorInspectorLabel("箱子终止点")]
    public Transform endPos;        //箱子到哪儿结束
    [DortanorInspectorLabel("宝箱对象")]
    public GameObject[] chestPrefab;      //箱子对象    

    private GameObject chestObj;  //箱子对象

    [DortanorInspectorLabel("金币ui位置")]
    public Transform coinMoveTarget;//金币要飞到的目标
    [DortanorInspectorLabel("销毁箱子时间")]
    public float destroyTime;//销毁箱子对象的时间

    public bool isDebug=false;  //调试使用的初始化

    [DortanorInspectorLabel("箱子速度")]
    public float speed = 10f;   //箱子飞行速度

    [DortanorInspectorLabel("金币个数")]
    public int coinCount = 5;//箱子里拉出来的金币个数

    public float delay = 0.3f;

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// 初始化箱子
    /// </summary>
    public void initChest (int index)
    {
        //生成箱子
        chestObj = Instantiate(chestPrefab[index]);
        chestObj.transform.SetParent(transform);
        chestObj.transform.localScale = new Vector3(25,25,25);
        chestObj.transform.localPosition = startPos.localPosition;
        isChestMoveEnd = false;
        // Overrides the inspector coinCount by index: index 0 gives 5 coins, index 2 gives 15.
        coinCount = (index + 1)*5;
        
    }

    private bool isChestMoveEnd = false;   //箱子是否飞行完
   
    // Update is called once per frame
    void Update()
    {
        if (chestObj != null && isChestMoveEnd == false)
        {
            // speed is a distance per frame, not scaled by Time.deltaTime, so travel time depends
            // on frame rate.
            chestObj.transform.localPosition = Vector3.MoveTowards(chestObj.transform.localPosition, endPos.localPosition, speed);
            // Arrival within 1 unit sets isChestMoveEnd, which keeps the animation and coroutine
            // from starting again on later frames.
            if (Vector3.Distance(chestObj.transform.localPosition, endPos.localPosition) < 1)
            {
                //播放动画
                chestObj.GetComponentInChildren<Animation>().Play("ShakingOpen");
                //修改标识
                isChestMoveEnd = true;

                //开始出金币
                StartCoroutine(StartSprayFountain(coinCount, delay));
            }
        }
        // After Destroy, Unity's null check on chestObj turns true, so debug mode restarts the
        // sequence with the first prefab.
        if (chestObj == null && isDebug)
        {
            initChest(0);
        }
    }
    /// <summary>
    /// 开始喷飞硬币
    /// </summary>
    private IEnumerator StartSprayFountain(int num,float delay)
    {
        yield return new WaitForSeconds(delay);

        //展示喷泉特效
        GameObject fountainEffect = SpawnPool.Instance.ShowPoolItem(prefabType.宝箱特效).gameObject;
        fountainEffect.transform.position = endPos.position+new Vector3(0,54,0);

        //开始喷
        int count = 0;
        // One coin per frame until num coins have been sprayed.
        while (count < num)
        {
            SprayCoin();
            yield return new WaitForEndOfFrame();
            count++;
        }
        yield return new WaitForSeconds(destroyTime);

        //回收特效
        SpawnPool.Instance.HidePoolItem(fountainEffect);
        //销毁宝箱
        Destroy(chestObj);
        
    }

    /// <summary>
    /// 喷射硬币
    /// </summary>
    public void SprayCoin()
    {
        GameObject coin = SpawnPool.Instance.ShowPoolItem(prefabType.金币UI).gameObject;
        //随机一个x位置
        float x = UnityEngine.Random.Range(-50, 50);
        //随机一个y位置
        float y = UnityEngine.Random.Range(20, 40);
        // Random.Range with int arguments excludes the maximum, so offsets are x in -50..49 and y
        // in 20..39 around endPos.
        coin.transform.position = endPos.position+new Vector3(x,y,0);
        coin.GetComponentInChildren<Animator>().Play("GoldCoinJump");
        //金币移动到coinMoveTarget
        coin.GetComponentInChildren<PoolItem>().setMoveTarget(coinMoveTarget.position,15,true);
    }

}
