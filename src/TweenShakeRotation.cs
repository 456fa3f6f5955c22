/*
 * Shakes the local rotation with DOTween after delay seconds, either once or every cycleTime
 * seconds while active and enabled. Each enable first restores the rotation recorded on the first
 * enable.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TweenShakeRotation : MonoBehaviour 
{
	public bool 	oneTime = false;
	public float	delay = 0.2f;
	public float	duration = 0.30f;
	public Vector3  strength = new Vector3(0f,0f,45f);
	public int   	vibrato = 50;
	public float  	randomess=90f;
	public float	cycleTime = 4f;
	
	Quaternion 		rotation = Quaternion.Euler(Vector3.zero);
	
	public void OnEnable()
	{
		// The identity rotation means not yet recorded, so an object with no rotation records it
		// again on each enable.
		if(rotation == Quaternion.Euler(Vector3.zero))
			rotation = transform.localRotation;
		transform.localRotation = rotation;
		StartCoroutine("coroutne_play");
	}
	
	IEnumerator coroutne_play()
	{
		do
		{
			transform.DOShakeRotation( duration, strength, vibrato, randomess).SetDelay(delay); 
			
			if( oneTime )
				break;
			
			yield return new WaitForSeconds(cycleTime);
		}
		while( isActiveAndEnabled );
	}
}
