using UnityEngine;

/// <summary>
/// 特效控制器
/// </summary>
public class SceneEffectControl : MonoBehaviour
{
    public GameObject[] mSceneEffects;
    private static SceneEffectControl _mInstance;

    public static SceneEffectControl Instance
    {
        get
        {
            return _mInstance;
        }
    }

    void Awake()
    {
        _mInstance = this;
    }
    
	void Start ()
    {
	}

    /// <summary>
    /// 设置关卡场景：called when a level map has loaded, with the level's 0-based slot in
    /// MapManager._levelIdAll; the chapter is the number before the dash of that level id. The
    /// default -1 (a named map, which has no slot) gives chapter 1, as GetCurrentChapterId does.
    /// The chapter's scenery goes to the map backdrop, as MapRandom.LoadMap does in endless mode.
    /// </summary>
    public void Init(int levelSlot = -1)
    {
        int chapterId = levelSlot < 0 ? 1 : int.Parse(MapManager.Instance._levelIdAll[levelSlot].Split('-')[0]);
        ChapterDisplayData[] mDatas = MapManager.Instance.mChapterDisplayDatas;
        for (int j = 0; j < mDatas.Length; j++)
        {
            if (mDatas[j].mChapterId == chapterId)
            {
                //地图底层
                MapManager.Instance.mSceneAbove.sprite = mDatas[j].mAbove;
                MapManager.Instance.mSceneBelow.sprite = mDatas[j].mBelow;
                //地图边缘
                MapManager.Instance.mSceneBorder.gameObject.SetActive(mDatas[j].mBorder != null);
                if (mDatas[j].mBorder != null)
                {
                    MapManager.Instance.mSceneBorder.sprite = mDatas[j].mBorder;
                }
            }
        }
    }

    /// <summary>
    /// Turns on only the scene effect chosen by the current chapter; mSceneEffectID is 1-based, so
    /// 0 or an ID past the list leaves every effect off.
    /// </summary>
    public void OnGameLoaded()
    {
        int chapterId = 0;
        if (GameManager.Instance.IsEndlessMode)
        {
            chapterId = MapRandom.Instance.chapterId;
        }
        else
        {
            chapterId = MapManager.Instance.GetCurrentChapterId();
        }
        ChapterDisplayData[]  mDatas = MapManager.Instance.mChapterDisplayDatas;
        // Each chapter entry that matches sets the effects again, so the last match is the one
        // that takes effect.
        for (int j = 0; j < mDatas.Length; j++)
        {
            if (mDatas[j].mChapterId == chapterId)
            {
                for (int i = 0; i < mSceneEffects.Length; i++)
                {
                    mSceneEffects[i].SetActive(i == mDatas[j].mSceneEffectID - 1);
                }
            }
        }
    }

	void Update ()
    {
	}
}
