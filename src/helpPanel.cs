using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Help dialog; callers fill title and text through SetPanel.
/// </summary>
public class helpPanel : MonoBehaviour {
    
    public Text desTxt;
    public Text titleTxt;
    
    public static helpPanel Instance;
	// Use this for initialization
	void Awake () {
        Instance = this;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClose()
    {
        UIManager.Instance.HidePanel("HelpPanel");
    }
    /// <summary>
    /// 设置打开本界面时显示的标题和文本
    /// </summary>
    /// <param name="title"></param>
    /// <param name="des"></param>
    public void SetPanel(string title,string des)
    {
        titleTxt.text = title;
        desTxt.text = des;
    }
}
