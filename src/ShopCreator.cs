/*
 * Tells ShopPanel that its contents changed whenever a drag starts on this object; the other drag
 * events are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopCreator : MonoBehaviour,IBeginDragHandler,IEndDragHandler,IDragHandler
{

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        ShopPanel.instance.OnValueChanged();
    }
}
