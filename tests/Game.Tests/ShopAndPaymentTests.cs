/*
 * Drives the shop, gift-pack and payment screens through Play scripts and checks both the panel
 * text and the item counts saved in DataRecord. Open builds each test's starting point from a
 * fixed coin balance. Items priced in 元 never touch coins directly: PaymentManager hands them to
 * the Android doCharge call and grants items only when AndroidJavaObject.AnswerPaidForTests is
 * true. That flag is static, so each test that sets it clears it again in a finally block.
 */
using UnityEngine;
using Xunit;

public class ShopAndPaymentTests
{
    /// <summary>
    /// Coins are fixed when Play is built. The waits give the init coroutine and the panel time to
    /// come up before the caller asserts. A null panel leaves the screen as it is.
    /// </summary>
    static Play Open(int coins, string panel)
    {
        Play play = new Play(coins: coins);
        play.Run("click GameSystem.InitCoroutine", "wait 0.2");
        if (panel != null) play.Run("click Canvas.ShowPanel " + panel + " 1200", "wait 0.1");
        return play;
    }

    /// <summary>
    /// Reads activeSelf, the object's own flag, so a child reads as active whatever its parents'
    /// state.
    /// </summary>
    static bool Active(string panel, string path) { return Play.Panel(panel).transform.FindChild(path).gameObject.activeSelf; }

