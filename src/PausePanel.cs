/*
 * Runs the pause menu. On enable it sets each music and sound on/off pair from AudioController,
 * shows restartDisable in endless mode and pauses all audio. The buttons resume, restart, return
 * home or toggle audio; OnClose hides the panel and unpauses the game. Of these buttons only
 * OnContinue calls ResumeAll.
 */
using UnityEngine;
using UnityEngine.UI;

public class PausePanel : MonoBehaviour {
	// Use this for initialization
    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject soundOn;
    public GameObject soundOff;

    public GameObject restartDisable;



	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    void OnEnable()
    {
        // Each on/off pair mirrors one flag, so exactly one object of the pair is active; the
        // toggle handlers below keep the same rule.
        musicOff.SetActive(!AudioController.Instance.MusicEnable);
        musicOn.SetActive(AudioController.Instance.MusicEnable);

        soundOff.SetActive(!AudioController.Instance.SoundEnable);
        soundOn.SetActive(AudioController.Instance.SoundEnable);

        // In endless mode the restartDisable object is shown.
        restartDisable.SetActive(GameManager.Instance.IsEndlessMode);

        AudioController.Instance.PauseAll();
    }

    public void OnBackToMain()
    {
        // If no LoadingPanel instance exists, the button does nothing and the panel stays open.
        if (LoadingPanel.Instance != null)
        {
            LoadingPanel.Instance.BackToHome();
            OnClose();
        }
    }

    public void OnClose()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        UIManager.Instance.HidePanel("PausePanel");
        GameManager.Instance.SetGamePaused(false);
    }

    public void OnContinue()
    {
        AudioController.Instance.ResumeAll();

        // After audio resumes, the two listed player statuses also restart the yx_gzs music.
        if (Player.Instance.GetPlayerStatus() == PlayerStatus.抓回慢 ||
        Player.Instance.GetPlayerStatus() == PlayerStatus.抓回快)
        {
            AudioController.Instance.PlayMusic(AudioController.AudioType.yx_gzs);
        }
        OnClose();
    }

    public void OnRestart()
    {
        // Restart needs a LoadingManager. Endless mode loads a new random map; otherwise the map
        // at the current level index is reloaded behind LoadingPanel.
        if (LoadingManager.Instance != null)
        {
            GameManager.Instance.RestartCurrLevel();
            AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
            UIManager.Instance.ShowPanel("LoadingPanel", 200);

            if (GameManager.Instance.IsEndlessMode)
            {
                LoadingManager.Instance.LoadRandomMapOnly(true);
            }
            else
            {
                LoadingManager.Instance.LoadMapOnly(MapManager.Instance.CurrentLevelIndex);
            }
            // This hides the panel directly rather than through OnClose, so SetGamePaused(false)
            // is not called here.
            UIManager.Instance.HidePanel("PausePanel");
        }
    }


    public void OnMusicOpen()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        AudioController.Instance.MusicEnable = true;
        musicOff.SetActive(false);
        musicOn.SetActive(true);
    }
    public void OnMusicOff()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        AudioController.Instance.MusicEnable = false;
        musicOff.SetActive(true);
        musicOn.SetActive(false);
    }

    public void OnSoundOpen()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        AudioController.Instance.SoundEnable = true;
        soundOff.SetActive(false);
        soundOn.SetActive(true);
    }
    public void OnSoundOff()
    {
        AudioController.Instance.Play(AudioController.AudioType.yx_anniu);
        AudioController.Instance.SoundEnable = false;
        soundOff.SetActive(true);
        soundOn.SetActive(false);
    }

    public void OnDisable() { 
    
    }


}
