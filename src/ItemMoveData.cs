/*
 * Holds inspector-editable movement settings for one item as a serializable plain class, so Unity
 * can store it inside a component. It has no behaviour of its own, only default values.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemMoveData
{
    /// <summary>
    /// The tag records that motion runs bottom-to-top and left-to-right.
    /// </summary>
    [DortanorInspectorTag("运动方式为从下到上和从左至右")]
    public UnityEngine.Object label;
    [DortanorInspectorLabel("移动方向")]
    public moveDerection moveType;
    [DortanorInspectorLabel("左边界")]
    public Vector3 moveStartPos;
    [DortanorInspectorLabel("右边界")]
    public Vector3 moveEndPos;
    [DortanorInspectorLabel("速度")]
    public float moveSpeed;
    [DortanorInspectorLabel("速度增量")]
    public float speedAdd;
    [DortanorInspectorLabel("是否自动移动")]
    public bool autoMove = false;
    [DortanorInspectorLabel("初始方向")]
    public int derection = 1;
    [DortanorInspectorLabel("碰到物体等待时间")]
    public float pauseTime = 5;
    [DortanorInspectorLabel("转向次数限制")]
    public int moveLimit = 2;
    [DortanorInspectorLabel("旋转速度")]
    public float rotateSpeed = 30;
}
