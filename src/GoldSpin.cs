/*
 * Fires the animator's SpinTrigger at intervals, first after about 2 seconds and then after a
 * random wait. It does nothing when the object has no Animator.
 */
using UnityEngine;

public class GoldSpin : MonoBehaviour 
{
    private Animator _animator;
    private float _timer = 2;

	// Use this for initialization
	void Start ()
    {
        _animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () 
    {
	    if (_animator != null)
	    {
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
            }
            else
            {
                _animator.SetTrigger("SpinTrigger");
                // The int overload of Random.Range excludes its maximum, so each wait is 3 or 4
                // seconds.
                _timer = Random.Range(3, 5);
            }
        }
	}
}
