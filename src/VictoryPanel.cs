/*
 * Fills the result screen when enabled: it marks the current level as passed, computes coins and
 * score from GameManager, adds the coins to the stored total and keeps the best score per level.
 * Its buttons go to the next level or an endless map, return home, or buy the role max-level
 * upgrade. Tutorial mode disables the next-level and upgrade buttons and resets the tutorial role
 * when leaving.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryPanel : MonoBehaviour {

    public static VictoryPanel instance;
    public Text  levelName;
    public Text levelCoin;
    public Text  levelScore;
    public Text levelRecord;
    public Text coinTotal;
    public Text scoreTotal;
    public GameObject passAllTips;
    public GameObject recordObj;
    public GameObject BlackCover;
    public GameObject fingerObj;
    public GameObject btnHome;

    void Awake()
    {
        instance=this;
    }

    void Update()
    {
        
    }

    void OnEnable()
    {
        UpdateResult();
        AudioController.Instance.Play(AudioController.AudioType.yx_win, true);
        DataRecord.SetMissionPass(MapManager.Instance.CurrentLevelIndex, true);
        passAllTips.SetActive(false);

        SpawnPool.Instance.HideAll();

        // The black cover and finger are shown only in tutorial mode.
        BlackCover.SetActive(UIManager.Instance.mTutorial);
        fingerObj.SetActive(UIManager.Instance.mTutorial);
    }
  
    /// <summary>
    /// 更新通关界面金币
    /// </summary>
    public void UpdateResult()
    {
        recordObj.SetActive(!GameManager.Instance.IsEndlessMode);

        // The bonus rate is 1 unless the role panel exists, in which case it is the role's CoinUp
        // entry at its stored level.
        float coinRate = 1;
        if (RoleRelatePanel.Instance != null)
        {
            int id = DataRecord.GetInt("RoleID");
            coinRate = PlayerHook.Instance.roleConfig.CoinUp[DataRecord.GetRoleLevel(id)];
        }
        // Base coins are 2% of the combined score, truncated, and the bonus is base times rate,
        // also truncated; e.g. 1225 plus 300 is 1525, giving 30, and a rate of 0.5 shows 30(+15).
        if (coinRate > 0)
            levelCoin.text = ((int)((GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd) * 0.02f)) + "<color=#75EF52>(+" + (int)((GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd) * 0.02f * coinRate) + ")</color>";
        else
            levelCoin.text = ((int)((GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd) * 0.02f)).ToString();

        int deltScore = GameManager.Instance.ScoreAdd;

        // ScoreAdd is shown as a green extra only when it is positive.
        if (deltScore > 0)
            levelScore.text = GameManager.Instance.ScoreInLevel + "<color=#75EF52>(+" + deltScore + ")</color>";
        else
            levelScore.text = GameManager.Instance.ScoreInLevel.ToString();

        if (UIManager.Instance.mTutorial)
        {
            levelName.text = "教学关";
        }
        else
        {
            levelName.text = GameManager.Instance.IsEndlessMode ? "无尽模式" : "关卡  :  " + MapManager.Instance.CurrentLevelIndex;
        }
        // The credited total is base plus bonus, 45 in the example above, and it is added on every
        // call.
        int coin_total = (int)((GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd) * 0.02f) + (int)((GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd) * 0.02f * coinRate);
        coinTotal.text = string.Empty + coin_total;
        scoreTotal.text = string.Empty + (GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd);
        
        //加金币
        DataRecord.AddItem(ItemType.金币, coin_total);

        int record = DataRecord.GetInt("Level" + MapManager.Instance.CurrentLevelIndex);
        // The record stored under Level plus the index is replaced only by a higher combined
        // score.
        if (record < (GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd))
        {
            DataRecord.SetInt("Level" + MapManager.Instance.CurrentLevelIndex, (GameManager.Instance.ScoreInLevel + GameManager.Instance.ScoreAdd));

        }

        levelRecord.text = DataRecord.GetInt("Level" + MapManager.Instance.CurrentLevelIndex).ToString();
    }

    public  void  OnNextLevel()
    {
        if (UIManager.Instance.mTutorial)
            return;

        // Level 40, once passed, has no next level, so the all-passed tip shows instead.
        if (MapManager.Instance.CurrentLevelIndex == 40 && DataRecord.GetMissionPass(40))
        {
            passAllTips.SetActive(true);
            return;
        }
        GameManager.Instance.OnToNextLevel();
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu,true);
        // Loading and hiding happen only while a LoadingPanel instance exists; outside endless
        // mode the loaded index is the current one plus one.
        if (LoadingPanel.Instance != null)
        {
            UIManager.Instance.ShowPanel("LoadingPanel", 200);
            if (GameManager.Instance.IsEndlessMode)
                LoadingManager.Instance.LoadRandomMapOnly();//进入无尽模式
            else
                LoadingManager.Instance.LoadMapOnly(MapManager.Instance.CurrentLevelIndex + 1);

            UIManager.Instance.HidePanel("VictoryPanel");
        }
    }

    public  void  OnHome()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu,true);

        if (UIManager.Instance.mTutorial)
        {
            // Leaving the tutorial sets the tutorial role's level back to -1 and selects role 1.
            DataRecord.SetRoleLevel(UIManager.TutorialRoleId, -1);
            DataRecord.SetInt("RoleID", 1);
        }

        if (LoadingPanel.Instance != null)
        {
            LoadingPanel.Instance.BackToHome();
        }

        // The panel is destroyed and removed from the cache, not just hidden.
        UIManager.Instance.HidePanel("VictoryPanel", true);
    }

    /// <summary>
    /// 角色满级
    /// </summary>
    public void OnRoleUpMax()
    {
        if (UIManager.Instance.mTutorial)
            return;

        AudioController.Instance.Play(AudioController.AudioType.yx_anniu, true);

        PaymentManager.Instance.StartPayment(ChargeID.Level_Max, PayCallBack);
    }

    public void PayCallBack(ChargeID id,bool isSuccess,object data)
    {
        if(!isSuccess)
            return;

        if(id == ChargeID.Level_Max)
        {
            int curRoleId = DataRecord.GetInt("RoleID");
            int curRoleLevel = DataRecord.GetRoleLevel(curRoleId);
            PlayerLevelData playerLevel = ConfigManager.Instance.GetPlayerData(curRoleId);
            // Levels are 0-based, so a role at maxlevel - 1 is already full; e.g. with maxlevel
            // 10, level 9 shows the full-level alert while level 4 is raised to 9.
            if (playerLevel.maxlevel <= curRoleLevel + 1)
            {
                UIManager.Instance.ShowAlertTips("角色已满级！");
                return;
            }
            AudioController.Instance.Play(AudioController.AudioType.yx_yanhua, true);

            DataRecord.SetRoleLevel(curRoleId, playerLevel.maxlevel - 1);
            UIManager.Instance.ShowAlertTips("角色已升至满级，能力大幅提高！");

        }
    }

}
