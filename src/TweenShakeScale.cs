/*
 * Repeatedly shakes the local scale with DOTween and invokes m_event each time a shake completes.
 * Before each shake it resets to the scale recorded on the first enable. With oneTime set it
 * shakes once; otherwise it repeats every cycleTime seconds until disabled.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

public class TweenShakeScale : MonoBehaviour 
{
	public bool 		oneTime = false;

	public UnityEvent	m_event;
	public float		duration = 1.50f;
	public Vector3 		strength = new Vector3(0.5f,0.5f,0.5f);
	public int   		vibrato = 7;
	public float  		randomess=90f;
	public float 		delay = 0.3f;
	public float		cycleTime = 4f;

	Vector3				m_vec3Scale = Vector3.zero;

	public void OnEnable()
	{
		if(m_vec3Scale == Vector3.zero)
			m_vec3Scale = transform.localScale;
		transform.localScale = m_vec3Scale;
		
		StartCoroutine("coroutne_play");
	}
	
	IEnumerator coroutne_play()
	{
		do
		{
			// Each shake starts from the recorded scale, not from wherever the previous shake left
			// it.
			transform.localScale = m_vec3Scale;
			
			// With the defaults, completion fires 0.3 + 1.5 = 1.8 seconds after the shake starts.
			transform.DOShakeScale( duration, strength, vibrato, randomess).SetDelay(delay).OnComplete( ()=>
                                                                                      {
                                                                                        m_event.Invoke();
                                                                                      }); 
			
			if( oneTime )
				break;
			
			yield return new WaitForSeconds(cycleTime);
		}
		while( isActiveAndEnabled );
    }
}
