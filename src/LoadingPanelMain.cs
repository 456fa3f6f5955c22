/*
 * Runs the start screen. The first tap loads config data and builds the role cards, then either
 * enters the tutorial or loads the "Main" scene. If a role panel already exists, the tap only
 * swaps panels. The same panel holds buttons that forward to SDK pages (mail, CDKey, help, about,
 * more games) and a badge showing the unread-mail count. Escape exits the game through PaymentSDK.
 * _mClicked lets only one tap through, and OnEnable resets it each time the panel is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadingPanelMain : MonoBehaviour     ,IPointerClickHandler
{
    public GameObject _mLoadingCircle;
    public Text _mStartTip;

    /// <summary>
    /// Set in Awake, so with more than one copy the last one to wake is the one that Instance
    /// returns.
    /// </summary>
    private static LoadingPanelMain _mInstance;

    /// <summary>
    /// One-shot guard against starting the load coroutines twice; OnEnable clears it so that a
    /// re-shown panel accepts a new tap.
    /// </summary>
    bool _mClicked = false;

    public static LoadingPanelMain Instance
    {
        get { return _mInstance; }
    }

    // Use this for initialization
    void Awake()
    {
        _mInstance = this;
    }

    public Text mailCntLbl;

    void Start()
    {
        updateMailCnt();
    }
    void OnEnable()
    {
        _mClicked = false;
        // Restores the idle look each time the panel is shown: the tap hint is visible and the
        // spinner is hidden.
        _mLoadingCircle.gameObject.SetActive(false);
        _mStartTip.gameObject.SetActive(true);
    }
	
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClose();
        }

    }

    /// <summary>
    /// The order matters here. Config must be loaded first because LoadPlayers reads the hero
    /// config. LoadPlayers also dereferences RoleRelatePanel.Instance, so RolePanel is shown first
    /// when that instance is still null. The panel stays hidden while the cards are built, is shown
    /// again once they exist, and the async scene load starts last.
    /// </summary>
    IEnumerator LoadMain()
    {
        //加载数据
        yield return ConfigManager.Instance.InitCoroutine();
        if (RoleRelatePanel.Instance == null)
        {
            //创建人物界面
            UIManager.Instance.ShowPanel("RolePanel");
        }
        //初始化界面数据
        UIManager.Instance.HidePanel("RolePanel");
        // Waits for every card to be instantiated, one per frame, before RolePanel reappears.
        yield return StartCoroutine(RoleCreator.Instance.LoadPlayers());
        UIManager.Instance.ShowPanel("RolePanel");
        UIManager.Instance.HidePanel("LoadingPanelMain");
        yield return Application.LoadLevelAsync("Main");

    }
    /// <summary>
    /// Prepares the same data as LoadMain but loads no scene here; it hands off to LoadingPanel,
    /// which is shown with 200 as the second argument, through OnGameLoad.
    /// </summary>
    IEnumerator LoadTutorial()
    {
        //加载数据
        yield return ConfigManager.Instance.InitCoroutine();
        if (RoleRelatePanel.Instance == null)
        {
            //创建人物界面
            UIManager.Instance.ShowPanel("RolePanel");
        }
        UIManager.Instance.HidePanel("RolePanel");
        yield return StartCoroutine(RoleCreator.Instance.LoadPlayers());
        UIManager.Instance.ShowPanel("LoadingPanel", 200);
        LoadingPanel.Instance.OnGameLoad();
        UIManager.Instance.HidePanel("LoadingPanelMain");

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_mClicked)
        {
            _mClicked = true;
            // A null instance means the role cards were never built, so a full load runs with the
            // spinner showing; otherwise the tap just returns to the existing RolePanel.
            if (RoleRelatePanel.Instance == null)
            {
                // mTutorial picks the route, either tutorial loading or the Main scene.
                if (UIManager.Instance.mTutorial)
                {
                    StartCoroutine(LoadTutorial());
                }
                else
                {
                    StartCoroutine(LoadMain());
                }
                _mStartTip.gameObject.SetActive(false);
                _mLoadingCircle.gameObject.SetActive(true);
                
            }
            else
            {
                UIManager.Instance.HidePanel("LoadingPanelMain");
                UIManager.Instance.ShowPanel("RolePanel");
            }
            

        }
    }

    public void OnKefu()
    {
        AldeniaSDK.Instance.OpenKefu();
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
    }

    public void OnMoreGame()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        if (PaymentSDK.getInstance().haveMoreGame())
        {
            PaymentSDK.getInstance().startMoreGame();
        }
    }

    /// <summary>
    /// The badge is the label's parent object: it is hidden for a count of 0, and for a count of 3
    /// it is shown with the text "3".
    /// </summary>
    public void updateMailCnt()
    {
        int cnt = AldeniaSDK.Instance.GetUnReadMailCount();
        if (cnt == 0)
        {
           mailCntLbl.transform.parent.gameObject.SetActive(false);
           return;
        }
        else
        {
            mailCntLbl.transform.parent.gameObject.SetActive(true);
        }
        mailCntLbl.text = cnt.ToString();
    }

    public void OnOpenMail()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        AldeniaSDK.Instance.OpenMailPage();
    }

    public void OnCDKey()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        AldeniaSDK.Instance.OpenCDKey();
    }

    public void OnHelp()
    {
        Debug.Log("开启帮助界面！");
        // Help and About both reuse HelpPanel, shown with 10 as the second argument, and differ
        // only in the title and the text taken from PaymentSDK.
        UIManager.Instance.ShowPanel("HelpPanel", 10);
        helpPanel.Instance.SetPanel("帮助", PaymentSDK.getInstance().getHelpStr());
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);

    }
    public void OnAbout()
    {
        Debug.Log("开启关于界面！");
        UIManager.Instance.ShowPanel("HelpPanel", 10);
        helpPanel.Instance.SetPanel("关于", PaymentSDK.getInstance().getAboutStr());
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);

    }

    /// <summary>
    /// Update also reaches this method when Escape is pressed.
    /// </summary>
    public void OnClose()
    {
        PaymentSDK.getInstance().exitGame();
    }

}
