/*
 * Shows the player figure, mine car and hook, loading them from Resources and driving their
 * Animators from a status that other code sets. LoadPlayer replaces earlier children and creates
 * the three pieces over successive frames, and Update does nothing until both animators exist.
 * While the player is in Main, Update fires the idle animation on a timer. When the status has
 * changed since the last frame, it sets the matching triggers and booleans once, then records the
 * status. In edit mode Start loads a fixed set of prefabs itself.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
    public GameObject mHookRoot;

    private Animator mPlayerAnimator;
    private Animator mMineCarAnimator;

    private PlayerStatus currStatus = PlayerStatus.无状态;
    private PlayerStatus lastStatus = PlayerStatus.无状态;
	/// <summary>
	/// Starts below zero so the Idle trigger fires on the first frame the player is in Main.
	/// </summary>
	private float _mRandomIdleTime = -1;
    private static Player _mInstance;        //静态实例
    public static Player Instance
    {
        get { return _mInstance; } //提供给外部访问该类变量的调用
    }

    /// <summary>
    /// The static instance is whichever Player ran Awake last.
    /// </summary>
    private void Awake()
    {
        _mInstance = this; //初始化自己，令其实例为该类的变量
    }

    void Start()
    {
        if (UIManager.Instance.mEditMode)
        {
            StartCoroutine(LoadPlayer("Taikongxiong","Taikongche", "SteelHook"));
            return;
        }
    }

    void Update()
    {
        if (mPlayerAnimator == null || mMineCarAnimator == null)
        {
            return;
        }
        AnimatorStateInfo playerInfo = mPlayerAnimator.GetCurrentAnimatorStateInfo(0);
        AnimatorStateInfo mineCarInfo = mMineCarAnimator.GetCurrentAnimatorStateInfo(0);
        if (playerInfo.IsName("Main"))
        {
            if (_mRandomIdleTime > 0)
            {
                _mRandomIdleTime -= Time.deltaTime;
            }
            else
            {
                mPlayerAnimator.SetTrigger("Idle");
                // Integer arguments make the upper bound exclusive, so the next idle comes after 4
                // or 5 seconds.
                _mRandomIdleTime = Random.Range(4, 6);
            }
        }
        // Transitions are applied only on the frame the change is seen; the state checks read the
        // animator state at that moment and are not repeated on later frames.
        if (currStatus != lastStatus)
        {
            if (currStatus == PlayerStatus.得分)
            {
                if (playerInfo.IsName("CatchEasy") || playerInfo.IsName("CatchHard"))
                {
                    mPlayerAnimator.SetBool("Score", true);
                }
                if (mineCarInfo.IsName("RotateFast") || mineCarInfo.IsName("RotateSlow"))
                {
                    mMineCarAnimator.SetBool("Stop", true);
                }
            }
            else if (currStatus == PlayerStatus.无状态)
            {
                if (!playerInfo.IsName("CatchEmpty"))
                {
                    mPlayerAnimator.SetBool("CatchEmpty", true);
                }
                if (!mineCarInfo.IsName("Main"))
                {
                    mMineCarAnimator.SetBool("Stop", true);
                }
            }
            else if (currStatus == PlayerStatus.下钩)
            {
                if (!playerInfo.IsName("ShootHook"))
                {
                    // Clearing the catch and score booleans here lets the next catch start from a
                    // neutral set of parameters.
                    mPlayerAnimator.SetTrigger("ShootHook");
                    mPlayerAnimator.SetBool("CatchEasy", false);
                    mPlayerAnimator.SetBool("CatchHard", false);
                    mPlayerAnimator.SetBool("Score", false);
                    mPlayerAnimator.SetBool("CatchEmpty", false);
                }
                if (!mineCarInfo.IsName("ShootHook"))
                {
                    mMineCarAnimator.SetTrigger("ShootHook");
                    mMineCarAnimator.SetBool("Stop", false);
                    mMineCarAnimator.SetBool("RotateFast", false);
                    mMineCarAnimator.SetBool("RotateSlow", false);
                }
            }
            else if (currStatus == PlayerStatus.抓回慢)
            {
                if (!playerInfo.IsName("CatchHard"))
                {
                    mPlayerAnimator.SetBool("CatchHard", true);
                }
                if (!mineCarInfo.IsName("RotateSlow"))
                {
                    mMineCarAnimator.SetBool("RotateSlow", true);
                }
            }
            else if (currStatus == PlayerStatus.抓回快)
            {
                if (!playerInfo.IsName("CatchEasy"))
                {
                    mPlayerAnimator.SetBool("CatchEasy", true);
                }
                if (!mineCarInfo.IsName("RotateFast"))
                {
                    mMineCarAnimator.SetBool("RotateFast", true);
                }
            }
            else if (currStatus == PlayerStatus.胜利)
            {
                mPlayerAnimator.SetTrigger("Win");
                mMineCarAnimator.SetBool("Stop", true);            
			}
            else if (currStatus == PlayerStatus.失败)
            {
                mPlayerAnimator.SetTrigger("Fail");
                mMineCarAnimator.SetBool("Stop", true);
            }
            lastStatus = currStatus;
        }
    }

    //外部调用方法，设置人物状态
    public void SetPlayerStatus(PlayerStatus _status)
    {
        currStatus = _status;
    }

    //外部调用方法，获取人物状态
    public PlayerStatus GetPlayerStatus()
    {
        return currStatus;
    }

    /// <summary>
    /// Needs LoadPlayer to have assigned both animators; before that they are null.
    /// </summary>
    public void OnGameLoaded()
    {
        mPlayerAnimator.Play("Main");
        mMineCarAnimator.Play("Main");
    }


    public Coroutine LoadPlayerCoroutine(string playerPrefabPath, string carPrefabPath, string hookPrefabPath)
    {
        return StartCoroutine(LoadPlayer(playerPrefabPath, carPrefabPath, hookPrefabPath));
    }

    IEnumerator LoadPlayer(string playerPrefabPath, string carPrefabPath, string hookPrefabPath)
    {
        // Destroy takes effect at the end of the frame, so old and new pieces coexist until then.
        foreach (Transform tra in transform)
        {
            if (tra != transform)
            {
                Destroy(tra.gameObject);
            }
        }
        // Only hook children carrying PlayerHook are removed; other objects under the hook root
        // stay.
        foreach (Transform tra in mHookRoot.transform)
        {
            if (tra.GetComponent<PlayerHook>() != null)
            {
                Destroy(tra.gameObject);
            }
        }
        // Prefabs are looked up under Resources at Players/, Players/Cars/ and Players/Hooks/
        // followed by the given name.
        GameObject playerPrefab = Resources.Load(string.Format("Players/{0}", playerPrefabPath)) as GameObject;
        GameObject player = Instantiate(playerPrefab);
        // SetParent keeps the world position by default, so local position and scale are copied
        // back from the prefab.
        player.transform.SetParent(transform);
        player.transform.localPosition = playerPrefab.transform.localPosition;
        player.transform.localScale = playerPrefab.transform.localScale;
        mPlayerAnimator = player.GetComponent<Animator>();
        // Yielding splits loading over frames; between the player and car steps Update still sees
        // a null car animator and returns early.
        yield return 0;
        GameObject carPrefab = Resources.Load(string.Format("Players/Cars/{0}", carPrefabPath)) as GameObject;
        GameObject car = Instantiate(carPrefab);
        car.transform.SetParent(transform);
        car.transform.localPosition = carPrefab.transform.localPosition;
        car.transform.localScale = carPrefab.transform.localScale;
        mMineCarAnimator = car.GetComponent<Animator>();
        yield return 0;
        GameObject hookPrefab = Resources.Load(string.Format("Players/Hooks/{0}", hookPrefabPath)) as GameObject;
        GameObject hook = Instantiate(hookPrefab);       
        hook.transform.SetParent(mHookRoot.transform);
		RectTransform rect = hook.GetComponent<RectTransform> ();
		RectTransform rectPrefab = hookPrefab.GetComponent<RectTransform> ();
		// The hook is a UI element, so its anchored position is copied rather than its local
		// position.
		rect.anchoredPosition3D = rectPrefab.anchoredPosition3D;     
        hook.transform.localScale = hookPrefab.transform.localScale;
    }
}
