using UnityEngine;

/// <summary>
/// Sets draw order once on Start: a canvas with override sorting for UI, or sortingOrder on every
/// child renderer otherwise.
/// </summary>
public class UIDepth : MonoBehaviour {
    public int order;
    public bool isUI = true;
    void Start () {
        if(isUI)
        {
            Canvas c = GetComponent<Canvas>();
            // A canvas is added when absent, because overrideSorting has no effect without one;
            // a nested canvas takes taps only through its own raycaster, so one is added with it.
            if (c == null)
            {
                c = gameObject.AddComponent<Canvas>();
                gameObject.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            }

            c.overrideSorting = true;
            c.sortingOrder =order;
        }
        else
        {
            Renderer[] r = GetComponentsInChildren<Renderer>();
            foreach(Renderer rr in r)
            {
                rr.sortingOrder = order;
            }
        }
	}
}
