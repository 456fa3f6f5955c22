/*
 * Level button that shows one of three states from DataRecord progress on each enable. On press it
 * opens LevelSelectPanel's detail or an alert.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelChooseItem : MonoBehaviour {

	public GameObject disableBtn;
	public GameObject finishBtn;
	public GameObject curBtn;

	[DortanorInspectorLabel("名字")]
	public string levelName;

	public int id;

	public GameObject arrowObj;

	public  Text[] idTxt ;

	// Use this for initialization
	void Start ()
    {
        
	}

	void OnEnable()
	{
		this.curBtn.SetActive(false);
		this.finishBtn.SetActive(false);
		this.disableBtn.SetActive(false);

		for (int i = 0; i < idTxt.Length;++i) {
			idTxt [i].text = this.id.ToString ();
		}

		// Passed levels show as finished. Level 1, and any level whose previous level is passed
		// (e.g. id 5 with 4 passed), show as current. All others are disabled.
		if (DataRecord.GetMissionPass(id))
        {
			this.finishBtn.SetActive(true);
		}
        else if(id == 1 ||  (DataRecord.GetMissionPass(id - 1)&&!DataRecord.GetMissionPass(id)) )
        {
			this.curBtn.SetActive(true);
		}
        else
        {
			this.disableBtn.SetActive(true);
		}



	}

	// Update is called once per frame
	void Update () {
	
	}

	public void OnChoose()
    {
		if (this.curBtn.activeSelf || this.finishBtn.activeSelf)
        {
			// curObj is set before the detail opens because ShowLevelDetail moves the arrow under
			// it.
			LevelSelectPanel.Instance.curObj = this.gameObject;
			LevelSelectPanel.Instance.ShowLevelDetail(this.id,levelName);


		}
        else
        {
            LevelSelectPanel.Instance.HideLevelDatail();
             UIManager.Instance.ShowAlertTips("关卡暂未开启", false);
		}
	}
}
