/*
 * Shows a popup that pauses the game when enabled and displays an item's icon and description. The
 * icon sprite is taken from the SpriteRenderer on the prefab at Resources "items/" plus the item
 * name. Close only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class NewItemTip : MonoBehaviour
{
    private static NewItemTip _mInstance;

    public static NewItemTip Instance
    {
        get { return _mInstance; }
    }

    public Text mItemDesc;//相应的描述文本，比如“获得护腿板子，持有它你就跑的更快”
    public Image mItemIcon;
    // Use this for initialization
    void Awake()
    {
        _mInstance = this;
    }

    void Start()
    {            
    }

    void OnEnable()
    {
        GameManager.Instance.SetGamePaused(true);
    }

    void Update()
    {
    }

    public void Close()
    {
        UIManager.Instance.HidePanel("NewItemTipPanel");
    }
    public void ShowTip(ItemTipData tip)
    {
        // The prefab must exist under Resources and carry a SpriteRenderer for the next line to
        // find a sprite.
        GameObject item = Resources.Load("items/" + tip.mItemName) as GameObject;
        mItemIcon.sprite = item.GetComponent<SpriteRenderer>().sprite;
        mItemDesc.text = tip.mDescription;
    }
      
}
