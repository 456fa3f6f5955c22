/*
 * A gift panel that records itself as a static instance in Awake and has a fixed panel name.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FirstGiftPanel : GiftPanelBase
{
    public static FirstGiftPanel Instance;
    public static string _name = "FirstGiftPanel";

    private void Awake()
    {
        Instance =this;
    }
}
