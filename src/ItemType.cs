/// <summary>
/// 道具的分类。道具现在是规定为文件前缀为ITEM
/// </summary>
using UnityEngine;
/// <summary>
/// SDKLinkUI.addSingleItem casts a numeric id straight to this enum, so reordering entries changes
/// which item every granted id means; e.g. id 2 is 金币.
/// </summary>
public enum ItemType
{
    None,
    钻石,
    金币,
    点金手,
    炸弹,
    蜂蜜罐,
    金刚钻,
    幸运草,
    熊二,
    熊大力,
    太空熊,
    矿工强,
    光头强,
    熊大,
    太空熊满级,
    /// <summary>
    /// Count marker, not an item; an id at or beyond it casts to an unnamed value.
    /// </summary>
    MAX_CNT,
}
public enum ItemCostType
{
    diamond,
    coin,
    rmb,
}
public enum moveDerection
{
    无, 横向, 纵向
}
public enum interactionType
{
    无, 是, 否
}
public enum PickableType
{
    垃圾,
    宝物,
    可穿透道具,
    不可穿透道具,
}
/// <summary>
/// 炸弹，吸铁石，灯光，齿轮，普通蛇，电线，土拨鼠，喷雾器，幸运草，金矿，蜂蜜罐，钻头，炸药棒，沙漏，瞄准镜
/// </summary>
public enum scenesItemType
{
    /// <summary>
    /// Starts at 0 explicitly; later entries follow in order, with Max_Cnt as the count.
    /// </summary>
    炸弹 = 0,
    吸铁石,
    灯光,
    齿轮,
    普通蛇,
    电线,
    喷雾器,
    幸运草,
    蜂蜜罐,
    钻头,
    炸药棒,
    沙漏,
    瞄准镜,
    点金手,
    Max_Cnt
}

public enum DortanorLogLevel
{
    Log,
    Warning,
    Error
}
public enum ShopGridStyle
{
    //单个购买
    single = 1,
    //礼包
    gift = 2
}




public static class RecordID
{
    public const string RoleID = "RoleID";
    public const string RoleLevel = "RoleLevel";
    public const string MusicVolumn = "MusicVolumn";
    public const string EffectVolumn = "EffectVolumn";
    //首冲
    public const string FirstPay = "firstPay";//int型变量，0：没首冲 1：首冲过
}
