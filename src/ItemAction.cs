/*
 * Flies a pooled item toward a target and returns it to the pool on arrival, with helpers to hide
 * itself or its pooled parent.
 */
using UnityEngine;

public class ItemAction : MonoBehaviour
{
    private bool isMove = false;
    private Transform current;
    public Transform target;
    private float waitTime = 0;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isMove && target != null)
        {
            // After a random delay of 0.5 to 1.3 seconds, the item jumps up to 15 units per frame
            // toward the target.
            waitTime -= Time.smoothDeltaTime;
            if (waitTime < 0)
            {
                current.position = Vector3.MoveTowards(current.position, target.position, 15);
            }

            // The distance check also runs during the delay, so an item that starts within 1 unit
            // is pooled at once.
            if (Vector3.Distance(current.position, target.position) < 1)
            {
                SpawnPool.Instance.HidePoolItem(current.gameObject);
            }
        }
    }

    public void setInvisibale()
    {
        this.gameObject.SetActive(false);
    }

    public void HideParent()
    {
        SpawnPool.Instance.HidePoolItem(this.transform.parent.gameObject);
    }

    public void setMoveTarget(Transform cur, Transform tra)
    {
        current = cur;
        target = tra;
        isMove = true;
        waitTime = UnityEngine.Random.Range(0.5f, 1.3f);
    }
}
