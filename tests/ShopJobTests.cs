/*
 * Drives the lobby's shop, mailbox, package, coupon, VIP and invite flows end to end against the
 * in-process game server, each test starting from a fresh guest account. Most tests set
 * server-side state on the WebUser returned by LobbyJobTests.EnterLobby, press the same popup
 * buttons a player would, and then pump frames with BootTests.RunUntil until the expected popup or
 * flag appears. They then compare both the client User and the server record, so a reward granted
 * on only one side fails. Store receipts are accepted only for orders a test has first written
 * into BootTests.Web.PaidOrders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, mail and invite jobs that the store's bundles, packages, receipts, coupons and the
/// VIP reward reach, each from a fresh guest account in the lobby.
/// </summary>
public class ShopJobTests : IDisposable
{
    public ShopJobTests()
    {
        // Dispose also runs before each test, so state left by an earlier failed test cannot reach
        // this one. xUnit builds a new instance per test and disposes it afterwards, so the reset
        // happens on both sides.
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        // Destroying Core drops every presenter and singleton, which is why Sf resolves SFManager
        // on each access.
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        // Removing the guest file makes the next EnterLobby create a new account instead of
        // reusing this one. File.Delete does not throw when the file is missing.
        File.Delete(Application.persistentDataPath + "/GuestAccountInfo");
    }

    private static SFManager Sf
    {
        // Looked up on every use rather than cached, because a stored reference would outlive
        // Core.Destroy and point at a dead manager.
        get { return Core.Presenter.Get<SFManager>(); }
    }

    [Fact]
    public void TenGoldBoxesArePaidAndOpenedButTenJewelBoxesWantMoreJewels()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        server.Gold = 5000;
        // Gold was changed only on the server, so user info is fetched again before buying;
        // otherwise the client would still hold the guest's starting gold.
        Assert.True(LobbyJobTests.Await(done => Sf.GetUserInfo(b => done(b))));
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Market, 0);
        MainMarket.instance.BuyMaterialGoldMultiBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GachaResultTen));
        // The ten gold boxes cost 4500, leaving 5000 - 4500 = 500.
        Assert.Equal(500, (int)user.GOLD);
        Assert.Equal(20, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
        Assert.Equal("Weapon Exp Kit", ((PopGacha)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaResultTen)).MultiData[9].uiName.text);
        GlobalUI.instance.AllClosePopup();
        MainMarket.instance.BuyMaterialCashMultiBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        // A guest starts with 10 jewels, too few for the jewel ten-box, so a message popup appears
        // and the server total stays at 10.
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_MessageStep));
        Assert.Equal(10, server.Jewel);
    }

    [Fact]
    public void MailedFriendPointsBuyThePointBoxAndItsTenBoxUntilTooFewAreLeft()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        for (int i = 0; i < 10; i++)
        {
            // Ten friend-point mails are added on top of the welcome mail, which is why the client
            // waits for 11 mails.
            server.AddMail(WebServer.FriendPointCode, 1);
        }
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mail);
        BootTests.RunUntil(() => user.MailDatas.Count == 11);
        // The friend-point mails are in the Stamina tab, claimed five at a time.
        PopMail.instance.EMailTypeSetStamina();
        PopMail.instance.AllGetLists();
        BootTests.RunUntil(() => !PopMail.instance.isdispatch);
        // Because mails are claimed five at a time, a second claim is needed for the remaining
        // five; the wait ends when only the welcome mail is left.
        PopMail.instance.AllGetLists();
        BootTests.RunUntil(() => !PopMail.instance.isdispatch && server.Mails.Count == 1);
        // The ten claimed mails add up to 200 friend points.
        Assert.Equal(200, (int)user.friend_point);

        GlobalUI.instance.AllClosePopup();
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Market, 0);
        MainMarket.instance.BuyMaterialPointBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GachaResultOne));
        // A single point box costs 20: 200 - 20 = 180.
        Assert.Equal(180, (int)user.friend_point);
        GlobalUI.instance.AllClosePopup();
        MainMarket.instance.BuyMaterialPointMultiBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GachaResultTen));
        // The ten-box spends the remaining 180, leaving exactly 0.
        Assert.Equal(0, (int)user.friend_point);
        Assert.Equal("Weapon Exp Kit", ((PopGacha)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaResultTen)).MultiData[9].uiName.text);
        Assert.Equal(11, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
        GlobalUI.instance.AllClosePopup();
        MainMarket.instance.BuyMaterialPointBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        // With 0 points the single box is refused with language-table message 131, and no purchase
        // is sent.
        Assert.Equal(Util.GetStringLanguageTable(131), ((PopMessage)GlobalUI.instance.FindPopup(EPopUpMenu.POP_Message)).uiMsg.text);
    }

    // A Google purchase of the product as IABv3 hands it to the receipt check.
    private static stPurchaseData Purchase(int itemId, string product, string order)
    {
        // The product string is used both as the buy info's product and as the sku, so the receipt
        // check sees the same product on both.
        stPurchaseData purchase = new stPurchaseData { iInfo = new stBuyInfo(product, itemId, 1, 0, product, 12) };
        purchase.pInfo.sku = product;
        purchase.pInfo.orderID = order;
        return purchase;
    }

    [Fact]
    public void AReceiptIsRefusedUntilTheStorePaidItsOrderWhichGivesTheProductOnce()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        // Order GPA.7 has no entry in PaidOrders yet, so the receipt is refused and no RR05552
        // reaches the server.
        Assert.False(LobbyJobTests.Await(done => Sf.VerifyGoogleRecipt(Purchase(5552, "jewel_pouch", "GPA.7"), done)));
        Assert.Null(server.Items.Find(i => i.ItemCode == "RR05552"));
        // The store's record of a paid order, which only a test makes.
        BootTests.Web.PaidOrders["GPA.7"] = "jewel_pouch";
        // The order is now paid, but for jewel_pouch, so a receipt that claims pack_starter under
        // the same order is still refused.
        Assert.False(LobbyJobTests.Await(done => Sf.VerifyGoogleRecipt(Purchase(5510, "pack_starter", "GPA.7"), done)));
        Assert.True(LobbyJobTests.Await(done => Sf.VerifyGoogleRecipt(Purchase(5552, "jewel_pouch", "GPA.7"), done)));
        // Presenting the same paid receipt a second time still reports success, but the counts
        // below show the product was granted only once.
        Assert.True(LobbyJobTests.Await(done => Sf.VerifyGoogleRecipt(Purchase(5552, "jewel_pouch", "GPA.7"), done)));
        Assert.Equal(1, server.Items.Find(i => i.ItemCode == "RR05552").Count);
        Assert.Equal(1, user.ItemInvenData.Find(i => i.itemCode == "RR05552").use_cnt);
    }

    [Fact]
    public void AnAppStorePurchaseIsGrantedOnlyForATransactionTheStorePaid()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        bool? paid = null;
        // The delegate keeps only the success flag; paid stays null until the purchase flow calls
        // back, which is what the waits poll for.
        SFManager.OnComplete_iOS_purchase done = (ok, code, message, tid, item, count, transaction, product, receipt) => paid = ok;
        // The App Store stand-in reports a purchase without a transaction the store was paid for.
        Sf.StartCoroutine(Sf.RequestPurchaseItem_iOS(new stBuyInfo("Jewel Pouch", 5552, 1, 1100, "jewel_pouch", 11), done));
        BootTests.RunUntil(() => paid != null);
        Assert.False(paid.Value);
        // Registers transaction 1000000042 as paid so that the direct verification below can pass.
        BootTests.Web.PaidOrders["1000000042"] = "jewel_pouch";
        paid = null;
        Sf.StartCoroutine(Sf.Verify_iOS_Purchase("tid", 5552, 1, "1000000042", "jewel_pouch", "receipt"));
        BootTests.RunUntil(() => paid != null);
        Assert.True(paid.Value);
        Assert.Equal(1, user.ItemInvenData.Find(i => i.itemCode == "RR05552").use_cnt);
    }

    [Fact]
    public void TheMonthlyPackageTheStoreLeavesUnpaidEndsItsProcessAndAPaidOneGivesJewelsOnceADay()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Package);
        PopPackage package = PopPackage.instance;
        package.Click_Buy_Jewal_DatePackage();
        // The unpaid monthly purchase must still clear isProcessing, so the popup does not stay
        // locked, and it must raise no error popup.
        BootTests.RunUntil(() => !package.isProcessing);
        Assert.Empty(Core.Presenter.Get<UI_BeforeLoadBundle>().Popups);
        Assert.Null(server.Items.Find(i => i.ItemCode == "FF009998"));
        BootTests.Web.PaidOrders["GPA.8"] = "month_jewel";
        // The package is granted only through a paid receipt for order GPA.8.
        Assert.True(LobbyJobTests.Await(done => Sf.VerifyGoogleRecipt(Purchase(9998, "month_jewel", "GPA.8"), done)));
        package.Click_Reward_DateJewel();
        BootTests.RunUntil(() => !package.isProcessing);
        // A guest's 10 starting jewels plus one day's MonthJewelDaily.
        Assert.Equal(10 + WebServer.MonthJewelDaily, (int)user.JEWEL);
        // After today's monthly claim the lobby check returns -2.
        Assert.Equal(-2, LobbyUI.instance.Check_MonthJewel());
        package.Click_Reward_DateFreeJewel();
        BootTests.RunUntil(() => !package.isProcessing);
        package.Click_Reward_DateFreeJewel();
        BootTests.RunUntil(() => !package.isProcessing);
        Assert.Equal(10 + WebServer.MonthJewelDaily + WebServer.FreeJewels, server.Jewel);
        Assert.False(user.IsFreeGiveTime());
    }

    [Fact]
    public void APackageForJewelsGivesWhatItHoldsButNotToAPlayerShortOfJewels()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        PopPackageItemBuy pack = new GameObject("PopPackageItemBuy").AddComponent<PopPackageItemBuy>();
        // The popup is built on a bare GameObject, so blank widgets are attached for its button
        // handlers to use.
        GlobalUI.AddBlankWidgets(pack);
        Sf.SetBuyItemId(LobbyJobTests.FindShop("FT05509"), 5509, 1);
        pack.BuyBtnClick();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
        // With the guest's 10 jewels the package is refused with a message popup and no purchase.
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_MessageStep));
        GlobalUI.instance.AllClosePopup();
        server.Jewel = 60;
        // Jewels were set only on the server, so the client is refreshed before trying again.
        Assert.True(LobbyJobTests.Await(done => Sf.GetUserInfo(b => done(b))));
        pack.BuyBtnClick();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        // The package costs 50 jewels: 60 - 50 = 10.
        Assert.Equal(10, (int)user.JEWEL);
        Assert.Equal(3, user.ItemInvenData.Find(i => i.itemCode == "FZ020001").use_cnt);
        Assert.Equal(2, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
    }

    [Fact]
    public void ACouponMailsItsRewardOnceAndIsRefusedAfter()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        GlobalUI.instance.AllClosePopup();
        PopCoupon coupon = new GameObject("PopCoupon").AddComponent<PopCoupon>();
        GlobalUI.AddBlankWidgets(coupon);
        for (int i = 0; i < 2; i++)
        {
            coupon.uiinput.value = "WELCOME";
            coupon.Click_OK();
            BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
            // The first use reports that the reward was mailed; the second ends on a popup with an
            // empty message, and exactly one FP05501 mail of 3 is left on the server.
            Assert.Equal(i == 0 ? "Coupon WELCOME: the reward is in your mailbox." : string.Empty, PopMessage.instance.uiMsg.text);
            GlobalUI.instance.AllClosePopup();
        }
        Assert.Single(server.Mails, m => m.ItemCode == "FP05501" && m.Count == 3);
    }

    [Fact]
    public void TheVipRewardGivesTheLevelsDailyGiftOnceADayButNothingBelowVipOne()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        GlobalUI.instance.AllClosePopup();
        PopVip vip = new GameObject("PopVip").AddComponent<PopVip>();
        GlobalUI.AddBlankWidgets(vip);
        // Sets the server's VIP level before each click and waits for the message popup, which
        // appears whether the reward is granted or refused.
        void Claim(int level)
        {
            server.VipLevel = level;
            vip.Click_Reward();
            BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
            GlobalUI.instance.AllClosePopup();
        }
        Claim(0);
        Claim(1);
        Claim(1);
        // Level 0 gives nothing and a second level-1 claim on the same day is refused, so one
        // 1000-gold gift brings the starting 1000 to 2000.
        Assert.Equal(2000, (int)user.GOLD);
        // The next day's gift.
        server.VipRewardDate = DateTime.Today.AddDays(-1);
        Claim(1);
        // Moving the last reward date back a day allows a second gift: 2000 + 1000 = 3000.
        Assert.Equal(3000, server.Gold);
        Assert.Equal(2, user.ItemInvenData.Find(i => i.itemCode == WebServer.VipTicketCode).use_cnt);
    }

    [Fact]
    public void APackageMailGivesWhatItHoldsAndTheMailCountDropsToTheRest()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        WebMail mail = server.AddMail("FT05509", 1);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mail);
        MailItem row = null;
        // Waits until the mail row has been built and shows the package's count of x1 before
        // clicking it.
        BootTests.RunUntil(() => (row = PopMail.instance.GetComponentInChildren<MailItem>()) != null && row.uiItemCount.text == "x1");
        row.OnClick_GetItem();
        // The single-item window can open before the mail dispatch finishes, so both conditions
        // are awaited.
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_SingleGetWnd) && !PopMail.instance.isdispatch);
        Assert.DoesNotContain(mail, server.Mails);
        Assert.Equal(3, user.ItemInvenData.Find(i => i.itemCode == "FZ020001").use_cnt);
        Assert.Equal(2, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
        // The welcome mail's two Gold Boxes are left.
        Assert.Equal(2, user.mailcount);
    }

    [Fact]
    public void ASelectionMailGivesAnOfferedWeaponOnlyAndACartridgeMailItsBoxes()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        WebMail select = server.AddMail("FU05601", 1);
        WebMail cartridges = server.AddMail("RR05551", 2);
        // Mails are read first so that the client knows them before the sequence numbers are
        // claimed.
        Assert.True(LobbyJobTests.Await(done => Sf.ReadMail(false, b => done(b))));
        // Choice 501 is not one of the weapons the selection mail offers, so it is refused and the
        // mail stays.
        Assert.False(LobbyJobTests.Await(done => Sf.MailGetItemSelect(select.Seq, 501, b => done(b))));
        Assert.True(LobbyJobTests.Await(done => Sf.MailGetItemSelect(select.Seq, 502, b => done(b))));
        Assert.Contains(server.Weapons, w => w.ItemCode == "AR00502");
        Assert.True(LobbyJobTests.Await(done => Sf.MailGetCartridgeItem(cartridges.Seq, b => done(b))));
        // The first gacha result shown for a cartridge mail is the cartridge itself.
        Assert.Equal("RR05551", Sf.GetGachaItemInfo(0).itemCode);
        Assert.Equal(2, server.Items.Find(i => i.ItemCode == "RR05551").Count);
        Assert.DoesNotContain(select, server.Mails);
        Assert.DoesNotContain(cartridges, server.Mails);
    }

    [Fact]
    public void AnInvitedFriendCountsOnceAndItsTierIsClaimedOnceButNotTheNextTierYet()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        Assert.True(LobbyJobTests.Await(done => Sf.KakaoAddInviteCount("friend-1", b => done(b))));
        // Adding the same friend again is refused, so the invite count stays at 1.
        Assert.False(LobbyJobTests.Await(done => Sf.KakaoAddInviteCount("friend-1", b => done(b))));
        Assert.Equal(1, (int)user.kakao_invite);
        // What an invite tier's reward button hands the reward popup, for tiers 1, 1 and 2.
        foreach (int tier in new[] { 1, 1, 2 })
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_RewardStep, new RewardStepInfo { rewardIndex = tier, items = new List<RewardStepItem>() });
            ((PopRewardStep)GlobalUI.instance.FindPopup(EPopUpMenu.POP_RewardStep)).OnClick_OK();
            // Each claim shows the POP_Stop popup while it is in flight; waiting until it closes
            // keeps the three claims in order.
            BootTests.RunUntil(() => !GlobalUI.instance.IsShow(EPopUpMenu.POP_Stop));
        }
        // Tier 1 is granted once, its repeat is refused, and tier 2 is refused because only one
        // friend was invited.
        Assert.Equal(1, (int)user.kakao_invite_reward);
        Assert.Equal(5, user.ItemInvenData.Find(i => i.itemCode == "FP05501").use_cnt);
        Assert.Null(server.Items.Find(i => i.ItemCode == "FP05502"));
    }
}
