using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// unity 引擎扩展方法类
/// </summary>
public static class UnityExtensions
{
    /// <summary>
    /// 销毁掉节点下所有指定类型的子节点
    /// </summary>
    /// <typeparam name="T">子节点类型</typeparam>
    /// <param name="target">节点</param>
    /// <param name="includeInactive">是否包含未激活的子节点</param>
    public static void DestroyAllChildren<T>(this Transform target, bool includeInactive = false) where T : MonoBehaviour
    {
        // Objects are collected first and destroyed afterwards so the component array isn't
        // changed while it is being walked.
        List<GameObject> children = new List<GameObject>();
        T[] components = target.GetComponentsInChildren<T>(includeInactive);
        for (int i = 0; i < components.Length; ++i)
        {
            // The lookup also finds the node's own component; the node itself stays.
            if (components[i].transform != target)
                children.Add(components[i].gameObject);
        }

        foreach (GameObject child in children)
        {
            Object.DestroyImmediate(child);
        }
    }
}
