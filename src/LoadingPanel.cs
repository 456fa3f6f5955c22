/*
 * Loading screen that starts async scene loads and mirrors their progress on a slider. OnGameLoad
 * loads GameRunning, and Update shows that load at half scale. BackToHome shows this panel and
 * loads Main at full scale, then hides the in-run panels, shows RolePanel and unloads unused
 * assets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 处理游戏读取界面
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    private static LoadingPanel _mInstance;


    public Slider _progressBar;

    public static LoadingPanel Instance
    {
        get { return _mInstance; }
    }

    //teching
    private AsyncOperation _mAsync2Game;


    private AsyncOperation _mAsync2Main;



    
    private void Awake()
    {
        _mInstance = this;


    }

    // Use this for initialization
    private void Start()
    {



    }



    private void OnEnable()
    {
        // Each time the panel shows, the bar starts at zero.
        _progressBar.value = 0;
    }


    public void OnGameLoad()
    {
        StartCoroutine(LoadGameScene());
    }



    /// <summary>
    /// 读取游戏主场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadGameScene()
    {
        _mAsync2Game = Application.LoadLevelAsync("GameRunning");
        yield return _mAsync2Game;
    }



    // Update is called once per frame
    private void Update()
    {
        if (_mAsync2Game != null && !_mAsync2Game.isDone)
        {
            // The game load fills only half the bar: progress 0.8 shows as 0.4.
            SetProgress(0.5f * _mAsync2Game.progress);
        }
        //回到主场景，进度条显示，结束后，隐藏该panel
        if (_mAsync2Main != null && !_mAsync2Main.isDone)
        {
            SetProgress(_mAsync2Main.progress);
        }
    }

    /// <summary>
    /// 设置进度
    /// </summary>
    /// <param name="p"></param>
    public void SetProgress(float p)
    {
        this._progressBar.value = p;
    }



    /// <summary>
	/// 回归主界面
	/// </summary>
	public IEnumerator Back2MainCor()
    {

        _mAsync2Main = Application.LoadLevelAsync("Main");
        yield return _mAsync2Main;


        // Runs only after Main has finished loading.
        UIManager.Instance.HidePanel("LoadingPanel");
        UIManager.Instance.HidePanel("GameRunPanel");
        UIManager.Instance.HidePanel("ChestBonusPanel");
        //teching
        UIManager.Instance.ShowPanel("RolePanel");
        Resources.UnloadUnusedAssets();

    }

    public void BackToHome()
    {
        // The panel is shown first so the coroutine starts on an active object and the bar is
        // visible.
        UIManager.Instance.ShowPanel("LoadingPanel", 200);
        StartCoroutine(Back2MainCor());

    }


}
