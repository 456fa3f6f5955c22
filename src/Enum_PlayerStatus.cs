/*
 * Declares two plain enums, player states and prefab kinds, each numbered from 0 in declaration
 * order.
 */
using UnityEngine;

/// <summary>
/// 人物状态枚举
/// </summary>
public enum PlayerStatus
{
    无状态,
    抓空,
    得分,
    下钩,
    抓回快,
    抓回慢,
    胜利,
    失败
}

public enum prefabType
{
    金币UI,
    爆炸特效,
    宝箱特效,
    抓取特效,
    得分数字,
    连击数字,
    连击奖励,
    连击失败,
    炸弹特效图片,
    炸弹特效动画,
    获得时间,
    闪电特效,
    提示UI,
    目标达成
}
