/// <summary>
/// 角色属性分组：PlayerLevelData.propertyLv 中各属性等级的下标，顺序与配置一致
/// </summary>
public enum PropertyGroup
{
    score,
    coin,
    levelTime,
    item,
}
