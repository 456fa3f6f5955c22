/// <summary>
/// BuffType and GiftType are small enums, and ChargeID numbers the purchase points 1 to 14, with
/// None at -1 and MAX at 15 closing the range. SDKLinkUI.discount casts a parsed chargeId integer
/// straight to ChargeID, so these values must match what the payment payloads send; an unlisted
/// number still casts, giving an unnamed value.
/// </summary>
public enum BuffType
{
    幸运草,
    点金手,
    钻头,
    蜂蜜,
    激光

}
/// <summary>
/// 充值点列表
/// </summary>
public enum ChargeID
{
    None = -1,
    /// <summary>
    /// 小金币
    /// </summary>
    Coin_Small = 1,
    /// <summary>
    /// 中等金币
    /// </summary>
    Coin_Middle = 2,
    /// <summary>
    /// 超级金币
    /// </summary>
    Coin_Big = 3,
    /// <summary>
    /// 购买光头强
    /// </summary>
    Role_GTQ = 4,
    /// <summary>
    /// 购买矿工强
    /// </summary>
    Role_KGQ = 5,
    /// <summary>
    /// 购买太空熊
    /// </summary>
    Role_TKX = 6,
    /// <summary>
    /// 直接满级
    /// </summary>
    Level_Max = 7,
    /// <summary>
    /// 复活
    /// </summary>
    Relive = 8,
    /// <summary>
    /// 任务角色礼包
    /// </summary>
    Role_Gift = 9,
    /// <summary>
    /// 任务宇航员礼包
    /// </summary>
    TKX_Gift = 10,
    /// <summary>
    /// 金币礼包
    /// </summary>
    Coin_Gift = 11,
    /// <summary>
    /// 首冲礼包
    /// </summary>
    First_Gift = 12,
    /// <summary>
    /// 炸弹礼包
    /// </summary>
    Bomb_Gift = 13,
    /// <summary>
    /// 精品类别：金刚钻，土拨鼠，点金手，幸运草
    /// </summary>
    Item_Gift = 14,
    MAX = 15
}

public enum GiftType
{
    //空
    Null = 0,
    //首冲 
    FirstPay = 1,
    //全角色礼包
    AllRole = 2,
    //特殊角色礼包
    SpecialRole = 3

}
