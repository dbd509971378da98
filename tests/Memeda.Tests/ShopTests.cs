using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 43-47: the stamina, gold and tool shops, the VIP cards and the item bag; the first-purchase doubling
// and the item-use exclusions
public class ShopTests : GameFixture
{
    // a new player at home, its item bag open to it; the server's data of the player set first
    Player Home(Action<Player> setup = null)
    {
        Player me = NewPlayerAtHome(setup);
        // The item bag page turns interactable once home has loaded the bag, so the tests start
        // from a loaded bag.
        Assert.True(RunUntil(() => Top<StartSceneController>().itemBagPage.interactable, 5));
        return me;
    }

    // the shop's rows, once its list is shown
    static GameObject[] Rows()
    {
        // This waits for more than one child but does not assert; rows are then picked out by
        // name, so non-row children never count.
        RunUntil(() => Top<ShopController>().GetComponentInChildren<ListView>().ListviewContent.transform.childCount > 1, 2);
        return Top<ShopController>().GetComponentInChildren<ListView>().ListviewContent.transform.Cast<Transform>()
            .Where(t => t.name.EndsWith("ShopItem(Clone)")).Select(t => t.gameObject).ToArray();
    }

    /// <summary>
    /// Texts 0 and 2 are the amount and the price. For example, "X  5 90" is 5 for 90.
    /// </summary>
    static string RowText(GameObject row) { return row.GetComponentsInChildren<Text>()[0].text + " " + row.GetComponentsInChildren<Text>()[2].text; }

    // the pay button of the pay panel (2: China Unicom, the device's carrier), then the billing's answer: none
    static void PayForGold()
    {
        GameHost.Play("onBuyGoldClick");
        Assert.True(Top<ShopController>().payRmbPnl.activeSelf);
        GameHost.Play("tap ChinaUnicom");
        Assert.True(RunUntil(() => AndroidDevice.PendingOrder != null, 2));
        // Runs 0.5 s of frames with nothing to wait for: the billing gives no answer, so no gold
        // may arrive until the test pays.
        RunUntil(() => false, 0.5f);
    }

    // job 43
    [Fact]
    public void StaminaShopSellsStaminaForGoldAndWithTooLittleGoldLeadsToTheGoldShop()
    {
        Player me = Home();
        GameHost.Play("onBuyStrengthClick");
        ShopController shop = Top<ShopController>();
        GameObject[] rows = Rows();
        Assert.Equal(new[] { "X  1 20", "X  5 90", "X  10 160", "X  20 280", "X  50 600", "X  100 1000" }, rows.Select(RowText));
        // Image 5 of a row is the discount badge: hidden on the first row, showing discount_9 on
        // the second.
        Assert.False(rows[0].GetComponentsInChildren<Image>()[5].enabled);
        Assert.Same(shop.discount_9, rows[1].GetComponentsInChildren<Image>()[5].sprite);
        long money = Variables.UserInfo.money;
        int physical = Variables.UserInfo.physical;

        GameHost.Play("tap ShopItem 2");
        Assert.True(shop.ensureToBuyStrengthPnl.activeSelf);
        GameHost.Play("onBuyStrengthClick");
        // Row 2 is 5 stamina for 90 gold, checked on the client and on the server.
        Assert.True(RunUntil(() => Variables.UserInfo.money == money - 90, 2));
        Assert.Equal(physical + 5, Variables.UserInfo.physical);
        Assert.Equal(money - 90, me.Money);

        // Row 6 costs 1000, more than the new player's gold, so the lack-of-gold panel replaces
        // the confirm panel.
        GameHost.Play("tap ShopItem 6");
        Assert.True(shop.lackOfGoldPnl.activeSelf);
        Assert.False(shop.ensureToBuyStrengthPnl.activeSelf);
        GameHost.Play("onBuyBtnClickInLackOfGoldPnl");
        Assert.Equal("GoldShopPage", TopPage);
        Assert.Equal(6, Rows().Length);
    }

    // a row shown without a discount badge shows the badge once the reloaded list gives it a discount
    [Fact]
    public void StaminaShopRowShowsTheDiscountBadgeAReloadGivesIt()
    {
        Home();
        GameHost.Play("onBuyStrengthClick");
        Image badge = Rows()[0].GetComponentsInChildren<Image>()[5];
        Assert.False(badge.enabled);
        // The server's static list is restored before asserting, so a failed assert cannot leave
        // the change behind for the other tests.
        MemedaServer.StrengthShop[0][3] = 9;
        GameHost.Play("Reload");
        bool shown = RunUntil(() => badge.enabled, 2);
        MemedaServer.StrengthShop[0][3] = 0;
        Assert.True(shown);
        Assert.Same(Top<ShopController>().discount_9, badge.sprite);
    }

