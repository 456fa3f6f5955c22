/*
 * UI预设体的相关名称
 */
public static class UIName
{
    #region 游戏主界面UI
    //游戏界面
    public const string GameRunPanel = "GameRunPanel";

    //--01-游戏失败
    public const string GameFailPanel = "FailPanel";
    //--02-游戏加载
    public const string GameLoadingPanel = "LoadingPanel";
    //--03-游戏通过
    public const string ChestBonusPanel = "ChestBonusPanel";
    //--04-游戏暂停
    public const string PausePanel = "PausePanel";
    //--05-角色信息
    public const string RolePanel = "RolePanel";
    //--07-主场景加载
    public const string LoadingPanelMain = "LoadingPanelMain";
    //--09-游戏目标
    public const string LevelTargetPanel = "ScoreTargetPanel";
    //--10-游戏胜利
    public const string GameVictoryPanel = "VictoryPanel";
    //--11-商店页面
    public const string GameShopPanel = "ShopPanel";
    //--12-关卡选择
    public const string GameLevelSelectPanel = "MissionPanel";
    //--13-开始游戏解锁新道具-提示
    public const string NewItemTipPanel = "NewItemTipPanel";
    //--14-操作提示
    public const string GameTipsPanel = "TipsPanel";
    //--15-游戏帮助界面
    public const string GameHelpPanel = "HelpPanel";
    //--16-金币购买界面
    public const string GameCoinBuyPanel = "CoinBuyPanel";
    
    #endregion
}

/*
 * UI面板的显示层级
 */
public static class UIPanelOrder
{
    //礼包界面
    public const int Gift = 1200;
}
