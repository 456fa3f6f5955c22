/*
 * Serializable data for weighted candidates: PickableWeightData pairs a prefab name with a weight,
 * and PickableRandomData keeps a list of these along with a position and map item fields. Names
 * are checked against the static _selectablePrefabs cache, which FillInSelectable fills from the
 * GameObjects loaded from Resources/items. Add and RemoveInvalidCandidates refresh that cache
 * before comparing. Contains, SetWeight and Remove match names exactly and act only on the first
 * match. The cache is static, so every instance shares it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 随机备选对象时使用的参考数据
/// </summary>
[System.Serializable]
public class PickableWeightData
{
    /// <summary>
    /// HideInInspector keeps the field serialized but out of the default inspector.
    /// </summary>
    [HideInInspector]
    public float _pickableWeight;
    [HideInInspector]
    public string _pickableName = string.Empty;

}
/// <summary>
/// 随机备选数据
/// </summary>
[System.Serializable]
public class PickableRandomData
{
    [HideInInspector]
    public Vector3 _position = Vector3.zero;
    [HideInInspector]
    public List<PickableWeightData> _serializableCandidates = new List<PickableWeightData>();
    /// <summary>
    /// Static, so Unity does not serialize it; it stays null until the first FillInSelectable call.
    /// </summary>
    public static List<string> _selectablePrefabs = null;

    // 关卡地图中的物品数据，由Map_Data从地图json读入
    public int staticId;            //物品表ID
    public float x;                 //地图内坐标（像素）
    public float y;
    public float scale;             //尺寸倍数
    public string throughType;      //"贯穿"为可穿透
    public string pieceScoreType;   //"百分比"或"总和"
    public int piecesInScore;       //分数分段数


    /// <summary>
    /// Linear search with exact string equality.
    /// </summary>
    public bool Contains(string pickableName)
    {
        for (int i = 0; i < _serializableCandidates.Count; i++)
        {
            if (_serializableCandidates[i]._pickableName == pickableName)
            {
                return true;
            }
        }
        return false;
    }

    public void SetWeight(string pickableName, float weight)
    {
        for (int i = 0; i < _serializableCandidates.Count; i++)
        {
            if (_serializableCandidates[i]._pickableName == pickableName)
            {
                _serializableCandidates[i]._pickableWeight = weight;
                // The break means only the first entry with this name changes.
                break;
            }
        }
    }

    public void Add(string pickableName, float weight)
    {
        // Refreshes the cache and rejects names not found under Resources/items; it does not check
        // for duplicates, which PickableRandom.AddCandidate does.
        FillInSelectable();
        bool _found = false;
        for (int i = 0; i < _selectablePrefabs.Count; i++)
        {
            if (pickableName == _selectablePrefabs[i])
            {
                _found = true;
                break;
            }
        }
        if (!_found)
        {
            DortanorLog.Error(string.Format("试图添加Pickable {0}作为备选项，但是无法找到该项", pickableName));
            return;
        }
        //不存在，添加到备选列表
        PickableWeightData serializableCandidate = new PickableWeightData();
        serializableCandidate._pickableName = pickableName;
        serializableCandidate._pickableWeight = weight;
        _serializableCandidates.Add(serializableCandidate);
    }

    public void Remove(string pickableName)
    {

        for (int i = 0; i < _serializableCandidates.Count; i++)
        {
            if (_serializableCandidates[i]._pickableName == pickableName)
            {
                // Breaking right after RemoveAt removes only one entry and stops the loop from
                // reading shifted indices.
                _serializableCandidates.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 删除备选列表中已经不存在的Prefab
    /// </summary>
    public void RemoveInvalidCandidates()
    {
        FillInSelectable();
        // Names are collected first and removed after the scan, so removal does not shift the list
        // while it is being scanned.
        List<string> _deleteList = new List<string>();
        for (int i = 0; i < _serializableCandidates.Count; i++)
        {
            string pickName = _serializableCandidates[i]._pickableName;
            bool _prefabFound = false;
            for (int k = 0; k < _selectablePrefabs.Count; k++)
            {
                if (pickName == _selectablePrefabs[k])
                {
                    _prefabFound = true;
                    break;
                }
            }
            if (!_prefabFound)
            {
                _deleteList.Add(pickName);
            }
        }

        for (int i = 0; i < _deleteList.Count; i++)
        {
            // A name listed twice in the candidates is collected twice, so each Remove call takes
            // out one copy.
            Remove(_deleteList[i]);
            DortanorLog.Log(string.Format("{0}已不存在，将自动从备选列表删除", _deleteList[i]));
        }
    }

    /// <summary>
    /// 将可以选择的资源填入列表
    /// </summary>
    void FillInSelectable()
    {
        if (_selectablePrefabs == null)
            _selectablePrefabs = new List<string>();

        // The prefabs are read through Resources, as a built player has no Resources source
        // folder on disk to list.
        GameObject[] prefabs = Resources.LoadAll<GameObject>("items");
        // The cache is rebuilt only when the prefab count differs from the cached count; a change
        // that keeps the count the same is not picked up.
        if (_selectablePrefabs.Count != prefabs.Length)
        {
            // With 5 cached names and 6 loaded prefabs, the cache is cleared and refilled with all
            // 6 names.
            _selectablePrefabs.Clear();
            for (int i = 0; i < prefabs.Length; i++)
            {
                //遍历Prefabs文件夹，将可以作为备选的资源列出来
                _selectablePrefabs.Add(prefabs[i].name);
            }
        }
    }
}
