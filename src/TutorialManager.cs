/*
 * Runs the hook tutorial. When the hook swings into the next listed angle range, the game pauses
 * and shows that step's click text; the next click or touch resumes the game and fires the hook.
 * Steps are taken from the front of list and clickStrList together, so both need the same number
 * of entries.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class angleRange
{
	public int min;
	public int max;
}
public class TutorialManager : MonoBehaviour 
{
	public static TutorialManager Instance;
	public List<angleRange> 	list = new List<angleRange>();
	public List<string> 		strList = new List<string>();
	public List<string> 		clickStrList = new List<string>();
	public Transform 			hookTra;
	
	bool isCanCatch = false;
	
	void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		hookTra = PlayerHook.Instance.hookParent.transform;
		
		// Outside tutorial mode the component removes itself.
		if(!UIManager.Instance.mTutorial)
			Destroy(this);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The player's load replaces the scene's hook, so the new hook's pivot is taken once it exists.
		if(hookTra == null && PlayerHook.Instance != null)
			hookTra = PlayerHook.Instance.hookParent.transform;
		if(list.Count>0 && hookTra != null)
		{
			// Both bounds are exclusive and are compared with eulerAngles.z, which Unity reports
			// in the range 0 to 360.
			if( hookTra.eulerAngles.z < list[0].max)
			{
				if( hookTra.eulerAngles.z >list[0].min )
				{
					GamerunPanel.instance.ShowTutorialTxt(clickStrList[0]);
					ShowTutorial();
					
					isCanCatch = true;
				}
			}
		}
		
		if(GameManager.Instance.IsGameOver||PlayerHook.Instance.logicPause)
			return;
		if(Input.GetMouseButtonDown(0) || (Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began) )
		{
			// Input is ignored while the hook is out or returning, and until a step has paused the
			// game.
			if(PlayerHook.Instance.isCatch || PlayerHook.Instance.isCatchBack || !isCanCatch)
				return;
			
			GameManager.Instance.SetGamePaused(false);
			PlayerHook.Instance.CatchStart(true);
			GamerunPanel.instance.HideTutorialTxt();
			isCanCatch = false;
		}
	}
	
	void ShowTutorial()
	{
		GameManager.Instance.SetGamePaused(true);    

		list.RemoveAt(0);
		clickStrList.RemoveAt(0);
	}
}
