/*
 * A panel showing one text message: Awake sets the static instance, and closing hides the panel
 * named TipsPanel through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : MonoBehaviour {
    private static TipsPanel mInstance;
    public Text tips;
   

    public static TipsPanel Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        mInstance = this;
    }

    public void ShowTips(string str)
    {
        tips.text = str;
    }

    public void CloseTips()
    {
        UIManager.Instance.HidePanel("TipsPanel");
    }
}
