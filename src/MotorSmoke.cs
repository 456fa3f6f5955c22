/*
 * Switches between three smoke particle objects to follow the state of the Animator on the same
 * object. Start shows only the idle smoke. Each frame, Update reads the current state of layer 0
 * and, when the matching smoke is not yet active, activates it and hides the other two.
 */
using UnityEngine;

public class MotorSmoke : MonoBehaviour 
{
    public ParticleSystem mSmokeIdle;
    public ParticleSystem mSmokeHeavy;
    public ParticleSystem mSmokeLight;

    Animator _mAnimator;

	void Start () 
    {
        _mAnimator = GetComponent<Animator>();

        mSmokeIdle.gameObject.SetActive(true);
        mSmokeHeavy.gameObject.SetActive(false);
        mSmokeLight.gameObject.SetActive(false);
	}

    void Update()
    {
        // The activeSelf checks make each switch happen once, on entering a state, rather than
        // every frame; a state with none of the three names leaves the smoke as it is.
        if (_mAnimator.GetCurrentAnimatorStateInfo(0).IsName("RotateFast") && !mSmokeLight.gameObject.activeSelf)
        {
            LightSmoke();
        }
        else if (_mAnimator.GetCurrentAnimatorStateInfo(0).IsName("RotateSlow") && !mSmokeHeavy.gameObject.activeSelf)
        {
            HeavySmoke();
        }
        else if (_mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Main") && !mSmokeIdle.gameObject.activeSelf)
        {
            NormalSmoke();
        }
    }

    void HeavySmoke()
    {
        mSmokeIdle.gameObject.SetActive(false);
        mSmokeHeavy.gameObject.SetActive(true);
        mSmokeLight.gameObject.SetActive(false);
    }
    void LightSmoke()
    {
        mSmokeIdle.gameObject.SetActive(false);
        mSmokeHeavy.gameObject.SetActive(false);
        mSmokeLight.gameObject.SetActive(true);
    }

    void NormalSmoke()
    {
        mSmokeIdle.gameObject.SetActive(true);
        mSmokeHeavy.gameObject.SetActive(false);
        mSmokeLight.gameObject.SetActive(false);
    }


}
