/*
 * Briefly shows the round's score target while the game is paused, then hides itself and starts
 * GamerunPanel's countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreTargetPanel : MonoBehaviour {

    public Text targetTxt;
    public static ScoreTargetPanel instance;
	// Use this for initialization
	void Awake () {
        instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnEnable()
    {
        if (GamerunPanel.instance != null)
        {
            // Resets the countdown's parent to normal scale if it was left enlarged.
            if (GamerunPanel.instance.countDownTxt.transform.parent.localScale.x > 1.0f)
            {
                GamerunPanel.instance.countDownTxt.transform.parent.localScale = Vector3.one;
            }
        }
    }

    public void ShowGameTarget()
    {
        targetTxt.text = "获得" + GameManager.Instance.GetScoreTarget() + "积分";
        GameManager.Instance.SetGamePaused( true);
        // BackgroundWorker calls CloseGameTarget after 1.5 seconds.
        BackgroundWorker.Instance.Play(1.5f, CloseGameTarget);
    }

    public void CloseGameTarget()
    {
        UIManager.Instance.HidePanel("ScoreTargetPanel", false);
        GamerunPanel.instance.StartCountDown();
    }
}
