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
