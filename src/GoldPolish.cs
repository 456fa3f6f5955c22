/*
 * Fires the Animator's PolishTrigger at random intervals, counted down by frame time: the first
 * after Random.Range(1, 5) seconds, then every Random.Range(3, 5). With integer arguments these
 * give whole seconds, 1 to 4 and 3 to 4.
 */
using UnityEngine;

public class GoldPolish : MonoBehaviour
{
    Animator _animator;
    float _timer;
    // Use this for initialization
    void Start()
    {
        _animator = GetComponent<Animator>();
        _timer = Random.Range(1, 5);
    }

    // Update is called once per frame
    void Update()
    {
        if (_animator != null)
        {
            if (_timer > 0)
            {
                _timer -= Time.deltaTime;
            }
            else
            {

                _animator.SetTrigger("PolishTrigger");
                _timer = Random.Range(3, 5);
            }
        }
    }
}