    // job 44
    [Fact]
    public void GoldShopAddsNoGoldUntilTheTestPaysThenAddsItAndTellsTheServer()
    {
        Player me = Home();
        GameHost.Play("onBuyGoldClick");
        ShopController shop = Top<ShopController>();
        GameObject[] rows = Rows();
        string[] list = { "X  20 1", "X  130 6", "X  270 12", "X  620 25", "X  1500 50", "X  4160 108" };
        Assert.Equal(list, rows.Select(RowText));
        // A reload must give the same six rows, not add them twice.
        GameHost.Play("Reload");   // the list's reload button
        RunUntil(() => false, 0.5f);
        Assert.Equal(list, Rows().Select(RowText));
        // FirstParse marks the first-purchase doubling on every row while the player has never
        // paid.
        Assert.True(rows.All(r => r.transform.Find("FirstParse").gameObject.activeSelf));
        long money = Variables.UserInfo.money;

        GameHost.Play("tap GoldShopItem 2");
        Assert.True(shop.ensureToBuyGoldPnl.activeSelf);
        PayForGold();
        Assert.Contains("product_id=8", AndroidDevice.PendingOrder);
        // Before payment neither the client nor the server has more gold.
        Assert.Equal(money, Variables.UserInfo.money);
        Assert.Equal(money, me.Money);

        Assert.True(AndroidDevice.PayPendingOrder());
        // Row 2 lists 130 gold; the first purchase doubles it to 260.
        Assert.True(RunUntil(() => Variables.UserInfo.money == money + 260, 2));
        Assert.Equal(money + 260, me.Money);
        // the shop asks for its list again while it tells the server; which comes first is the network's, so reload
        GameHost.Play("Reload");
        // After the first purchase the doubling mark leaves row 2.
        Assert.True(RunUntil(() => !rows[1].transform.Find("FirstParse").gameObject.activeSelf, 2));
    }

    // job 45
    [Fact]
    public void AVipCardIsBoughtTheGoldShopWayAndOnceOwnedLimitsTheOthers()
    {
        Player me = Home();
        GameHost.Play("onBuyGoldClick");
        Rows();
        ShopVipController vip = Top<ShopController>().GetComponentInChildren<ShopVipController>();
        vip.onMonthBuy();
        Assert.True(Top<ShopController>().ensureToBuyVipPnl.activeSelf);
        PayForGold();
        Assert.Contains("product_id=26", AndroidDevice.PendingOrder);
        Assert.False(vip.monthGotton.activeSelf);
        // Until payment the server holds no card (0).
        Assert.Equal(0, me.VipCard);

        AndroidDevice.PayPendingOrder();
        Assert.True(RunUntil(() => me.VipCard == 26 && vip.monthGotton.activeSelf, 2));
        GameHost.Play("onPayRmbCloseClick");
        GameHost.Play("returnToStart");
        Assert.Equal("GameMainPage", TopPage);
        GameHost.Play("onBuyGoldClick");
        Rows();
        vip = Top<ShopController>().GetComponentInChildren<ShopVipController>();
        Assert.True(RunUntil(() => vip.monthGotton.activeSelf, 2));
        // Owning one card shows the limit on the other two, and all buy buttons hide.
        Assert.True(vip.quaterVipLimit.activeSelf && vip.yearVipLimit.activeSelf && !vip.quaterGotton.activeSelf);
        Assert.False(vip.monthBtn.activeSelf || vip.quaterBtn.activeSelf || vip.yearBtn.activeSelf);
    }

    // job 46
    [Fact]
    public void ToolShopCardsBoughtWithGoldLandInTheItemTableWithTheirTypeThenTheBag()
    {
        // 2000 gold set first; the six cards below cost 1150 in all.
        Player me = Home(p => p.Money = 2000);
        AndroidDevice.NetworkAvailable = false;   // opened offline: its buttons still work once the network is back
        GameHost.Play("onShowShopPage");
        ShopController shop = Top<ShopController>();
        Host.Frame(0.05f);
        AndroidDevice.NetworkAvailable = true;
        foreach (string buy in new[] { "onExp120perBuy", "onExp150perBuy", "onExp200perBuy", "onRadar120perBuy", "onRadar150perBuy", "onRadar200perBuy" })
        {
            GameHost.Play(buy);
            Assert.True(shop.ensureToBuyToolPnl.activeSelf);
            GameHost.Play("onBuyToolClick");
            Assert.True(RunUntil(() => shop.successGoToBag.activeSelf, 2));
            GameHost.Play("hideSuccessGoToBag");
        }
        // Ids 13 to 15 are stored with type 3 and 16 to 18 with type 5, matching the EXP and radar
        // buttons bought in that order.
        Assert.Equal(new[] { 3, 3, 3, 5, 5, 5 }, new long[] { 13, 14, 15, 16, 17, 18 }.Select(id => ((UseItemInfo)Variables.userItemTable[id]).product_type));
        Assert.Equal(2000 - 1150, Variables.UserInfo.money);
        Assert.Equal(2000 - 1150, me.Money);

        GameHost.Play("onGoToBagePageClick");
        Assert.Equal("ItemBagPage", TopPage);
        Assert.True(RunUntil(() => ItemPageController.itemHolderList != null && ItemPageController.itemHolderList.Count == 6, 2));
    }

