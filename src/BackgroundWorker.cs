/*
 * Runs a callback after a delay in seconds by starting a coroutine on the instance reached through
 * Instance; each Awake replaces it with the newest one.
 */
using UnityEngine;
using System.Collections;

internal class BackgroundWorker : MonoBehaviour {

    public delegate void DelayRunMethod();

    private static BackgroundWorker instance = null;
    public static BackgroundWorker Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null)
        {
            instance = null;
        }
        instance = this;
    }
    /// <summary>
    /// 延迟执行
    /// </summary>
    public void Play(float delay, DelayRunMethod method)
    {
        StartCoroutine(IEPlay(delay, method));
    }

    public IEnumerator IEPlay(float delay, DelayRunMethod method)
    {
        yield return new WaitForSeconds(delay);
        // A null callback lets the wait finish with no effect.
        if (method != null)
        {
            method();
        }
        yield return null;
    }
}
