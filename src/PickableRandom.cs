/*
 * Component holding a weighted list of candidate prefab names in a PickableRandomData. On Start it
 * drops entries whose prefab no longer loads from Resources/items. AddCandidate, ChangeWeight and
 * DeleteCandidate check the name, whether it is already in the list and, where a weight is given,
 * that it is positive. When a check fails they log an error and return without changing anything;
 * otherwise they pass the call on to the data object.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
/// <summary>
/// 可以从待选物品列表中随机挑选一个
/// </summary>
public class PickableRandom : MonoBehaviour
{
    public PickableRandomData _randomData = new PickableRandomData();
    // Use this for initialization
    void Start()
    {
        // Because of ExecuteInEditMode, this cleanup also runs in the editor.
        _randomData.RemoveInvalidCandidates();// 删除无法根据名字反序列化的脏数据
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 增加一个可随机创建的对象
    /// </summary>
    /// <param name="prefabName">Prefab name.</param>
    /// <param name="weight">Weight.</param>
    public void AddCandidate(string prefabName, float weight)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            DortanorLog.Error("Pickable Name不可以为空");
            return;
        }
        // Duplicates are rejected here; PickableRandomData.Add itself only checks that the prefab
        // exists.
        if (_randomData.Contains(prefabName))
        {
            DortanorLog.Error(string.Format("{0}已经存在", prefabName));
            return;
        }
        // A weight of 0 or less is rejected with an error.
        if (weight <= 0)
        {
            DortanorLog.Error("概率权重必须大于0");
            return;
        }
        _randomData.Add(prefabName, weight);
    }
    /// <summary>
    /// 更改pickable的概率权重属性。请先用AddCandidate添加一个Pickable对象到该实例的"随机创建的元素组"
    /// </summary>
    /// <param name="prefabName">Prefab name.</param>
    /// <param name="weight">Weight.</param>
    public void ChangeWeight(string prefabName, float weight)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            DortanorLog.Error("Pickable Name不可以为空");
            return;
        }
        if (!_randomData.Contains(prefabName))
        {
            DortanorLog.Error(string.Format("{0}不存在", prefabName));
            return;
        }
        if (weight <= 0)
        {
            DortanorLog.Error("概率权重必须大于0");
            return;
        }
        // SetWeight changes only the first entry with this name.
        _randomData.SetWeight(prefabName, weight);
    }

    /// <summary>
    /// 删除一个列表里的对象
    /// </summary>
    /// <param name="prefabName">Prefab name.</param>
    public void DeleteCandidate(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            DortanorLog.Error("Pickable Name不可以为空");
            return;
        }
        if (!_randomData.Contains(prefabName))
        {
            DortanorLog.Error(string.Format("{0}不存在", prefabName));
            return;
        }
        _randomData.Remove(prefabName);
    }
}
