/*
 * Represents one role card in the selection carousel. CreateGridData fills the card once from a
 * HeroData and instantiates its UI prefab under roleTrans. The card's level label then follows
 * DataRecord events, subscribed in OnEnable and removed in OnDisable, so a disabled card ignores
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
public class RoleCreateGrid : MonoBehaviour
{

    public Transform roleTrans;
    public UnityEngine.UI.Image bg;
    public UnityEngine.UI.Text name;
    public UnityEngine.UI.Text Lvlab;  

    private HeroData hd;

    private UnityEngine.RectTransform rectTrans;

    public void CreateGridData(HeroData role)
    {
        // The empty-child check makes filling a one-time step: a second call on a card that
        // already holds a prefab changes nothing.
        if (roleTrans != null && roleTrans.childCount == 0)
        {
            hd = role;
            UpdateRole(hd.heroId);


            GameObject prefab = Resources.Load("UIPrefab/UIRoles/" + role.uiPrefab, typeof(GameObject)) as GameObject;
            if (prefab != null)
            {
                GameObject o = Instantiate(prefab);
                o.SetActive(true);
                // The card is parented first and then its scale and position are reset, so the
                // prefab sits at the card's origin at scale 1.
                o.transform.parent = roleTrans;
                o.transform.localScale = Vector3.one;
                o.transform.localPosition = Vector3.zero;              
                this.gameObject.transform.localScale = Vector3.one;
                this.gameObject.transform.localPosition = Vector3.zero;

                // Only z is zeroed, keeping the layout's x and y.
                rectTrans = this.gameObject.GetComponent<RectTransform>();
                Vector3 where = rectTrans.localPosition;
                where.z = 0;
                rectTrans.localPosition = where;

            }

            name.text = "" + role.desc;
        }
    }

    void OnEnable()
    {
        DataRecord.roleIDChangedCall += UpdateRoleIDLv;
        DataRecord.roleLvChangedCall += UpdateRoleLv;
    }

    void OnDisable()
    {
        DataRecord.roleIDChangedCall -= UpdateRoleIDLv;
        DataRecord.roleLvChangedCall -= UpdateRoleLv;
    }

    /// <summary>
    /// Event path, which skips the refresh when RoleRelatePanel is missing or inactive; the forced
    /// path from CreateGridData always refreshes.
    /// </summary>
    void UpdateRoleIDLv(int roleID, bool isCurID = true)
    {
        UpdateRole(roleID, isCurID, false);
    }

    void UpdateRole(int roleID, bool isCurID = true, bool isForceRefresh = true)
    {
        if (!isForceRefresh)
        {
            if (RoleRelatePanel.Instance == null || !RoleRelatePanel.Instance.gameObject.activeSelf)
            {
                return;
            }
        }
        // A card with no HeroData yet accepts any id.
        if (hd != null && roleID != hd.heroId)
        {
            return;
        }
        // Levels are stored zero-based and -1 means no record. A stored 0 shows "Lv 1", and a
        // missing record leaves the label blank.
        int roleLv = DataRecord.GetRoleLevel(roleID, -1);
        if (roleLv < 0)
        {
            Lvlab.text = "";
        }
        else {
            Lvlab.text = "Lv " + (roleLv + 1);
        }
    }

    /// <summary>
    /// Uses the level carried by the event rather than reading DataRecord, and has the same gating
    /// as the non-forced path of UpdateRole.
    /// </summary>
    void UpdateRoleLv(int rolid, int roleLv, bool isCurID = true)
    {
        if (RoleRelatePanel.Instance == null || !RoleRelatePanel.Instance.gameObject.activeSelf)
        {
            return;
        }
        // Only the card of the role whose level changed reacts.
        if (hd != null && rolid != hd.heroId)
        {
            return;
        }

        int level = roleLv;
        if (level < 0)
        {
            Lvlab.text = "";
        }
        else
        {
            Lvlab.text = "Lv " + (level + 1);
        }
    }


}
