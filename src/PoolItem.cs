/*
 * A pooled object that can fly to a point: setMoveTarget arms the move, Update waits out a delay
 * and then steps toward targetPos, and on arrival the item hands itself back to SpawnPool. An item
 * of type 金币UI also adds one 金币 and plays the gold sound when it arrives.
 */
using UnityEngine;
/// <summary>
/// 池子里的对象
/// </summary>
public class PoolItem : MonoBehaviour
{
    public string prefabName;
    public prefabType type;
    private bool isMove;
    public Vector3 targetPos;
    private float waitTime;
    private float speed;
    [HideInInspector]
    public void SetPrefabVO(PoolItem vo)
    {
        type = vo.type;
    }

    public void HideSelf()
    {
        SpawnPool.Instance.HidePoolItem(gameObject);
    }

	void Update()
	{
	    if (isMove)
	    {
	        waitTime -= Time.smoothDeltaTime;
	        if (waitTime <= 0)
	        {
	            // MoveTowards moves at most speed units each frame, with no frame-time scaling, so
	            // the same speed value covers more distance per second at higher frame rates.
	            transform.position = Vector3.MoveTowards(transform.position, targetPos, speed);
	        }
	        // The arrival check runs during the wait as well, so an item that starts less than 1
	        // unit from its target is hidden at once.
	        if (Vector3.Distance(transform.position, targetPos) < 1)
	        {
	            if (type == prefabType.金币UI)
	            {
	                DataRecord.AddItem(ItemType.金币, 1);
	                AudioController.Instance.Play(AudioController.AudioType.yx_gold);
	            }
	            SpawnPool.Instance.HidePoolItem(transform.gameObject);
	        }
	    }
	}

    public void setInvisibale()
    {
        gameObject.SetActive(false);
    }

    public void HideParent()
    {
        SpawnPool.Instance.HidePoolItem(transform.parent.gameObject);
    }

    public void setMoveTarget(Vector3 pos, float mSpeed, bool needWait = true)
    {
        targetPos = pos;
        speed = mSpeed;
        isMove = true;
        if (needWait)
        {
            // A random 0.5 to 1.3 second delay staggers items launched together so they do not all
            // leave on the same frame.
            waitTime = Random.Range(0.5f, 1.3f);
        }
        else
        {
            waitTime = 0;
        }
    }
}
