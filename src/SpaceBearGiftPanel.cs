/*
 * Registers itself as the static Instance on Awake, and its _name hides the base class's member.
 */
using UnityEngine;

public class SpaceBearGiftPanel : GiftPanelBase
{
    public static SpaceBearGiftPanel Instance;

    public new static string _name = "SpaceBearGiftPanel";
    void Awake()
    {
        Instance = this;
    }
}
