/*
 * Level select screen. Level buttons call ShowLevelDetail, which slides the detail view up and
 * fills in the level's number, name, chapter and best score; HideLevelDatail slides it back down.
 * A tap on empty space, the back button or a day/night switch also hides it, and OnGameStart hands
 * off to LoadingPanel. In tutorial mode, cover and finger objects guide the player to a level and
 * then to the start button. The back button and scrolling are off, and the detail cannot be hidden
 * until the game starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选关界面
/// </summary>
public class LevelSelectPanel : MonoBehaviour {

    private static LevelSelectPanel mInstance;
    public static LevelSelectPanel Instance { get { return mInstance; } }



    public GameObject curObj;

    public int curLevelId;

    public Text levelIndexTxt;
    public Text levelNameTxt;
    public Text levelScoreTxt;

    public GameObject arrowObj;

    public GameObject detailObj;

    public GameObject dayPart;
    public GameObject nightPart;

    public  GridLayoutGroup viewGrid;
    public  RectTransform gridTran;

    public Text capterTxt;

    public GameObject levelParent;

    public GameObject blackCoverItem;
    public GameObject fingerItem;

    //teching
    public GameObject blackCoverClick;

    public GameObject fingerClick;

    public GameObject btnStart;

    public GameObject btnBack;

    public ScrollRect scroll;



    void Awake()
    {
        mInstance = this;



        var rootRect = UIManager.Instance.uiRoot.GetComponent<RectTransform>();
        // Each grid cell is one page the size of the UI root, and the grid is four pages wide.
        // With a root 1280 wide, the grid is 5120 wide and its x is 2560 - 640 = 1920.
        viewGrid.cellSize = new Vector2(rootRect.rect.width, rootRect.rect.height);

        gridTran.sizeDelta = new Vector2(rootRect.rect.width * 4, rootRect.rect.height);

        gridTran.localPosition = new Vector3(gridTran.rect.width / 2 - rootRect.rect.width / 2, 0, 0);

        var scaleW = rootRect.rect.width / 1280;
        var scaleH = rootRect.rect.height / 720;

        // The level layout scales from a 1280x720 design; for example, a 1920x1080 root gives 1.5
        // on both axes.
        levelParent.transform.localScale = new Vector3(scaleW, scaleH, 0);

    }


    void OnEnable()
    {
        blackCoverItem.SetActive(UIManager.Instance.mTutorial);
        fingerItem.SetActive(UIManager.Instance.mTutorial);

        //teching
        this.blackCoverClick.SetActive(false);
        this.fingerClick.SetActive(false);
        btnBack.SetActive(!UIManager.Instance.mTutorial);

        // Scrolling is off in the tutorial so the level under the finger stays in place.
        if (UIManager.Instance.mTutorial)
        {
            this.scroll.enabled = false;
        }

    }




    // Update is called once per frame
    void Update ()
    {
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            if (!detailObj.activeSelf)
            {
                return;
            }

            // A press that selects no UI object counts as a tap outside and hides the open detail.
            if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
            {
                this.HideLevelDatail();
            }
        }

    }


    /// <summary>
    /// 展示选关详情
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    public void ShowLevelDetail(int id,string name)
    {
        this.blackCoverClick.SetActive(UIManager.Instance.mTutorial);
        this.fingerClick.SetActive(UIManager.Instance.mTutorial);

        // The arrow is moved under curObj, which the calling item must set first, and placed 50
        // units above its centre.
        this.arrowObj.transform.SetParent(this.curObj.transform);
        this.arrowObj.transform.localScale = Vector3.one;
        this.arrowObj.transform.localPosition = new Vector3(0, 50, 0);
        this.arrowObj.SetActive(true);

        curLevelId = id;
        // The best score is read from the key Level plus the id, and is 0 if none was stored.
        levelScoreTxt.text = "本关最高分: " + DataRecord.GetInt("Level" + id, 0);
        levelIndexTxt.text = "第" + id + "关";

        levelNameTxt.text = name;

        var rootRect = UIManager.Instance.uiRoot.GetComponent<RectTransform>();

        this.detailObj.SetActive(true);
        this.detailObj.transform.DOLocalMoveY(-rootRect.rect.height / 2, 0.5f);

        // Ten levels per chapter: ids 1-10 give chapter 1 and ids 11-20 give chapter 2.
        capterTxt.text = "第" + ((id - 1) / 10 + 1) + "章";


        // The tutorial moves its cover and finger from the level list to the start button here.
        if (UIManager.Instance.mTutorial)
        {
            this.blackCoverItem.SetActive(false);
            this.fingerItem.SetActive(false);
        }
    }


    /// <summary>
    /// 消失选关详情
    /// </summary>
    public void HideLevelDatail()
    {
        // In the tutorial the detail cannot be closed, so every hide is ignored until OnGameStart
        // clears the flag.
        if (UIManager.Instance.mTutorial)
        {
            return;
        }

		if (arrowObj != null&&arrowObj.activeSelf) {
			this.arrowObj.SetActive(false);
		}
        var panelRect = transform.GetComponent<RectTransform>();

        // Moves the detail 250 units below its shown position when the panel and the UI root are
        // the same height.
        this.detailObj.transform.DOLocalMoveY(-250 - panelRect.rect.height / 2, 0.3f);
    }


    /// <summary>
    /// 关卡开始游戏
    /// </summary>
    public void OnGameStart()
    {
        this.HideLevelDatail();

        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        
        // LoadingPanel is shown before its Instance is used; Instance is set in its Awake, and its
        // coroutine needs an active object.
        UIManager.Instance.ShowPanel("LoadingPanel", 200);
        LoadingPanel.Instance.OnGameLoad();




        // Leaving the tutorial is saved and cleared here. The start button goes back under
        // detailObj, where the tutorial had moved it, and the detail view the tutorial kept open
        // is hidden now.
        if (UIManager.Instance.mTutorial)
        {
            DataRecord.SetBool( "tutorial",false);
            UIManager.Instance.mTutorial = false;

            this.btnStart.transform.SetParent(this.detailObj.transform);
            this.HideLevelDatail();
        }

        UIManager.Instance.HidePanel("MissionPanel", true);



    }


    /// <summary>
    /// 进入黑夜关卡
    /// </summary>
    public void OnChangeToNight()
    {

        // The night levels open only after level 20 is passed.
        if (!DataRecord.GetMissionPass(20))
        {
            UIManager.Instance.ShowPanel("TipsPanel", 0);
            TipsPanel.Instance.ShowTips(" 通关后，\n开启隐藏黑夜关卡" );
            return;
        }

      
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);	
       
        this.dayPart.SetActive(false);
        this.nightPart.SetActive(true);
        this.HideLevelDatail();
    }

    /// <summary>
    /// 回到白天关卡
    /// </summary>
    public void OnChangeToDay()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);	

        this.dayPart.SetActive(true);
        this.nightPart.SetActive(false);
        this.HideLevelDatail();
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void OnBack()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);	
		// A y above -400 means the detail is open. With a root 720 high, the detail sits at -360
		// when shown and -610 when hidden, so the first press closes it and the second leaves for
		// RolePanel.
		if (detailObj.transform.localPosition.y > -400) {
            HideLevelDatail();
		} else {
            HideLevelDatail();
            UIManager.Instance.HidePanel("MissionPanel", false);
            UIManager.Instance.ShowPanel("RolePanel", 0);


		}





    }
}
