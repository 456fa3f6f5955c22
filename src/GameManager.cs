/*
 * Runs one round of play: it counts down the clock, keeps the score, tracks how many pickables
 * remain and decides between win and loss. OnGameLoaded runs once the map and player are ready. It
 * sets the score target, pickable count and time, then sets _mIsGameLoaded so Update starts
 * counting down. Update drains the timer and starts the ten-second warning coroutine. LateUpdate
 * notices IsGameOver once, stops play and shows the victory or fail panel. Other scripts feed it
 * through UpdateScore, OnPickableDestroy, AddTime and AddPickableLeft, and OnToNextLevel or
 * RestartCurrLevel reset it before the next load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

/// <summary>
/// 游戏主流程控制
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is null before any GameManager wakes and refers to the most
    /// recently woken one afterwards.
    /// </summary>
    private static GameManager _instance = null;
    public static GameManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Paused just means not running, and LateUpdate clears the same flag when the round ends, so a
    /// finished round also reads as paused.
    /// </summary>
    public bool IsPaused
    {
        get { return !_mIsGameRunning; }
    }

    public int ScoreAdd
    {
        get { return _mScoreAdd; }
    }

    public bool IsGameOver
    {
        // The round ends once time drops below zero or the last pickable is gone. _mPickableLeft
        // sits at 999 until OnGameLoaded sets the real count, so this cannot trip early.
        get { return _mTimeLeft < 0 || _mPickableLeft <= 0; }
    }

    public bool IsEndlessMode
    {
        get { return _mEndlessMode; }
    }

    public int ScoreInLevel
    {
        get { return _mScoreInLevel; }
    }


    /// <summary>
    /// Thresholds are matched exactly by IsFinishCombo, and GetMaxComboNum returns the last entry.
    /// </summary>
    public int[] _comboList = { 5, 15, 20 };
    public float _mPlayTimeTotal = 60;

    private bool _mIsGameLoaded = false;

    private int _mScoreTotal = 0;
    private int _mScoreInLevel = 0;
    /// <summary>
    /// Bonus score is kept apart from _mScoreInLevel but is added to it both for display and for
    /// the win check.
    /// </summary>
    private int _mScoreAdd = 0;
    /// <summary>
    /// Sum of the targets of levels already finished, folded in by OnToNextLevel and used only in
    /// endless mode.
    /// </summary>
    private int _mScoreTargetTotal = 0;
    private int _mCurrLevelScoreTarget = 0;

    private float _mTimeLeft = 60;

    private int _mPickableLeft = 999;

    private bool _mIsGameRunning = true;

    private bool _mEndlessMode = false;

    private bool isTimeAudioStarted = false;



    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        // Endless mode is forced off in edit mode whatever the role panel says.
        _mEndlessMode = UIManager.Instance.mEditMode ? false : RoleRelatePanel.Instance.isEndlessMode;

        // In edit mode no loading coroutine runs, so the game loads itself here. It then replaces
        // the count from OnGameLoaded with the pickables already under LevelCreator, inactive ones
        // included.
        if (UIManager.Instance != null && UIManager.Instance.mEditMode)
        {
            OnGameLoaded();
            Pickable[] arr = LevelCreator.Instance.GetComponentsInChildren<Pickable>(true);
            _mPickableLeft = arr.Length;
        }
        isTimeAudioStarted = false;

    }

    // Update is called once per frame
    void Update()
    {
        // Nothing ticks before OnGameLoaded finishes or after the round has ended.
        if (IsGameOver || (!_mIsGameLoaded))
        {
            return;
        }

        if (!IsPaused)
        {
            _mTimeLeft -= Time.deltaTime;

            if (GamerunPanel.instance != null)
            {
                GamerunPanel.instance.SetCountDownTime((int)_mTimeLeft);
            }

            // The cast truncates, so this is true for the whole second from 10.99 down to 10.0.
            // The coroutine sets isTimeAudioStarted before its first yield, which stops it being
            // started again on the following frames of that second.
            if (((int)_mTimeLeft == 10) && !isTimeAudioStarted)
            {
                StartCoroutine("PlayTimeAudio");
            }

        }
    }

    void LateUpdate()
    {
        // Clearing _mIsGameRunning makes this block run once per round; it also makes IsPaused
        // true.
        if (IsGameOver && _mIsGameRunning)
        {
            _mIsGameRunning = false;
            StopCoroutine("PlayTimeAudio");

            if (CheckGameWin())
            {
                AudioController.Instance.StopMusic(AudioController.AudioType.yx_gzs);
                UIManager.Instance.ShowPanelDelay(2, "VictoryPanel", 300);

                Player.Instance.SetPlayerStatus(PlayerStatus.胜利);
            }
            else
            {
                AudioController.Instance.StopMusic(AudioController.AudioType.yx_gzs);
                UIManager.Instance.ShowPanelDelay(2, "FailPanel", 300);

                Player.Instance.SetPlayerStatus(PlayerStatus.失败);
            }
        }
    }


    /// <summary>
    /// scoreGet goes to the level score and scoreAdd to the bonus. In endless mode the display is
    /// cumulative: for example, with totals 1500 and 1200, level score 300, bonus 50 and level
    /// target 900, it shows 1850 against 2100.
    /// </summary>
    public void UpdateScore(int scoreGet, int scoreAdd = 0)
    {
        _mScoreInLevel += scoreGet;
        _mScoreAdd += scoreAdd;

        if (_mEndlessMode)
        {
            GamerunPanel.instance.SetPlayerScore(_mScoreInLevel + _mScoreTotal + _mScoreAdd, _mCurrLevelScoreTarget + _mScoreTargetTotal);
        }
        else
        {
            GamerunPanel.instance.SetPlayerScore(_mScoreInLevel + _mScoreAdd, _mCurrLevelScoreTarget);
        }
    }

    public int GetScoreTarget()
    {
        if (_mEndlessMode)
        {
            return _mCurrLevelScoreTarget + _mScoreTargetTotal;
        }
        else
        {
            return _mCurrLevelScoreTarget;
        }
    }

    public void SetGamePaused(bool paused)
    {
        // Hook input is blocked and unblocked together with the timer.
        _mIsGameRunning = !paused;

        if (PlayerHook.Instance != null)
        {
            PlayerHook.Instance.isCanOperation = !paused;
        }
    }

    public void OnGameLoaded()
    {

        int heroId = DataRecord.GetInt("RoleID", 0);

        PlayerLevelData playerData = ConfigManager.Instance.GetPlayerData(heroId);

        // Half of the hero's ScoreUp entry for its current level is added to the difficulty rate
        // below.
        float extraScore = playerData.ScoreUp[DataRecord.GetRoleLevel(DataRecord.GetInt("RoleID", 0), -1)] / 2f;

        if (UIManager.Instance.mTutorial)
        {
            _mCurrLevelScoreTarget = 2900;
        }
        else if (_mEndlessMode)
        {
            // The cast and then /100*100 round down to whole hundreds. For example, CurrLevelScore
            // 150 with rate 1.5 and extra 10 gives 150 × 11.5 = 1725, then 1700.
            _mCurrLevelScoreTarget = ((int)(MapManager.Instance.CurrLevelScore * (MapRandom.Instance.hardLevelRate + extraScore))) / 100 * 100;
        }
        else
        {
            _mCurrLevelScoreTarget = ((int)(MapManager.Instance.CurrLevelScore * (MapManager.Instance.LevelRate + extraScore))) / 100 * 100;

        }

        if (_mEndlessMode)
        {
            _mPickableLeft = MapRandom.Instance.PickableTotal;
        }
        else
        {
            _mPickableLeft = MapManager.Instance.PickableTotal;
        }


      
        // Round time is the base plus the hero's TimeUp for its level, for example 60 + 15 = 75
        // seconds.
        _mTimeLeft = _mPlayTimeTotal + ConfigManager.Instance.GetPlayerData(heroId).TimeUp[DataRecord.GetRoleLevel(heroId, -1)];

        UIManager.Instance.ShowPanel("GameRunPanel", 0);
        UIManager.Instance.ShowPanel("ChestBonusPanel", 0);
        GamerunPanel.instance.Init();

        if (_mEndlessMode)
        {
            GamerunPanel.instance.SetPlayerScore(_mScoreTotal, _mScoreTargetTotal + _mCurrLevelScoreTarget);
        }
        else
        {
            GamerunPanel.instance.SetPlayerScore(0, _mCurrLevelScoreTarget);
        }


        // The tutorial skips the item tip and shows the target panel at once.
        if (!UIManager.Instance.mTutorial)
        {
            ShowTipAndTarget();
        }
        else
        {
            UIManager.Instance.ShowPanel("ScoreTargetPanel", 300);

            ScoreTargetPanel.instance.ShowGameTarget();
        }

        // Set last, so Update does not count down while the setup is still running.
        _mIsGameLoaded = true;
    }

    public void ShowTipAndTarget()
    {
        StartCoroutine(ShowTipAndTargetCor());
    }

    IEnumerator ShowTipAndTargetCor()
    {
        // CurrentLevelIndex is 1-based, hence the minus one; edit mode reads entry 0, and endless
        // mode uses a fixed key instead of a level ID.
        int index = UIManager.Instance.mEditMode ? 0 : MapManager.Instance.CurrentLevelIndex - 1;
        string curLevelId = Instance.IsEndlessMode ? "无尽模式" : MapManager.Instance._levelIdAll[index];
        ItemTipData itemTip = UIManager.Instance.mEditMode ? null : ConfigManager.Instance.GetItemTipData(curLevelId);
        if (itemTip != null)
        {
            UIManager.Instance.ShowPanel("NewItemTipPanel", 300);
            NewItemTip.Instance.ShowTip(itemTip);

            // Polls each frame until the tip panel is hidden, so the target panel only appears
            // after the tip is dismissed.
            while (NewItemTip.Instance.gameObject.activeSelf)
            {
                yield return 0;
            }
        }

        UIManager.Instance.ShowPanel("ScoreTargetPanel", 300);
        ScoreTargetPanel.instance.ShowGameTarget();
    }

    public int GetMaxComboNum()
    {
        int num = _comboList.Length;
        if (num <= 0)
        {
            return 0;
        }

        return _comboList[num - 1];
    }

    /// <summary>
    /// 完成一次combo
    /// </summary>
    public int IsFinishCombo(int currCombo)
    {
        // Returns the index of the threshold that equals the combo exactly. With {5,15,20}, a
        // combo of 15 gives 1 and 16 gives -1.
        for (int i = 0; i < _comboList.Length; i++)
        {
            if (currCombo == _comboList[i])
                return i;
        }

        return -1;
    }


    void OnApplicationPause()
    {
        // Auto-pauses only during a running round that is not showing a loading panel; the
        // tutorial never auto-pauses.
        if (_mIsGameRunning && !UIManager.Instance.IsPanelActive("LoadingPanel") && !UIManager.Instance.IsPanelActive("LoadingPanelMain"))
        {
            if (!UIManager.Instance.mTutorial)
            {
                SetGamePaused(true);
                UIManager.Instance.ShowPanel("PausePanel", 300);
            }
        }
    }

    public void AddTime(float time)
    {
        // The display is refreshed here instead of waiting for the next Update. Time is added even
        // while paused.
        AudioController.Instance.Play(AudioController.AudioType.yx_buff);

        _mTimeLeft += time;
        GamerunPanel.instance.SetCountDownTime((int)_mTimeLeft);
    }

    public void OnPickableDestroy()
    {
        _mPickableLeft--;
    }

    public void OnToNextLevel()
    {
        // This level's score and target are folded into the running totals before Reset clears
        // them, which keeps the endless-mode display and win check cumulative.
        _mScoreTotal += (_mScoreInLevel + _mScoreAdd);
        _mScoreTargetTotal += _mCurrLevelScoreTarget;
        Reset();
    }

    public void RestartCurrLevel()
    {
        Reset();
    }

    bool CheckGameWin()
    {
        if (_mEndlessMode)
        {
            // Reaching the target exactly counts as a win in both modes.
            if (_mScoreInLevel + _mScoreTotal + _mScoreAdd < _mCurrLevelScoreTarget + _mScoreTargetTotal)
            {
                return false;
            }
        }
        else
        {
            if (_mScoreInLevel + _mScoreAdd < _mCurrLevelScoreTarget)
            {
                return false;
            }
        }

        return true;
    }

    void Reset()
    {
        _mTimeLeft = _mPlayTimeTotal;
        // 999 keeps IsGameOver false until OnGameLoaded sets the real count, and clearing
        // _mIsGameLoaded stops the countdown until then.
        _mPickableLeft = 999;
        _mIsGameRunning = true;
        _mScoreInLevel = 0;
        _mScoreAdd = 0;
        _mIsGameLoaded = false;
        isTimeAudioStarted = false;

        StopCoroutine("PlayTimeAudio");
    }

    /// <summary>
    /// Runs until LateUpdate or Reset stops it. Each pass resets the counter's parent to normal
    /// size and waits a second. While time is between 0 and 10 and play is not paused, it plays a
    /// tick and tweens the parent to double size over 0.3 seconds, giving one pulse per second.
    /// </summary>
    IEnumerator PlayTimeAudio()
    {
        isTimeAudioStarted = true;
        while (true)
        {
            GamerunPanel.instance.countDownTxt.transform.parent.localScale = Vector3.one;

            yield return new WaitForSeconds(1f);
            if (_mTimeLeft < 10 && _mTimeLeft > 0)
            {
                if (!IsPaused)
                {
                    AudioController.Instance.Play(AudioController.AudioType.yx_daojishi);

                    //缩放倒计时
                    GamerunPanel.instance.countDownTxt.transform.parent.DOScale(2, 0.3f);
                }
            }
            else
            {
                GamerunPanel.instance.countDownTxt.transform.localScale = Vector3.one;
            }

        }
    }



    /// <summary>
    /// Negative values shrink the count; reaching zero ends the round at the next LateUpdate.
    /// </summary>
    public void AddPickableLeft(int i)
    {
        _mPickableLeft += i;
    }


}