    static ItemHolder Card(long id) { return (ItemHolder)ItemPageController.itemHolderList[id]; }

    // a new user's bag holding two of each of these items (and the EXP card in use, if any), opened from home
    void Bag(long expInUse, params long[] items)
    {
        // Two of each item; expInUse 0 means no EXP card in use, and the card in use has 5 times.
        Home(p => { foreach (long id in items) p.Items[id] = 2; p.ActiveExpCard = expInUse; p.ExpCardTimes = 5; });
        GameHost.Play("entryIntoBagePage");
        // One holder per item id, so the count equals items.Length.
        Assert.True(RunUntil(() => ItemPageController.itemHolderList != null && ItemPageController.itemHolderList.Count == items.Length, 2));
    }

    // job 47
    [Fact]
    public void ItemBagShowsTheItemsInRowsOfThreeAndUsingOneUpdatesItsCountAndDisablesItsKind()
    {
        Bag(0, 13, 14, 16, 19);
        RectTransform first = (RectTransform)Card(13).thisBtn.transform.parent, third = (RectTransform)Card(16).thisBtn.transform.parent;
        RectTransform fourth = (RectTransform)Card(19).thisBtn.transform.parent;
        // Rows of three: the first and third cards share a top edge, and the fourth starts a new
        // row under the first.
        Assert.Equal(first.offsetMax.y, third.offsetMax.y);
        Assert.True(third.offsetMax.x > first.offsetMax.x);
        Assert.Equal(first.offsetMax.x, fourth.offsetMax.x);
        Assert.True(fourth.offsetMax.y < first.offsetMax.y);
        Assert.Equal("2", Card(13).havingCount.text);

        // MyItemImage 1 is item 13, the first card.
        GameHost.Play("tap MyItemImage 1");
        Assert.True(RunUntil(() => Card(13).havingCount.text == "1", 2));
        // Using 13 disables it and 14, its own kind, and no other card.
        Assert.False(Card(13).thisBtn.interactable || Card(14).thisBtn.interactable);
        Assert.True(Card(16).thisBtn.interactable && Card(19).thisBtn.interactable);
        Assert.Equal(1, ((UseItemInfo)Variables.userItemTable[14L]).status);
    }

    // the first purchase doubles the gold of a gold row (job 44's test); after it, or for a VIP card, the gold is as listed
    [Theory]
    [InlineData(true, false, 130)]
    [InlineData(false, true, 560)]
    public void FirstPurchaseDoublesOnlyTheGoldOfTheFirstGoldRowBought(bool paidBefore, bool vipCard, int gold)
    {
        Player me = Home(p => p.Paid = paidBefore);
        GameHost.Play("onBuyGoldClick");
        GameObject[] rows = Rows();
        long money = Variables.UserInfo.money;
        if (vipCard) Top<ShopController>().GetComponentInChildren<ShopVipController>().onMonthBuy();
        else GameHost.Play("tap GoldShopItem 2");
        PayForGold();
        AndroidDevice.PayPendingOrder();
        // Waits for either the card or the gold, then 0.5 s more so that a later gold change would
        // also show.
        Assert.True(RunUntil(() => me.VipCard != 0 || me.Money != money, 2));
        RunUntil(() => false, 0.5f);
        Assert.Equal(money + gold, Variables.UserInfo.money);
        Assert.Equal(money + gold, me.Money);
    }

    // using an EXP or radar card disables the cards of its kind, at once and when the bag opens while one is in use;
    // a stamina card disables none; an in-game card is not used from the bag, it shows the attention
    [Theory]
    [InlineData(0, 16, "16,17")]
    [InlineData(0, 19, "")]
    [InlineData(0, 22, "")]
    [InlineData(13, 0, "13,14")]
    public void UsingAnItemDisablesTheOtherCardsOfItsKindOnly(long expInUse, long use, string disabled)
    {
        long[] items = { 13, 14, 16, 17, 19, 22 };
        Bag(expInUse, items);
        if (use != 0)
        {
            Card(use).thisBtn.onClick.Invoke();
            // Item 22 is an in-game card: it is not used from the bag, so its count stays 2.
            Assert.True(RunUntil(() => Card(use).havingCount.text == (use == 22 ? "2" : "1"), 2));
        }
        // The disabled ids are listed in items order, joined by commas, and empty when none are
        // disabled.
        Assert.Equal(disabled, string.Join(",", items.Where(id => !Card(id).thisBtn.interactable)));
        Assert.Equal(use == 22, Top<ItemPageController>().attention.activeSelf);
    }
}