    [Fact]
    public void TheShopSellsItemsForCoinsAndSendsMoneyItemsToPayment()
    {
        using (Play play = Open(1000, "ShopPanel"))
        {
            GameObject shop = Play.Panel("ShopPanel");
            Assert.Equal("1000", Play.TextOf(shop, "CoinNum"));
            Assert.Equal("x200", Play.TextOf(shop, "ItemScroll/ItemGrid/Item1/Price"));
            Assert.Equal("6元", Play.TextOf(shop, "ItemScroll/ItemGrid/Item6/Price"));
            Assert.Equal(new Vector2(960, 150), shop.transform.FindChild("ItemScroll/ItemGrid").GetComponent<RectTransform>().sizeDelta);
            Assert.Contains("炸弹礼包", play.Run("show"));

            play.Run("click Item1.OnClick", "wait 0.3");
            Assert.True(Active("ShopPanel", "Description"));
            Assert.Equal("炸弹：炸掉正在拉回的物品", Play.TextOf(shop, "Description/Text"));
            // After these clicks and one decrement the tile buys 2 bombs at 200 each, so 1000 −
            // 400 leaves 600 coins, both saved and shown in CoinNum.
            play.Run("click Item1.OnClick", "click Item1.OnClick", "click Item1.OnSubBuyCount", "click Item1.Buy");
            Assert.Equal(600, DataRecord.GetItem(ItemType.金币));
            Assert.Equal(2, DataRecord.GetItem(ItemType.炸弹));
            Assert.Equal("600", Play.TextOf(shop, "CoinNum"));
            Assert.Contains("获得炸弹 x 2", play.Run("show"));

            // The first buy takes Item5's 500 coins (600 → 100). The second finds only 100, grants
            // nothing and shows the 金币不足! tip.
            play.Run("click Item5.Buy", "click Item5.Buy");
            Assert.Equal(100, DataRecord.GetItem(ItemType.金币));
            Assert.Equal(1, DataRecord.GetItem(ItemType.点金手));
            Assert.Contains("金币不足!", play.Run("show"));

            // Item6 is priced in 元, so Buy goes to doCharge and coins stay at 100. With no paid
            // answer, nothing is granted.
            play.Run("click Item6.Buy", "wait 0.1");
            Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith(".doCharge"));
            Assert.Equal(100, DataRecord.GetItem(ItemType.金币));

            // Two page steps reach the last page, where only the left arrow stays.
            play.Run("click ShopPanel.OnRight", "wait 0.5", "click ShopPanel.OnRight", "wait 0.5");
            Assert.False(Active("ShopPanel", "RightButton"));
            Assert.True(Active("ShopPanel", "LeftButton"));
            // Starting a drag closes the open description and clears the selected tile.
            play.Run("click ItemScroll.OnBeginDrag 10 10");
            Assert.False(Active("ShopPanel", "Description"));
            Assert.Null(ShopPanel.instance.curObj);
            play.Run("click ShopPanel.OnClose");
            Assert.False(Play.Shown("ShopPanel"));
        }
    }

    [Fact]
    public void AnItemButtonWithoutStockInARoundOpensTheShopWhichPausesTheClockTillClosed()
    {
        using (Play play = StoryModeTests.AtLevelMap())
        {
            StoryModeTests.StartLevel(play, 1);
            // With no stock, the honey-pot button opens the shop instead of using an item.
            play.Run("click GameRunPanel.OnHoneyPot");
            Assert.True(Play.Shown("ShopPanel"));
            Assert.True(GameManager.Instance.IsPaused);
            // The shop pauses the game, so 3 s pass with the countdown held at 59. After closing,
            // 2 s bring it to 57.
            play.Run("wait 3");
            Assert.Equal("59", Play.TextOf(Play.Panel("GameRunPanel"), "Time/CountDown"));
            play.Run("click ShopPanel.OnClose", "wait 2");
            Assert.False(GameManager.Instance.IsPaused);
            Assert.Equal("57", Play.TextOf(Play.Panel("GameRunPanel"), "Time/CountDown"));
        }
    }

    [Fact]
    public void ATileCountsFromOneToTwentyForCoinItemsOnly()
    {
        using (Play play = Open(0, "ShopPanel"))
        {
            GameObject shop = Play.Panel("ShopPanel");
            // The count starts at 1 and the decrement stops there.
            play.Run("click Item2.OnSubBuyCount");
            Assert.Equal("x 1", Play.TextOf(shop, "ItemScroll/ItemGrid/Item2/Count"));
            // 25 increments stop at the cap of 20. The price follows the count: 20 × 300 = 6000.
            for (int i = 0; i < 25; i++) play.Run("click Item2.OnAddBuyCount");
            Assert.Equal("x 20", Play.TextOf(shop, "ItemScroll/ItemGrid/Item2/Count"));
            Assert.Equal("x6000", Play.TextOf(shop, "ItemScroll/ItemGrid/Item2/Price"));
            // Item6 is a money item, so its count buttons are hidden and the price stays 6元.
            play.Run("click Item6.OnAddBuyCount");
            Assert.Equal("6元", Play.TextOf(shop, "ItemScroll/ItemGrid/Item6/Price"));
            Assert.False(Active("ShopPanel", "ItemScroll/ItemGrid/Item6/CountButtons"));
        }
    }

    [Fact]
    public void AOnceOnlyBundleIsSoldOnceAndLeftOutAfterwards()
    {
        using (Play play = Open(0, "ShopPanel"))
        {
            try
            {
                // Without a paid answer, Gift8 grants nothing.
                play.Run("click Gift8.Buy", "wait 0.1");
                Assert.Equal(0, DataRecord.GetItem(ItemType.金刚钻));
                AndroidJavaObject.AnswerPaidForTests = true;
                // With paid answers both bundles go through. The totals below are what the two
                // together add to the zero start.
                play.Run("click Gift7.Buy", "wait 0.1", "click Gift8.Buy", "wait 0.1");
            }
            finally { AndroidJavaObject.AnswerPaidForTests = false; }
            Assert.Equal(10, DataRecord.GetItem(ItemType.炸弹));
            Assert.Equal(3, DataRecord.GetItem(ItemType.金刚钻));
            Assert.Equal(3, DataRecord.GetItem(ItemType.点金手));
            Assert.Equal(3, DataRecord.GetItem(ItemType.幸运草));
            // costHad8 records the once-only sale. The grid shrinks to height 120 and Gift8 is
            // gone.
            Assert.True(DataRecord.GetBool("costHad8"));
            Assert.Equal(120, Play.Panel("ShopPanel").transform.FindChild("GiftScroll/GiftGrid").GetComponent<RectTransform>().sizeDelta.y);
            Assert.Null(GameObject.Find("Gift8"));

            // Reshowing rebuilds the list: Gift7 returns but Gift8 stays out.
            UIManager.Instance.HidePanel("ShopPanel", true);
            play.Run("wait 0.1", "click Canvas.ShowPanel ShopPanel", "wait 0.1");
            Assert.NotNull(GameObject.Find("Gift7"));
            Assert.Null(GameObject.Find("Gift8"));
        }
    }

    [Fact]
    public void TooFewCoinsOpenTheShopOrTheCoinPackWhenTheSwitchSaysSo()
    {
        using (Play play = Open(100, null))
        {
            // The switch answer sets the static GameDefine.isCoinBuyPanel, so the finally clears
            // it for later tests.
            try
            {
                // A cost of 200 against 100 coins fails and, with the switch off, opens the shop
                // with the 金币不足! tip.
                Assert.False(DataRecord.Cost(ItemType.金币, 200));
                Assert.True(Play.Shown("ShopPanel"));
                Assert.Contains("金币不足!", play.Run("show"));

                // After isCoinBuyPanel 1 arrives, a failed cost opens CoinBuyPanel instead of the
                // shop.
                play.Run("click ShopPanel.OnClose", "click SDKLinkUI.onGotGameSwitches {\"status\":1,\"param\":{\"isCoinBuyPanel\":1}}");
                Assert.False(DataRecord.Cost(ItemType.金币, 200));
                Assert.True(Play.Shown("CoinBuyPanel"));
                Assert.False(Play.Shown("ShopPanel"));
                // Unpaid, the coin pack adds nothing and stays open.
                play.Run("click CoinBuyPanel.OnBuy", "wait 0.1");
                Assert.Equal(100, DataRecord.GetItem(ItemType.金币));
                Assert.True(Play.Shown("CoinBuyPanel"));
                play.Run("click CoinBuyPanel.OnClose");
                Assert.False(Play.Shown("CoinBuyPanel"));
            }
            finally { GameDefine.isCoinBuyPanel = false; }
        }
    }

    [Fact]
    public void GiftPacksShowTheirItemsAndAddThemOnlyWhenPaid()
    {
        using (Play play = Open(0, "FirstGiftPanel"))
        {
            // Before any purchase, UpdateAllBtns shows all three hand-built gift buttons.
            GameObject buttons = new GameObject("GiftButtons");
            buttons.SetActive(false);
            RoleRelatePanel role = buttons.AddComponent<RoleRelatePanel>();
            role.FirstPayGift = new GameObject("First");
            role.AllRoleGift = new GameObject("AllRole");
            role.SpaceRoleGift = new GameObject("Space");
            role.UpdateAllBtns();
            Assert.True(role.FirstPayGift.activeSelf && role.AllRoleGift.activeSelf && role.SpaceRoleGift.activeSelf);

            play.Run("click FirstGiftPanel.SetUp");
            GameObject first = Play.Panel("FirstGiftPanel");
            Assert.Equal("首充礼包", Play.TextOf(first, "Title"));
            Assert.Equal("x2000", Play.TextOf(first, "Items/Slot1/Count"));
            Assert.Equal("icon_clover", first.transform.FindChild("Items/Slot3/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // An unpaid answer grants nothing and keeps the panel open.
            play.Run("click FirstGiftPanel.OnClickBuy", "wait 0.1");
            Assert.Equal(0, DataRecord.GetItem(ItemType.金币));
            Assert.True(Play.Shown("FirstGiftPanel"));

            try
            {
                AndroidJavaObject.AnswerPaidForTests = true;
                // Paid, the first-pay pack and the SpecialRole pack together give the totals
                // below. They also set firstPay, raise role 3 to level 4 and close both panels.
                play.Run("click FirstGiftPanel.OnClickBuy", "wait 0.1");
                UIManager.Instance.ShowPanel(SpaceBearGiftPanel._name, UIPanelOrder.Gift);
                SpaceBearGiftPanel.Instance.SetUp(GiftType.SpecialRole);
                Assert.Equal("icon_role3max", Play.Panel("SpaceBearGiftPanel").transform.FindChild("Items/Slot2/Icon").GetComponent<UnityEngine.UI.Image>().sprite.name);
                play.Run("click SpaceBearGiftPanel.OnClickBuy", "wait 0.1");
            }
            finally { AndroidJavaObject.AnswerPaidForTests = false; }
            Assert.Equal(2000, DataRecord.GetItem(ItemType.金币));
            Assert.Equal(5, DataRecord.GetItem(ItemType.炸弹));
            Assert.Equal(3, DataRecord.GetItem(ItemType.幸运草));
            Assert.Equal(1, DataRecord.GetInt("firstPay"));
            Assert.Equal(4, DataRecord.GetRoleLevel(3));
            Assert.False(Play.Shown("FirstGiftPanel") || Play.Shown("SpaceBearGiftPanel"));

            // After both purchases, only the all-role button stays.
            role.UpdateAllBtns();
            Assert.False(role.FirstPayGift.activeSelf || role.SpaceRoleGift.activeSelf);
            Assert.True(role.AllRoleGift.activeSelf);
        }
    }

    [Fact]
    public void APaymentIsHandedToTheSdkAndAnsweredOnceWhileASecondIsDropped()
    {
        using (Play play = new Play())
        {
            string answers = "";
            // The second payment starts while the first is still open and is dropped. Its callback
            // never runs and it never reaches doCharge.
            PaymentManager.Instance.StartPayment(ChargeID.Coin_Small, (id, paid, data) => answers += id + ":" + paid + " ");
            PaymentManager.Instance.StartPayment(ChargeID.Coin_Big, (id, paid, data) => answers += "dropped ");
            play.Run("wait 0.1");
            try
            {
                AndroidJavaObject.AnswerPaidForTests = true;
                // Once the first is answered, a new payment goes through again, now paid.
                PaymentManager.Instance.StartPayment(ChargeID.Relive, (id, paid, data) => answers += id + ":" + paid);
                play.Run("wait 0.1");
            }
            finally { AndroidJavaObject.AnswerPaidForTests = false; }
            Assert.Equal("Coin_Small:False Relive:True", answers);
            // Two doCharge calls are made: Coin_Small and Relive.
            Assert.Equal(2, AndroidJavaObject.Calls.FindAll(c => c.EndsWith(".doCharge")).Count);
        }
    }
}
