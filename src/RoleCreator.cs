/*
 * Builds and animates the role-selection carousel. The LoadPlayers coroutine creates one card per
 * hero config entry, registers each card and its RectTransform by heroId, and fills
 * RoleRelatePanel's animator and state-hash arrays. updateRolePos moves every card one slot with
 * DOTween around the focused card, and OnStayPos snaps them into place without animation. Both
 * loops index Roles from 1 to Count, so heroIds must run 1..N. Both methods end by re-reading
 * curFocusID from DataRecord "RoleID", which sets the focus the next call starts from.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class RoleCreator : MonoBehaviour
{
    public static RoleCreator Instance;
    public GameObject PrefabObj;

    /// <summary>
    /// Keyed by heroId, the same ids the slot arithmetic in updateRolePos and OnStayPos walks
    /// through.
    /// </summary>
    public Dictionary<int, RoleCreateGrid> Roles = new Dictionary<int, RoleCreateGrid> { };
    private Dictionary<int, RectTransform> RolesTrans = new Dictionary<int, RectTransform> { };
    /// <summary>
    /// Hold the last position and scale tween of each card so the next move can finish or toggle
    /// them first; a card that did not move keeps its older entry.
    /// </summary>
    private Dictionary<int, Tweener> RolesPos = new Dictionary<int, Tweener> { };
    private Dictionary<int, Tweener> RolesScale = new Dictionary<int, Tweener> { };

    /// <summary>
    /// Scales for the focused card, its direct neighbours and the farther cards.
    /// </summary>
    private Vector3 scaleCur = Vector3.one;
    private Vector3 scaleNext = new Vector3(0.8f, 0.8f, 0.8f);
    private Vector3 scaleLast = new Vector3(0.4f, 0.4f, 0.4f);

    /// <summary>
    /// Slots for the focused card and its two neighbours; farther cards sit at twice a side slot,
    /// for example (-900, -260, 0) before the adapter scaling.
    /// </summary>
    public Vector3 posCur = new Vector3(0, -150, 0);
    public Vector3 posLeft = new Vector3(-450, -130, 0);
    public Vector3 posRight = new Vector3(450, -130, 0);

    /// <summary>
    /// Seconds used by every colour, scale and move tween.
    /// </summary>
    private float tweenTime = 1;

    void Awake()
    {
        Instance = this;
        // Only y is scaled by the canvas adapter factor; x stays at ±450.
        posCur.y *= CanvasAdapter.adapterY;
        posLeft.y *= CanvasAdapter.adapterY;
        posRight.y *= CanvasAdapter.adapterY;
    }

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// One-based heroId of the card in focus.
    /// </summary>
    private int curFocusID = 0;

    public IEnumerator LoadPlayers()
    {
        // Existing children mean the cards were built already, so the coroutine yields once and
        // returns without rebuilding.
        if(transform.childCount > 0)
        {
            yield return 0;
            yield break;
        }

        DataRecord.SetInt("RoleID", 2);//自动设置为第二位，便于记录最后一个英雄选择
        // As a result curFocusID always starts at 2 on a fresh build, whatever was stored before.
        curFocusID = DataRecord.GetInt("RoleID", 0);
        
        
        Dictionary<int, HeroData> hd = ConfigManager.Instance.GetHeroConfig();

        // Arrays are zero-based by the loop index i, while hero config keys and heroIds start at
        // 1.
        RoleRelatePanel.Instance.animators = new Animator[hd.Count];
        RoleRelatePanel.Instance.comeinFirst = new int[hd.Count];
        RoleRelatePanel.Instance.toMoveIdle = new int[hd.Count];
        RoleRelatePanel.Instance.toStand = new int[hd.Count];
        for (int i = 0; i < hd.Count; i++)
        {
            GameObject go = Instantiate(PrefabObj);
            RoleCreateGrid rcg = go.GetComponent<RoleCreateGrid>();
            if (rcg == null)
            {
                rcg = go.AddComponent<RoleCreateGrid>();               
            }
            go.transform.SetParent(transform);
            // Config keys are read as i + 1, so the dictionary must hold keys 1..Count without
            // gaps.
            rcg.CreateGridData(hd[i + 1]);            
            go.name = "role" + hd[i + 1].heroId;
            Roles.Add(hd[i + 1].heroId, rcg);
            RolesTrans.Add(hd[i + 1].heroId, go.GetComponent<RectTransform>());

            // Uses the first Animator found under the card, including inactive ones, and fills
            // only an empty slot.
            Animator[] animators = rcg.gameObject.GetComponentsInChildren<Animator>(true);
            if(RoleRelatePanel.Instance.animators[i]==null && animators!=null && animators.Length > 0){
                RoleRelatePanel.Instance.animators[i] = animators[0];
                //动画名称

                string comein = "xd_comeIn", idlemove="xd_MoveIdle", stand="xd_stand";
                if (hd[i + 1].desc.Contains("熊大力"))
                {
                    comein = "xdl_comeIn"; idlemove = "xdl_MoveIdle"; stand = "xdl_stand";
                }
                else if (hd[i + 1].desc.Contains("矿工")) {
                    comein = "gtqMinercomeIn"; idlemove = "gtqMinerMoveIdle"; stand = "gtqMinerstand";
                }
                else if (hd[i + 1].desc.Contains("光头强"))  {
                    comein = "gtqcomeIn"; idlemove = "gtqMoveIdle"; stand = "gtqstand";
                }
                else if (hd[i + 1].desc.Contains("熊二")){
                    comein = "xe_comeIn"; idlemove = "xe_MoveIdle"; stand = "xe_stand";
                }
                else if (hd[i + 1].desc.Contains("太空熊")) {
                    comein = "spaceBear_comeIn"; idlemove = "spaceBear_MoveIdle"; stand = "spaceBear_stand";
                }

                // The state names are hashed once here so RoleRelatePanel can use integer ids.
                RoleRelatePanel.Instance.comeinFirst[i] = Animator.StringToHash(comein);
                RoleRelatePanel.Instance.toMoveIdle[i] = Animator.StringToHash(idlemove);
                RoleRelatePanel.Instance.toStand[i] = Animator.StringToHash(stand);
            }
            // Yields one frame per card, spreading the instantiation across frames.
            yield return 0;
        }
        // Runs only after every card exists; the one-second wait matches tweenTime.
        RoleRelatePanel.Instance.OnRightClick();
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// 需要显示动画
    /// </summary>
    public void updateRolePos(bool isleft)
    {
        int curId = curFocusID;
        // Slot ids wrap around 1..N. With 5 roles and curId 5, next=1, third=2, last=4 and
        // last2=3; with curId 1, last=5 and last2=4.
        int nextId = (curId + 1 > Roles.Count ? 1 : curId + 1),
            thridId = (nextId + 1 > Roles.Count ? 1 : nextId + 1),
            lastId = (curId - 1 <= 0 ? Roles.Count : curId - 1),
            last2Id = (lastId - 1 <= 0 ? Roles.Count : lastId - 1),
            tmp = nextId,
            tmp2 = thridId;
        // Moving left mirrors the carousel by swapping the roles of the next and last slots and of
        // the third and last2 slots.
        if (isleft)
        {
            nextId = lastId;
            lastId = tmp;
            thridId = last2Id;
            last2Id = tmp2;
        }
        for (int i = 1; i <= Roles.Count; i++)
        {
            // Earlier tweens are completed or toggled before new ones replace them in the
            // dictionaries, so repeated clicks do not stack moves.
            if (RolesPos.ContainsKey(i))
            {
                RolesPos[i].Complete();
                RolesPos[i].TogglePause();
            }
            if (RolesScale.ContainsKey(i))
            {
                RolesScale[i].TogglePause();
            }

            //color
            if (i == curId)
            {
                Roles[i].bg.DOColor(new Color(1, 1, 1, 0.8f), tweenTime);
            }
            else if (i == nextId)
            {
                Roles[i].bg.color = new Color(1, 1, 1, 0.8f);
                Roles[i].bg.DOColor(Color.white, tweenTime);
            }
            else
            {
                Roles[i].bg.DOColor(Roles[i].bg.color, tweenTime);
            }

            //AddComeIn
            TweenCallback addCallback = null;

            //position, scale
            Vector3 endScale = Vector3.one, endPos = Vector3.zero;
            // The branches are tested in order and the first match wins. With 2 roles, next and
            // last are the same id, so that card takes the next branch.
            if (i == curId)
            {
                RolesTrans[i].transform.localScale = scaleCur;
                endScale = scaleNext;
                RolesTrans[i].transform.localPosition = posCur;
                endPos = posLeft;
                if (!isleft)
                {
                    endPos = posRight;
                }

                RoleRelatePanel.Instance.OnLightClose();
            }
            else if (i == nextId)
            {
                RolesTrans[i].transform.localScale = scaleNext;
                endScale = scaleCur;
                Vector3 temp = posRight;
                if (!isleft)
                {
                    temp = posLeft;
                }
                RolesTrans[i].transform.localPosition = temp;
                endPos = posCur;
                // Lighting for the incoming card waits until its move completes.
                addCallback = () =>
                {
                    RoleRelatePanel.Instance.OnLightComin();
                };
            }
            else if (i == thridId)
            {
                RolesTrans[i].transform.localScale = scaleLast;
                endScale = scaleNext;
                Vector3 temp = posRight;
                if (!isleft)
                {
                    temp = posLeft;
                }
                // The card two away moves in from twice the side slot to the side slot and grows
                // to neighbour size.
                RolesTrans[i].transform.localPosition = 2 * temp;
                endPos = temp;
            }
            else if (i == lastId)
            {
                RolesTrans[i].transform.localScale = scaleNext;
                endScale = scaleLast;
                Vector3 temp = posLeft;
                if (!isleft)
                {
                    temp = posRight;
                }
                RolesTrans[i].transform.localPosition = temp;
                // The previous neighbour leaves to twice the side slot and shrinks to the far
                // scale.
                endPos = 2 * temp;
            }
            else if (i == last2Id)
            {
                RolesTrans[i].transform.localScale = scaleLast;
                endScale = scaleLast;
                Vector3 temp = posLeft;
                if (!isleft)
                {
                    temp = posRight;
                }
                RolesTrans[i].transform.localPosition = 2 * temp;
                endPos = 2 * temp;
            }
            else
            {
                RolesTrans[i].transform.localScale = scaleLast;
                endScale = scaleLast;
                Vector3 temp = posLeft;
                if (!isleft)
                {
                    temp = posRight;
                }
                RolesTrans[i].transform.localPosition = 2 * temp;
                endPos = 2 * temp;
            }

            RolesScale[i] = RolesTrans[i].DOScale(endScale, tweenTime);
            // A move tween is created only when the card must travel. Far cards already sit at
            // their end position, so they get none; the incoming card always moves, so its
            // callback runs.
            if (RolesTrans[i].transform.localPosition != endPos)
            {
                //移动完了正式显示
                RolesPos[i] = RolesTrans[i].transform.DOLocalMove(endPos, tweenTime).OnStepComplete(() =>
                {
                    if (addCallback != null)
                    {
                        addCallback();
                    }
                });
            }
        }
        curFocusID = DataRecord.GetInt("RoleID", 0);
    }



    /// <summary>
    /// Places every card instantly around curId with no tweens: the focused card at full alpha, the
    /// next cards on the left and the previous cards on the right, the same sides whatever the last
    /// direction was.
    /// </summary>
    public void OnStayPos(int curId)
    {
        int nextId = (curId + 1 > Roles.Count ? 1 : curId + 1),
            thridId = (nextId + 1 > Roles.Count ? 1 : nextId + 1),
            lastId = (curId - 1 <= 0 ? Roles.Count : curId - 1),
            last2Id = (lastId - 1 <= 0 ? Roles.Count : lastId - 1);

        for (int i = 1; i <= Roles.Count; i++)
        {
            Color color = Roles[i].bg.color;
            if (i == curId)
            {
                Roles[i].transform.localScale = scaleCur;
                Roles[i].transform.localPosition = posCur;
                color.a = 1;
            }
            else if (i == lastId)
            {
                Roles[i].transform.localScale = scaleNext;
                Roles[i].transform.localPosition = posRight;
                color.a = 0.8f;
            }
            else if (i == last2Id)
            {
                Vector3 temp = posRight;
                Roles[i].transform.localScale = scaleLast;
                Roles[i].transform.localPosition = 2 * temp;
                color.a = 0.8f;
            }
            else if (i == nextId)
            {
                Vector3 temp = posLeft;
                Roles[i].transform.localScale = scaleNext;
                Roles[i].transform.localPosition = temp;
                color.a = 0.8f;
            }
            else if (i == thridId)
            {
                Vector3 temp = posLeft;
                Roles[i].transform.localScale = scaleLast;
                Roles[i].transform.localPosition = 2 * temp;
                color.a = 0.8f;
            }
            else
            {
                Vector3 temp = posLeft;
                Roles[i].transform.localScale = scaleLast;
                Roles[i].transform.localPosition = 2 * temp;
                color.a = 0.8f;
            }

            Roles[i].bg.color = color;
        }
        // Like updateRolePos, ends by taking the stored RoleID as the new focus.
        curFocusID = DataRecord.GetInt("RoleID", 0);
    }

}
