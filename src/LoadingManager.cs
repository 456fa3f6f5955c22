/*
 * Drives the load that follows entering the GameRunning scene. It loads the map, either from level
 * data or randomly, then loads the player prefabs. Its private OnGameLoaded then tells the map,
 * GameManager, player, scene effects and hook in a fixed order that play can start. Update
 * meanwhile maps the map's loading progress onto the loading bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingManager : MonoBehaviour
{
    private static LoadingManager _mInstance;
    public static LoadingManager Instance
    {
        get { return _mInstance; }
    }


    void Awake()
    {
        _mInstance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Map progress fills the upper half of the bar: a map progress of 0.4 shows 0.5 + 0.4 ×
        // 0.5 = 0.7.
        if (!GameManager.Instance.IsEndlessMode)
        {
            if (MapManager.Instance != null && !MapManager.Instance.MapLoadingDone)
            {
                DortanorLog.Log("Loading map: " + (0.5f + MapManager.Instance.MapLoadingProgress * 0.5f));
                LoadingPanel.Instance.SetProgress(0.5f + MapManager.Instance.MapLoadingProgress * 0.5f);
            }
        }
        else
        {
            if (MapRandom.Instance != null && !MapRandom.Instance.MapLoadingDone)
            {
                DortanorLog.Log("Loading map: " + (0.5f + MapRandom.Instance.MapLoadingProgress * 0.5f));
                LoadingPanel.Instance.SetProgress(0.5f + MapRandom.Instance.MapLoadingProgress * 0.5f);
            }
        }
    }


    /// <summary>
    /// Each step waits for the previous coroutine, so the player is loaded only after the map and
    /// OnGameLoaded runs last.
    /// </summary>
    public IEnumerator LoadGame()
    {
        if (RoleRelatePanel.Instance.isEndlessMode)
        {
            yield return MapRandom.Instance.LoadMapCoroutine();
        }
        else
        {
            yield return MapManager.Instance.LoadMapCoroutine(LevelSelectPanel.Instance.curLevelId);
        }

        int heroId = DataRecord.GetInt("RoleID", 0);
        HeroData data = ConfigManager.Instance.GetHeroConfig(heroId);

        yield return Player.Instance.LoadPlayerCoroutine(data.prefab, data.carPrefab, data.hookPrefab);

        OnGameLoaded();
    }

    public IEnumerator LoadTutorial()
    {
        yield return MapManager.Instance.LoadMapCoroutine("Level_0-1_Random");

        HeroData data = ConfigManager.Instance.GetHeroConfig(UIManager.TutorialRoleId);
        // The tutorial hero is stored as RoleID so that later reads, such as
        // GameManager.OnGameLoaded, use its data.
        DataRecord.SetInt("RoleID", UIManager.TutorialRoleId);
        yield return Player.Instance.LoadPlayerCoroutine(data.prefab, data.carPrefab, data.hookPrefab);
        OnGameLoaded();
    }




    IEnumerator LoadMap(int levelIndex)
    {
        yield return MapManager.Instance.LoadMapCoroutine(levelIndex);

        int heroId = DataRecord.GetInt("RoleID", 0);
        HeroData data = ConfigManager.Instance.GetHeroConfig(heroId);

        yield return Player.Instance.LoadPlayerCoroutine(data.prefab, data.carPrefab, data.hookPrefab);

        OnGameLoaded();
    }


    IEnumerator LoadRandomMap(bool isRefresh = false)
    {
        if (isRefresh == false)
        {
            yield return MapRandom.Instance.LoadMapCoroutine();
        }
        else
        {
            yield return MapRandom.Instance.RefreshMapCoroutine();
        }

        int heroId = DataRecord.GetInt("RoleID", 0);
        HeroData data = ConfigManager.Instance.GetHeroConfig(heroId);

        yield return Player.Instance.LoadPlayerCoroutine(data.prefab, data.carPrefab, data.hookPrefab);

        OnGameLoaded();
    }

    public void LoadMapOnly(int levelIndex)
    {
        StartCoroutine(LoadMap(levelIndex));
    }

    public void LoadRandomMapOnly(bool isRefresh = false)
    {
        StartCoroutine(LoadRandomMap(isRefresh));
    }

    /// <summary>
    /// Map OnGameLoaded comes first, so the map is parented to the canvas before the other systems
    /// start. The hook is reset before Init.
    /// </summary>
    private void OnGameLoaded()
    {
        if (GameManager.Instance.IsEndlessMode)
        {
            MapRandom.Instance.OnGameLoaded();
        }
        else
        {
            MapManager.Instance.OnGameLoaded();
        }

        GameManager.Instance.OnGameLoaded();
        Player.Instance.OnGameLoaded();
        SceneEffectControl.Instance.OnGameLoaded();

        if (PlayerHook.Instance != null)
        {
            PlayerHook.Instance.Reset();
            PlayerHook.Instance.Init();
        }

        UIManager.Instance.HidePanel("LoadingPanel", false);


        // Integer Range excludes the upper bound, so this picks 0 or 1, choosing one of two tracks
        // with equal odds.
        int num = UnityEngine.Random.Range(0, 2);
        if (num == 0)
        {
            AudioController.Instance.PlayMusic(AudioController.AudioType.bgm_xzrw);
        }
        else
        {
            AudioController.Instance.PlayMusic(AudioController.AudioType.bgm_01);
        }
    }


    void OnLevelWasLoaded(int level)
    {
        // Only the GameRunning scene starts a load; the tutorial flag chooses which one.
        if (Application.loadedLevelName == "GameRunning")
        {
            DortanorLog.Log("GameRunning Loaded");

            if (UIManager.Instance.mTutorial)
            {
                StartCoroutine(LoadTutorial());
            }
            else
            {
                StartCoroutine(LoadGame());
            }
        }
    }
}
