/*
 * Singleton object pool keyed by prefabType. ShowPoolItem reuses a hidden item of the requested
 * type, or instantiates the first matching template from prefabList; HidePoolItem puts an item
 * back. Items are tracked in poolList while hidden and free, and in activeList while shown.
 * Instance is assigned in Awake, so the most recently awakened pool is the one used. Loading any
 * scene other than "GameRunning" destroys the pooled children and clears both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnPool : MonoBehaviour
{
    /// <summary>
    /// instance
    /// </summary>
    private static SpawnPool _mInstance;
    /// <summary>
    /// 池子列表
    /// </summary>
    public Transform poolParent;
    /// <summary>
    /// 不可随意删除此List，如果不需要了直接销毁就可以了，单例类在levelwasload时会决定是否destory其子对象
    /// </summary>
    private List<PoolItem> poolList = new List<PoolItem>();
    private List<PoolItem> activeList = new List<PoolItem>();
    public List<PoolItem> prefabList = new List<PoolItem>();
    /// <summary>
    /// 抛给外部调用的单例属性
    /// </summary>
    public static SpawnPool Instance
    {
        get { return _mInstance; }
    }
    void Awake()
    {
        _mInstance = this;
    }

    void Update()
    {
    }

    /// <summary>
    /// 实例化一个预制体
    /// </summary>
    /// <param name="type">预制体类型</param>
    /// <returns>返回一个PoolItem</returns>
    public PoolItem ShowPoolItem(prefabType type)
    {
        PoolItem poolItem = null;
        if (poolList.Count > 0)
        {
            // Searches from the end, so the most recently hidden item of that type is reused
            // first.
            for (int i = poolList.Count - 1; i >= 0; i--)
            {
                if (poolList[i].type == type)
                {
                    poolItem = poolList[i];
                    poolList.RemoveAt(i);
                    break;
                }
            }
        }
        if (poolItem == null)
        {
            for (int i = 0; i < prefabList.Count; i++)
            {
                if (prefabList[i].type == type)
                {
                    poolItem = Instantiate(prefabList[i].gameObject).GetComponent<PoolItem>();

                    // The name is the type followed by the number of items currently tracked. For
                    // example, with one pooled and one active item it ends in 2.
                    poolItem.gameObject.name = type + (poolList.Count + activeList.Count).ToString();
                    poolItem.transform.SetParent(transform);
                    break;
                }
            }
        }
        poolItem.gameObject.SetActive(true);
        activeList.Add(poolItem);
        return poolItem;
    }
    /// <summary>
    /// 隐藏一个PoolItem
    /// </summary>
    /// <param name="poolItemObj"></param>
    public void HidePoolItem(GameObject poolItemObj)
    {
        if (poolItemObj == null)
            return;
        PoolItem pi = poolItemObj.GetComponent<PoolItem>();
        if (pi == null)
        {
            DortanorLog.Error(poolItemObj.name + "不包含PoolItem脚本");
        } 
        // Only the first matching entry is removed from activeList.
        for (int i = 0; i < activeList.Count; i++)
        {
            if (activeList[i] == pi)
            {
                activeList.RemoveAt(i);
                break;
            }
        }
        // The item goes into the free list once, so hiding it twice cannot let it be handed out
        // twice.
        if (!poolList.Contains(pi))
            poolList.Add(pi);
        // Reparents the item under the pool, so items that were moved under other parents come
        // back here.
        pi.transform.SetParent(transform);
        pi.gameObject.SetActive(false);
    }

    public void HidePoolItemDelay(GameObject poolItem,float delay)
    {
        // The coroutine runs on the pool rather than on the caller, so the delayed hide still
        // happens when the caller destroys itself straight away, as a bomb does.
        StartCoroutine(HidePoolItem(poolItem, delay));
    }
    IEnumerator HidePoolItem(GameObject poolItem, float delay)
    {
        yield return new WaitForSeconds(delay);
        HidePoolItem(poolItem);
    }

    void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName!="GameRunning")
        {
            transform.DestroyAllChildren<PoolItem>(true);
            poolList.Clear();
            activeList.Clear();
        }
    }
    public void HideAll()
    {
        // Iterates backwards because each HidePoolItem call removes that entry from activeList.
        for (int i = activeList.Count - 1; i >= 0; i--)
        {
            HidePoolItem(activeList[i].gameObject);
        }
    }
}
