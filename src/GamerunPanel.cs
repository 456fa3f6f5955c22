/*
 * Drives the in-run HUD. GameManager and PlayerHook push score, remaining time and combo into the
 * Set and Show methods, which update text and fill bars and spawn pooled popups. Item buttons
 * spend counts stored in DataRecord and refresh them through UpdateItemNum, or open ShopPanel when
 * a count is empty. Init must run before each run to reset the timer, chests, goal flag and item
 * counts, and the countdown coroutine then unpauses the game. In tutorial mode ShowTutorial pauses
 * play and unlocks one button, and only a press on that button resumes the game.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GamerunPanel : MonoBehaviour {
	public const string m_name = "GameRunPanel";
	/// <summary>
	/// Set in Awake; Init and other code reach the panel through it.
	/// </summary>
	public static GamerunPanel instance;


	public Image comboBar1;
	public Image comboBar2;
	public Text comboTxt;
	public Text scoreTxt;

    public Text LevelTxt;
    public Text CoinTxt;

	public Image TimecountDown;
	public Image playTimeCountDownImg;
    public Text countDownTxt;
    public GameObject countDownPanel;
    public Text timeTxt;
    public Image timePic;

	public Transform comboTarget;
	public Transform scoreTarget;
	public Transform rewardTarget;


    public Animation[] chestAnims;

    public Text goldHandNum;
    public Text honeyNum;
    public Text luckyNum;
    public Text bombNum;
    public GameObject goldHandBulbTip;
    public GameObject honeyBulbTip;
    public GameObject luckyTip;
    public GameObject bombBulbTip;

    public Sprite[] countDownImage;
    public Sprite[] rewardImage;

    /// <summary>
    /// Set once the goal effect has been spawned in a run, so SetPlayerScore fires it only once;
    /// Init clears it.
    /// </summary>
    public bool getGoal = false;

    public GameObject btnGoldHand;
    public GameObject btnLuck;
    public GameObject btnBomb;
    public GameObject btnHoney;

    public GameObject fingerObj;

    /// <summary>
    /// Each flag lets its item button act once during the tutorial; ShowTutorial sets one flag and
    /// that button clears it after use.
    /// </summary>
    [HideInInspector]public  bool allowGoldHand;
    [HideInInspector]public  bool allowLuck;
    [HideInInspector]public  bool allowBomb;
    [HideInInspector]public  bool allowHoney;

    public GameObject BlackCover;

    public GameObject TutorialObj;

    public Text TutorialTxt;

    /// <summary>
    /// Extra play seconds for the chosen role at its level, read in Init and added to the run
    /// total, so the time bar's full length includes them.
    /// </summary>
    private float timeUp;

    void Awake()
    {
        instance = this;

     
        // In edit mode the start countdown runs as soon as the panel wakes, and it unpauses the
        // game when it ends.
        if (UIManager.Instance.mEditMode)
        {
            StartCountDown();
        }
    }

    
    // Use this for initialization
    void Start ()
    {
        // Shows the current coin count once, then follows every later change through
        // CoinChangedCall; OnDestroy removes the handler so a destroyed panel is not called.
        UpdateCoin(DataRecord.GetItem(ItemType.金币));
        DataRecord.CoinChangedCall += UpdateCoin;
    }


    void OnEnable()
    {
        // Each time the panel is shown, the tutorial text and pointer start hidden; ShowTutorial
        // turns them on again.
        this.TutorialObj.SetActive(false);
        this.fingerObj.SetActive(false);
    }

    public void SetPlayerScore(int score,int maxScore)
	{
		scoreTxt.text = string.Empty  + score + " / " + maxScore;

		// The goal effect fires the first time the score reaches the target while the player can
		// act. For example, 120 / 100 spawns it once, and later scores leave it alone until Init
		// resets getGoal.
		if (score >= maxScore && !getGoal && PlayerHook.Instance.isCanOperation)
		{
            GameObject effect = SpawnPool.Instance.ShowPoolItem( prefabType. 目标达成).gameObject;
            effect.transform.localPosition = Vector3.zero;
			getGoal = true;
		}
    }

    public void SetCountDownTime(int time)
    {
        countDownTxt.text = string.Empty + time ;

        // Fill is remaining time over the whole run time. With a total of 60 and timeUp 10, time
        // 35 gives 35 / 70 = 0.5.
        playTimeCountDownImg.fillAmount = (float)time / (GameManager.Instance._mPlayTimeTotal + timeUp);
    }


    public void SetComboCount(int count)
    {
        comboTxt.text = string.Empty + count;

        // A broken combo also empties both combo bars; a count of 1 only updates the text and
        // shows no popup.
        if (count == 0)
        {
            this.UpdateComboBar(0);
        }

        if(count>1)
        {
            ShowComboTips(count);
        }
    }

    public void UpdateComboBar(int process,int max = 20)
    {
        // Bar 1 covers the first 30% of max and bar 2 the remaining 70%, and Image.fillAmount
        // clamps both to 0..1. With max 20, process 3 gives bar 1 at 0.5 and bar 2 below zero,
        // shown empty; process 13 gives bar 1 full and bar 2 at 7 / 14 = 0.5.
        comboBar1.fillAmount = process / (0.3f * max);
        comboBar2.fillAmount = (process - 0.3f * max) / (0.7f * max);
    }


    public void ComboChestOpen(int chestIndex)
    {
        var anims = chestAnims[chestIndex];

        // Init leaves each chest's Open clip frozen at time 0 with speed 0. The speed must go back
        // to 1 and the time to 0 before playing, or the chest would not move. chestIndex must be
        // within chestAnims.
        AnimationState state = anims["Open"];
        state.time = 0f;
        state.speed = 1f;

        chestAnims[chestIndex]. Play("Open");

    }


    public void UpdateCoin(int num = 0)
    {
        CoinTxt.text = num.ToString();
    }

    public void UpdateItemNum()
    {
        // The same steps run for each of the four items. The tip shows only while the stored count
        // is above zero and is toggled only when its state differs, while the count text is
        // written every time.
        int bombNums = DataRecord.GetItem(ItemType.炸弹);
        if (bombNums <= 0 )
        {
            if ( bombBulbTip.activeSelf)
            {
                bombBulbTip.SetActive(false);
            }
        }
        else
        {
            if ( !bombBulbTip.activeSelf)
            {


                bombBulbTip.SetActive(true);
            }
        }


        bombNum.text = bombNums.ToString();



        int goldHandNums = DataRecord.GetItem(ItemType.点金手);
        if (goldHandNums <= 0 )
        {
            if ( goldHandBulbTip.activeSelf)
            {
                goldHandBulbTip.SetActive(false);
            }
        }
        else
        {
            if ( !goldHandBulbTip.activeSelf)
            {
                goldHandBulbTip.SetActive(true);
            }
        }

        goldHandNum.text = goldHandNums.ToString();

        int honeyNums = DataRecord.GetItem(ItemType.蜂蜜罐);

        if (honeyNums <= 0 )
        {
            if ( honeyBulbTip.activeSelf)
            {
                honeyBulbTip.SetActive(false);
            }
        }
        else
        {
            
            if ( !honeyBulbTip.activeSelf)
            {

                honeyBulbTip.SetActive(true);
            }
        }

        honeyNum.text = DataRecord.GetItem(ItemType.蜂蜜罐).ToString();

        int luckyNums = DataRecord.GetItem(ItemType.幸运草);
        if (luckyNums <= 0 )
        {
            if ( luckyTip.activeSelf)
            {
                luckyTip.SetActive(false);
            }
        }
        else
        {
            if ( !luckyTip.activeSelf)
            {
                luckyTip.SetActive(true);

            }
        }

        luckyNum.text = DataRecord.GetItem(ItemType.幸运草).ToString();
    }


    public void Init()
    {
        // During the tutorial every item button starts locked; ShowTutorial unlocks one at a time.
        if (UIManager.Instance.mTutorial)
        {
            this.allowBomb = false;
            this.allowGoldHand = false;
            this.allowHoney = false;
            this.allowLuck = false;
        }



        int roleId = DataRecord.GetInt("RoleID");

        // The role level picks the entry in the role's TimeUp array, so it must fall within that
        // array.
        this.timeUp = ConfigManager.Instance.GetPlayerData(roleId).TimeUp[DataRecord.GetRoleLevel(roleId,-1)];
        

        // Starting at the full time fills the bar. It shows just under full when total plus timeUp
        // has a fraction, because the int cast truncates.
        SetCountDownTime((int)(GameManager.Instance._mPlayTimeTotal + timeUp) );

        // Endless mode shows HardLevel plus one; other modes show CurrentLevelIndex as it is.
        LevelTxt.text = GameManager.Instance.IsEndlessMode ? (MapRandom.Instance.HardLevel + 1).ToString() : MapManager.Instance.CurrentLevelIndex.ToString();
        

        UpdateItemNum();


        countDownPanel.SetActive(false);



        // Resets the combo text and empties both bars.
        instance.SetComboCount(0);

        // Plays each chest's Open clip at time 0 with speed 0, which holds the first frame so
        // every chest starts closed; ComboChestOpen later restores the speed.
        for (int i = 0; i < chestAnims.Length; ++i)
        {
            var anims = chestAnims[i];

            var state = anims["Open"];
            state.time = 0f;
            state.speed = 0f;

            chestAnims[i].Play("Open");

        }

        getGoal = false;

        // Puts the countdown text's parent at Vector3.one and pauses any DOTween tween on it, so a
        // run starts with that object still.
        countDownTxt.transform.parent.localPosition = Vector3.one;

        countDownTxt.transform.parent.DOPause();

    }



    /// <summary>
	/// button to pause the game.
	/// </summary>
    public void OnPause()
    {
        
        // Pausing is refused in the tutorial. Outside it, pausing works only while a game is
        // running and not already paused.
        if (UIManager.Instance.mTutorial)
        {
            return;
        }
        if (PlayerHook.Instance != null && GameManager.Instance != null && !GameManager.Instance.IsGameOver  && !GameManager.Instance.IsPaused)
        {
			
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            UIManager.Instance.ShowPanel("PausePanel", 300);
            GameManager.Instance.SetGamePaused(true);
            Debug.Log("pause Game");
        }
    }
	



    public void OnBomb()
    {
 

        // Tutorial path: only the button that ShowTutorial unlocked works. It uses the item
        // without checking or spending stock, relocks itself, removes the black cover and resumes
        // the game that ShowTutorial paused.
        if (allowBomb && UIManager.Instance.mTutorial)
        {
            PlayerHook.Instance.OnBomb();
            this.allowBomb = false;
            this.BlackCover.SetActive(false);
            GameManager.Instance.SetGamePaused(false);


            HideTutorialTxt();

            return;
        }

        // Any other press during the tutorial is ignored.
        if (UIManager.Instance.mTutorial)
        {


            return;
        }

        if (PlayerHook.Instance != null && GameManager.Instance != null && !GameManager.Instance.IsGameOver && !GameManager.Instance.IsPaused)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);

            var itemNum = DataRecord.GetItem(ItemType.炸弹 );

            // With stock the bomb is used; with none the shop opens instead.
            if (itemNum > 0)
            {
                PlayerHook.Instance.OnBomb();
            }
            else
            {
                UIManager.Instance.ShowPanel("ShopPanel", 200);
            }

        }
    }


    public void OnHoneyPot()
    {
        if (allowHoney && UIManager.Instance.mTutorial)
        {
            PlayerHook.Instance.OnHoneyPot();
            this.allowHoney = false;
            this.BlackCover.SetActive(false);
            GameManager.Instance.SetGamePaused(false);

            HideTutorialTxt();

            return;
        }

        if (UIManager.Instance.mTutorial)
        {
      

            return;
        }

        if (PlayerHook.Instance != null && GameManager.Instance != null && !GameManager.Instance.IsGameOver && !GameManager.Instance.IsPaused)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            var itemNum = DataRecord.GetItem(ItemType.蜂蜜罐 );
            // Spends one pot after using it and refreshes all counts and tips through
            // UpdateItemNum; with no stock the shop opens instead.
            if (itemNum > 0)
            {
                PlayerHook.Instance.OnHoneyPot();
                DataRecord.AddItem( ItemType.蜂蜜罐, -1);
                UpdateItemNum();
            }
            else
            {
                UIManager.Instance.ShowPanel("ShopPanel", 200);
            }
        }
    }

    public void OnLuckyClover()
    {
        if (allowLuck && UIManager.Instance.mTutorial)
        {
            PlayerHook.Instance.OnLuckyClover();
            this.allowLuck = false;
            this.BlackCover.SetActive(false);
            GameManager.Instance.SetGamePaused(false);


            HideTutorialTxt();

            return;
        }

        if (UIManager.Instance.mTutorial)
        {
            return;
        }

        if (PlayerHook.Instance != null && GameManager.Instance != null && !GameManager.Instance.IsGameOver && !GameManager.Instance.IsPaused)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            var itemNum = DataRecord.GetItem(ItemType.幸运草);
            if (itemNum > 0)
            {
                PlayerHook.Instance.OnLuckyClover();
                DataRecord.AddItem(ItemType.幸运草 , -1);
                UpdateItemNum();
            }
            else
            {
                UIManager.Instance.ShowPanel("ShopPanel", 200);
                
            }
        }

        // Logged on every call that gets past the tutorial checks, whether or not an item was
        // used.
        DortanorLog.Log("幸运草");

    }

    public void OnGoldHand()
    {
        if (allowGoldHand && UIManager.Instance.mTutorial)
        {
            // Follows the same tutorial unlock rule as OnBomb, and the gold effect runs with 15f,
            // as in the normal path.
            PlayerHook.Instance.SetChangeToGold(15f);

            this.allowGoldHand = false;
            this.BlackCover.SetActive(false);
            GameManager.Instance.SetGamePaused(false);


            HideTutorialTxt();

            return;
        }

        if (UIManager.Instance.mTutorial)
        {
  
            return;
        }

        if (PlayerHook.Instance != null && GameManager.Instance != null && !GameManager.Instance.IsGameOver && !GameManager.Instance.IsPaused)
        {
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            var itemNum = DataRecord.GetItem( ItemType.点金手);
            if (itemNum > 0)
            {
                PlayerHook.Instance.SetChangeToGold(15f);
                DataRecord.AddItem( ItemType.点金手 , -1);
                UpdateItemNum();
            }
            else
            {
                UIManager.Instance.ShowPanel("ShopPanel", 200);
            }
        }

    }


    /// <summary>
    /// Unlike the other item buttons, this one has no tutorial gate. It spends one 金刚钻 before
    /// calling SetThrogh(15f), or opens the shop when none is left.
    /// </summary>
    public void OnBit()
    {

        if (PlayerHook.Instance != null && GameManager.Instance != null && !GameManager.Instance.IsGameOver && !GameManager.Instance.IsPaused)
        {

            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            var itemNum = DataRecord.GetItem( ItemType.金刚钻);
            if (itemNum > 0)
            {
                DataRecord.AddItem( ItemType.金刚钻 ,-1);
                PlayerHook.Instance.SetThrogh(15f);
                UpdateItemNum();
            }
            else
            {
                  UIManager.Instance.ShowPanel("ShopPanel", 200);
            }
        }

    }




    public void StartCountDown()
    {
        StartCoroutine(StartCountDownCoroutine());

    }



    /// <summary>
    /// Shows the four countDownImage sprites in order, each for 0.5 seconds while the panel grows
    /// from scale 1 to 2, so the count takes about two seconds. countDownImage must hold at least
    /// four sprites.
    /// </summary>
    public IEnumerator StartCountDownCoroutine()
    {
        countDownPanel.SetActive(true);
        int index = 0;
        while (index < 4)
        {
            timePic.sprite = countDownImage[index];
            timePic.SetNativeSize();

            countDownPanel.transform.localScale = Vector3.one;
            countDownPanel.transform.DOScale(2f, 0.5f);

            yield return new WaitForSeconds(0.5f);
            index++;
        }

        countDownPanel.SetActive(false);

        // The game resumes only after the last image, so play stays paused during the count.
        GameManager.Instance.SetGamePaused(false);
    }

    public void ShowScoreTips( int _mScore)
	{
        // Popups come from SpawnPool and are placed at the world position of their target
        // transform; this one shows the amount with a plus sign.
        GameObject obj  = SpawnPool.Instance.ShowPoolItem( prefabType. 得分数字 ).gameObject;
		obj.GetComponentInChildren<Text>().text = "+" + _mScore;
		obj.transform.position = scoreTarget.position;
	}
	
	public void ShowComboTips(int _mCombo)
	{
        GameObject obj  = SpawnPool.Instance.ShowPoolItem( prefabType. 连击数字).gameObject;
		// The combo popup shows the count followed by a fixed suffix.
		obj.GetComponentInChildren<Text>().text = _mCombo + "连击";
		obj.transform.position = comboTarget.position;
	}
	
	public void ShowComboRewardTips(int index)
	{
        GameObject obj  = SpawnPool.Instance.ShowPoolItem( prefabType. 连击奖励).gameObject;
		// index picks the reward sprite and must be within rewardImage.
		obj.GetComponentInChildren<Image>().sprite = rewardImage[index];
		obj.transform.position = rewardTarget.position;
	}


    public void ShowComboFailTips()
    {
        GameObject obj  = SpawnPool.Instance.ShowPoolItem( prefabType. 连击失败).gameObject;
        obj.transform.position = rewardTarget.position;
    }

    public void ShowTutorial()
    {
        // The number of entries already in TutorialManager.list picks both the text in strList and
        // the step: 0 luck, 1 gold hand, 2 honey, 3 bomb.
        var index = TutorialManager.Instance.list.Count ;

        this.fingerObj.SetActive(true);

        this.ShowTutorialTxt(TutorialManager.Instance.strList[index]);

        // Play stays paused until the unlocked button is pressed, and that button's handler
        // resumes it.
        GameManager.Instance.SetGamePaused(true);

        switch (index)
        {
            case 0:
        

                // Moving the button under the panel root and to the last sibling draws it above
                // the black cover that ShowTutorialTxt has just raised. The finger is then placed
                // at the button's new local position.
                this.btnLuck.transform.SetParent(this.transform);
                this.fingerObj.transform.localPosition = this.btnLuck.transform.localPosition;
                this.btnLuck.transform.SetAsLastSibling();
                this.allowLuck = true;
                break;
            case 1:
             
                this.btnGoldHand.transform.SetParent(this.transform);
                this.fingerObj.transform.localPosition = this.btnGoldHand.transform.localPosition;
                this.btnGoldHand.transform.SetAsLastSibling();
                this.allowGoldHand = true;
                break;
            case 2:
             
                this.btnHoney.transform.SetParent(this.transform);
                this.fingerObj.transform.localPosition = this.btnHoney.transform.localPosition;
                this.btnHoney.transform.SetAsLastSibling();
                this.allowHoney = true;
                break;
            case 3:
       
                this.btnBomb.transform.SetParent(this.transform);
                this.fingerObj.transform.localPosition = this.btnBomb.transform.localPosition;
                this.btnBomb.transform.SetAsLastSibling();
                this.allowBomb = true;
                break;
            // From the fifth entry on, no button is unlocked, but the text and finger still show.
            default:
                break;

        }

        // Raised last so the pointer draws above the cover, the text and the button.
        this.fingerObj.transform.SetAsLastSibling();


    }

    public void ShowTutorialTxt(string str)
    {
        // Raises the cover first and then the tutorial text, so the text sits above the cover;
        // ShowTutorial raises the button and finger after this.
        this.BlackCover.SetActive(true);
        this.BlackCover.transform.SetAsLastSibling();
        this.TutorialObj.transform.SetAsLastSibling();
        this.TutorialObj.SetActive(true);

        this.TutorialTxt.text = str;
    }

    public void HideTutorialTxt()
    {
  
        // Hides the text, pointer and cover; buttons moved by ShowTutorial stay under the panel
        // root.
        this.TutorialObj.SetActive(false);
        this.fingerObj.SetActive(false);
        this.BlackCover.SetActive(false);
    }


    void OnDestroy()
    {
        DataRecord.CoinChangedCall -= UpdateCoin;
    }

}
