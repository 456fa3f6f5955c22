/*
 * Shakes the object's local position with DOTween when it is enabled, either once or every
 * cycleTime seconds while it stays active. Each enable first restores the position recorded on the
 * first enable.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TweenShakePosition : MonoBehaviour 
{
	public bool 	oneTime = false;
	public float	delay = 0.2f;
	public float	duration = 0.30f;
	public Vector3  strenth = new Vector3(15f,15f,0f);
	public int   	vibrato = 50;
	public float  	randomess=90f;
	public float	cycleTime = 4f;

	Vector3 		position = Vector3.zero;

	public void OnEnable()
	{
		// Vector3.zero means not yet recorded, so an object resting at the origin records its
		// position again on each enable.
		if(position == Vector3.zero)
			position = transform.localPosition;
		transform.localPosition = position;
		StartCoroutine("coroutne_play");
	}
	
	IEnumerator coroutne_play()
	{
		do
		{
			transform.DOShakePosition( duration, strenth, vibrato, randomess, false);
			
			if( oneTime )
				break;
			
			yield return new WaitForSeconds(cycleTime);
		}
		while( isActiveAndEnabled );
	}
}
