/*
 * Computes shared screen-to-reference scale factors once, from the UI canvas's reference
 * resolution, when the first instance starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAdapter : MonoBehaviour 
{
	public static float adapterX = -1;
	public static float adapterY = -1;	

	Transform trans;
	Vector3 prepos;
	
	void Start () 
	{
	
		float refrenceX = UIManager.Instance.canvas.referenceResolution.x;
		float refrenceY = UIManager.Instance.canvas.referenceResolution.y;
		
		// Example: a 1280x720 reference on a 1920x1080 screen gives adapterX 1920/1280 = 1.5, then
		// adapterY 1080/720/1.5 = 1. Once set, the static values stay for later instances.
		if(adapterX<0)
			adapterX =  Screen.width/refrenceX;
		
		//宽高比调整
		if(adapterY<0)
			adapterY =  Screen.height/refrenceY/adapterX;

		Debug.Log("refrenceX:"+refrenceX+"_______refrenceY:"+refrenceY+"ScreenX:"+Screen.width+"_______ScreenY:"+Screen.height+"adapterX:"+adapterX+"_______adapterY"+adapterY);

	}
}
