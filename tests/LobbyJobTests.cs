/*
 * Runs the lobby's web jobs from a fresh guest account and checks both the client's User and the
 * server's WebUser afterwards. EnterLobby boots an account straight into the lobby and waits until
 * the day's attendance has cleared daily mission 6; every test here, and ItemJobTests, starts from
 * that state: 1000 gold, four FP05501 from attendance, one welcome mail, two weapons in slots A
 * and B. Await runs an SFManager or WebProtocols coroutine to its callback, Frames steps a fixed
 * number of 1/30 s frames, and FindShop looks up a shop row by item code. Server-side changes made
 * with Grant, Jewel or Troops reach the client only through an awaited info call or a popup that
 * loads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;
using Assets.Scripts.User;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's web jobs (shop, inventory, mail, missions, attendance, dispatch), each from a fresh
/// guest account that the boot takes straight to the lobby.
/// </summary>
public class LobbyJobTests : IDisposable
{
    /// <summary>
    /// Deleting this file in Dispose makes the next boot create a new guest account rather than
    /// reuse this one.
    /// </summary>
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public LobbyJobTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        // Index 0 restores the default, which sends a new account to the tutorial; EnterLobby
        // raises it again before each boot.
        BootTests.Web.NewUserTutorialIndex = 0;
        File.Delete(GuestFile);
    }

    private static SFManager Sf
    {
        get { return Core.Presenter.Get<SFManager>(); }
    }

    /// <summary>
    /// Boots a new guest account into the lobby; returns the client's user and the server's.
    /// </summary>
    internal static User EnterLobby(out WebUser server)
    {
        // Any index this high counts as finished, so the boot goes straight to the lobby instead
        // of the tutorial.
        BootTests.Web.NewUserTutorialIndex = 99999;
        // The id is written as UTF-16 bytes, the same way LobbyFlowTests writes it, and a new GUID
        // means a new account.
        File.WriteAllBytes(GuestFile, Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        User user = Core.Singleton.Get<GameRegistry>().User;
        // account is a local copy of the out value, because the lambda below cannot capture an out
        // parameter.
        WebUser account = server = BootTests.Web.FindUser(user.USN);
        // Entering the lobby claims the day's attendance (one Gold Box), which clears daily mission 6.
        BootTests.RunUntil(() => account.Missions.ContainsKey(6) && user.missiondata.Exists(m => m.mission_Key == 6 && m.clear_f));
        return user;
    }

    // Runs frames until a web routine of the game calls back; returns its answer.
    internal static bool Await(Func<Action<bool>, System.Collections.IEnumerator> routine)
    {
        bool? answer = null;
        // The routine runs on SFManager; the callback records the answer and RunUntil steps frames
        // until it has one.
        Sf.StartCoroutine(routine(ok => answer = ok));
        BootTests.RunUntil(() => answer != null);
        return answer.Value;
    }

    internal static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each frame advances time by 1/30 s, the same step that RunUntil and the other tests
            // use.
            PlayerLoop.RunFrame(1f / 30f);
        }
    }

    [Fact]
    public void BuyingAnItemWithGoldTakesTheGoldAndAddsTheItem()
    {
        WebUser server;
        User user = EnterLobby(out server);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Market, 2);
        // One frame lets the market tab fill its scroll view before a row is read from it.
        Frames(1);
        // The tab's list draws its rows from the shop table; the first is the Gold Box.
        MainMarket.instance.uiScrollView[2].GetItem<ShopItem>(0).ItemBtnClick();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        // The Gold Box cost 500 of the starting 1000 gold.
        Assert.Equal(500, (int)user.GOLD);
        // Four FP05501 come from the day's attendance, and the purchase adds one, giving 5.
        Assert.Equal(5, server.Items.Find(i => i.ItemCode == "FP05501").Count);
    }

    [Fact]
    public void TheTotalPointAddsTheWeaponCharacterAndCartridgePointsOnceEach()
    {
        WebUser server;
        EnterLobby(out server);
        int weapon = Sf.GetUserTotalPoint(UserSlotType.Master, EPointType.Weapon);
        int character = Sf.GetUserTotalPoint(UserSlotType.Master, EPointType.Character);
        int cartridge = Sf.GetUserTotalPoint(UserSlotType.Master, EPointType.Cartridge);
        Assert.True(character > 0);
        // All must be exactly the sum of the three parts, so no part is counted twice; character >
        // 0 makes sure at least one part is not zero.
        Assert.Equal(weapon + character + cartridge, Sf.GetUserTotalPoint(UserSlotType.Master, EPointType.All));
    }

    [Fact]
    public void TheLobbyClaimsTodaysAttendanceWhichCountsTheDailyMissionToItsGoal()
    {
        WebUser server;
        EnterLobby(out server);
        Assert.Equal(1, server.Attendance.Claimed);
        // Attendance pays four Gold Boxes under the code WebServer names as the attendance reward.
        Assert.Equal(4, server.Items.Find(i => i.ItemCode == WebServer.AttendanceRewardCode).Count);
        Assert.Equal(1, server.Missions[6]);
    }

    [Fact]
    public void AClaimedMissionRewardReachesThePlayersItems()
    {
        WebUser server;
        User user = EnterLobby(out server);
        GlobalUI.instance.AllClosePopup();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mission);
        // On a new account the only enabled button in the mission popup is the claim for cleared
        // mission 6.
        UIButton claim = Array.Find(GlobalUI.instance.FindPopup(EPopUpMenu.POP_Mission).GetComponentsInChildren<UIButton>(true), b => b.isEnabled);
        EventDelegate.Execute(claim.onClick);
        // The wait also needs isRewarding to be false, so the client has finished applying the
        // reward before the checks run.
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_SingleGetWnd) && !Sf.GetComponent<MissionProc_Normal>().isRewarding);
        Assert.Contains(6, server.RewardedMissions);
        // The client now counts 5 Gold Boxes: the four from attendance plus one from the reward.
        Assert.Equal(5, (int)user.GetItemFromIsn(server.Items.Find(i => i.ItemCode == "FP05501").Isn).use_cnt);
        bool? again = null;
        // Claiming mission 6 a second time is refused because the server records it in
        // RewardedMissions.
        Sf.StartCoroutine(Sf.RewardMission(user.USN, 6, (ok, data) => again = ok));
        BootTests.RunUntil(() => again != null);
        Assert.False(again.Value);
    }

    [Fact]
    public void ReopenedAttendanceShowsTodayClaimedWithoutClaimingAgain()
    {
        WebUser server;
        EnterLobby(out server);
        GlobalUI.instance.AllClosePopup();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Attendance);
        // Sixty frames, two seconds of game time, give any repeated claim time to reach the server
        // before the count is checked.
        Frames(60);
        Assert.Equal(1, server.Attendance.Claimed);
        Assert.Equal(4, server.Items.Find(i => i.ItemCode == "FP05501").Count);
        // objEnd on the first day's cell shows that today is already claimed.
        Assert.True(((PopAttendance)GlobalUI.instance.FindPopup(EPopUpMenu.POP_Attendance)).Items[0].objEnd.activeSelf);
    }

    [Fact]
    public void MatchesPlayedCountTheEventMissionWhoseRewardIsMailedOnce()
    {
        WebUser server;
        EnterLobby(out server);
        // The event list is loaded and the event manager refreshed before play is counted, or
        // match 101 would not be tracked.
        Assert.True(Await(done => Core.Presenter.Get<WebProtocols>().GetEventMissionList(b => done(b))));
        Mission_BaseManager events = MissionCore.instance.Get(eMissionManager.EventMission);
        Assert.True(Await(done => events.Refresh(false, done)));
        MissionCore.instance.UpdateQuestInfo(new Quest_CountData(ENewCondition.IngamePlay, 5, eMissionLayer.ALL));
        BootTests.RunUntil(() => server.EventMissions.ContainsKey(101) && server.EventMissions[101] == 5);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_EventMission);
        Assert.Equal("Event: play 5 matches 5/5", GlobalUI.instance.FindPopup(EPopUpMenu.POP_EventMission).GetComponentInChildren<UILabel>().text);
        Assert.True(Await(done => events.Reward(101, done)));
        // A second reward for 101 is refused, and the server holds exactly one mail for it.
        Assert.False(Await(done => events.Reward(101, done)));
        Assert.Single(server.Mails, m => m.ItemCode == "FP05501" && m.Count == 1);
    }

    [Fact]
    public void AMailedWeaponIsClaimedOnceIntoTheInventory()
    {
        WebUser server;
        User user = EnterLobby(out server);
        WebMail mail = server.AddMail("AR00502", 1);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mail);
        MailItem row = null;
        // The mailbox loads asynchronously, so the row is searched each frame until the one for
        // the new x1 mail is present.
        BootTests.RunUntil(() => (row = PopMail.instance.GetComponentInChildren<MailItem>()) != null && row.uiItemCount.text == "x1");
        row.OnClick_GetItem();
        // isdispatch clears once the mail popup has finished its claim request.
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_SingleGetWnd) && !PopMail.instance.isdispatch);
        WebUser.Owned weapon = server.Weapons.Find(w => w.ItemCode == "AR00502");
        Assert.Equal(weapon.Isn, user.GetWeaponFromIsn(weapon.Isn).isn);
        Assert.DoesNotContain(mail, server.Mails);
        Assert.False(user.MailDatas.ContainsKey(mail.Seq));
        // Asking again for the same mail's result is refused because the mail is gone.
        Assert.False(Await(done => Sf.GetMailResult(mail.Seq, b => done(b))));
    }

    [Fact]
    public void TheWelcomeGoldBoxesAreOpenedFromTheMailbox()
    {
        WebUser server;
        User user = EnterLobby(out server);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mail);
        // A new account's mailbox holds only the welcome mail.
        BootTests.RunUntil(() => user.MailDatas.Count == 1);
        // The welcome boxes are listed under the gacha filter.
        PopMail.instance.EMailTypeSetGacha();
        PopMail.instance.GetComponentInChildren<MailItem>().OnClick_GetItem();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_SingleGetWnd) && !PopMail.instance.isdispatch);
        Assert.Empty(server.Mails);
        // Opening the welcome boxes gives four TK00031 on the server.
        Assert.Equal(4, server.Items.Find(i => i.ItemCode == "TK00031").Count);
    }

    [Fact]
    public void AGoldBoxFromTheMarketIsPaidAndOpened()
    {
        WebUser server;
        User user = EnterLobby(out server);
        // What the market's gold box button hands on.
        Sf.SetBuyItemId(FindShop("FP05501"), 5501, 1);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GachaResultOne));
        Assert.Equal(500, (int)user.GOLD);
        // The box cost 500 gold and gave two TK00031 on the client.
        Assert.Equal(2, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
    }

    [Fact]
    public void AWeaponFromAJewelBoxIsShownBeforeTheResultsButtons()
    {
        WebUser server;
        User user = EnterLobby(out server);
        // The jewels are set on the server, and GetUserInfo copies them to the client before the
        // buy.
        server.Jewel = 100;
        Assert.True(Await(done => Sf.GetUserInfo(b => done(b))));
        Sf.SetBuyItemId(FindShop("FP05502"), 5502, 1);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_GachaBuy);
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GetWeapon));
        // While the new weapon is shown, the results buttons stay hidden; closing it brings them
        // back.
        Assert.False(PopGachaResultOne.instance.objBtnGroup.activeSelf);
        GlobalUI.instance.PopUpClose(EPopUpMenu.POP_GetWeapon);
        BootTests.RunUntil(() => PopGachaResultOne.instance.objBtnGroup.activeSelf);
    }

    [Fact]
    public void AGuestLinkingAnAccountIsAnsweredByTheSignInServiceButNotForItsOwnType()
    {
        WebUser server;
        EnterLobby(out server);
        string answer = null;
        Core.Presenter.Get<PluginManager>().Request_PlatformLogin(eLoginType.TYPE_GOOGLE, (type, ok, message) => answer = message);
        // Google sign-in answers through the callback with its unavailable message instead of
        // throwing.
        Assert.Equal("Google Play Games sign-in is not available on this device.", answer);
        ((LobbyScene)Core.ScenePresenter).AccountLink(eLoginType.TYPE_GUEST);
        // Linking to the guest type, the type the account already has, is refused with a queued
        // message, string 10037.
        Assert.Contains(Core.Presenter.Get<UI_BeforeLoadBundle>().Popups, p => p.Message == Assets.Scripts.Utility.Util.GetStringLanguageTable(10037));
    }

    [Fact]
    public void AWeaponLevelsUpWithMaterialsAndGold()
    {
        WebUser server;
        User user = EnterLobby(out server);
        server.Grant("TK00031", 2);
        Assert.True(Await(done => Sf.GetInvenInfo(b => done(b))));
        WeaponInven weapon = user.WeaponInvenData[0];
        ItemInven material = user.ItemInvenData.Find(i => i.itemCode == "TK00031");
        UpgradeInfoData data = new UpgradeInfoData
        {
            strMasterItemCode = weapon.itemcode, uMasterIsn = weapon.isn, strSubItemCode = material.itemCode,
            uSubIsn = material.isn, iSubCount = 3, iSpendGold = 300,
        };
        // Three kits are asked for while only two are owned, so the server refuses the upgrade.
        Assert.False(Await(done => Sf.UpgradeWeapon(data, b => done(b))));
        data.iSubCount = 2;
        data.iSpendGold = 200;
        // With two kits and 200 gold, the weapon gains 1000 exp, gold goes from 1000 to 800, and
        // both kits are used up.
        Assert.True(Await(done => Sf.UpgradeWeapon(data, b => done(b))));
        Assert.Equal(1000, user.GetWeaponExpFromIsn(weapon.isn));
        Assert.Equal(800, (int)user.GOLD);
        Assert.Null(user.ItemInvenData.Find(i => i.itemCode == "TK00031"));
    }

    [Fact]
    public void ASpareWeaponSellsForGoldButAnEquippedOneIsKept()
    {
        WebUser server;
        User user = EnterLobby(out server);
        long spare = server.Grant("AR00501", 1).Isn;
        Assert.True(Await(done => Sf.GetWeaponInfo(b => done(b))));
        foreach (long isn in new[] { server.Weapons[0].Isn, spare })
        {
            WH_WeaponItem row = new GameObject("WeaponItem").AddComponent<WH_WeaponItem>();
            GlobalUI.AddBlankWidgets(row);
            // A row made in code is given blank widgets and filled by isn; clicking it opens the
            // sale popup for that weapon.
            row.SetItem(isn, 3);
            row.WeaponClick();
            ((PopSale)GlobalUI.instance.FindPopup(EPopUpMenu.POP_Sale)).OnClick_Sale();
            BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
            // Popups are closed between the two sales so the next row's click opens a fresh sale
            // popup.
            GlobalUI.instance.AllClosePopup();
        }
        Assert.Equal(server.Weapons[0].Isn, user.GetWeaponFromIsn(server.Weapons[0].Isn).isn);
        Assert.Equal(0, user.GetWeaponFromIsn(spare).isn);
        // The equipped weapon is refused and the spare sells for 1000, taking the gold from 1000
        // to 2000.
        Assert.Equal(2000, (int)user.GOLD);
    }

    [Fact]
    public void ChangingTheCharacterSkinSavesItAsWorn()
    {
        WebUser server;
        User user = EnterLobby(out server);
        long skin = server.Grant("CZ00002", 1).Isn;
        Assert.True(Await(done => Sf.GetCharacterInfo(b => done(b))));
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainCharacterInven, 0);
        SkinItem row = new GameObject("SkinItem").AddComponent<SkinItem>();
        GlobalUI.AddBlankWidgets(row);
        row.SetItem(skin);
        row.ChangeSkinBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        // The skin is stored as equip row 0's character isn and also becomes the client's selected
        // character.
        Assert.Equal(skin, (long)server.Equips[0]["c_isn"]);
        Assert.Equal(skin, user.lSelectedCharacterISN);
    }

    [Fact]
    public void ADispatchIsSentAndPassedForItsReward()
    {
        WebUser server;
        User user = EnterLobby(out server);
        long spare = server.Grant("AR00501", 1).Isn;
        long mercenary = server.Grant("CY00003", 1).Isn;
        server.Jewel = 60;
        // The three info calls copy the granted weapon, the mercenary and the 60 jewels to the
        // client before the dispatch popup reads them.
        Assert.True(Await(done => Sf.GetWeaponInfo(b => done(b))) && Await(done => Sf.GetCharacterInfo(b => done(b))) && Await(done => Sf.GetUserInfo(b => done(b))));
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SendTroopsMain);
        // The popup loads the three dispatch slots from the server; the test waits until all three
        // are present.
        BootTests.RunUntil(() => user.sendTroopData.Count == 3);
        POP_SendTroopsMain troops = POP_SendTroopsMain.instance;
        // The slots beyond the player's one are offered for jewels; one bought for what its row shows opens one.
        SendTroopItem slot = troops.mainScrollview.GetComponentsInChildren<SendTroopItem>()[1];
        Assert.True(slot.btBuySlot.money[1].activeSelf);
        Assert.Equal("50", slot.btBuySlot.uiPrice.text);
        // Buying the second slot for 50 of the 60 jewels leaves 10 and brings the player to 2
        // slots.
        slot.Click_buy();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        Assert.Equal(2, (int)user.troopsNum);
        GlobalUI.instance.PopUpClose();
        troops.Click_slot(0);
        // SelectMap returns true when map 1 can be chosen for slot 0.
        Assert.True(troops.SelectMap(0, 1));
        troops.Click_SelectCharacter();
        // One frame lets the character-select popup build its rows.
        Frames(1);
        // A row each for the player's characters; the main character's row can't be picked.
        POP_CharacterSelect characters = (POP_CharacterSelect)GlobalUI.instance.FindPopup(EPopUpMenu.POP_SelectCharacter);
        SkinItem[] rows = characters.uiScrollView.GetComponentsInChildren<SkinItem>();
        rows[0].uiBtn.SendMessage("OnClick");
        // Clicking the main character's row leaves the selection at 0, so only the mercenary can
        // be sent.
        Assert.Equal(0, characters.iSelectedSkinIsn);
        rows[1].uiBtn.SendMessage("OnClick");
        Assert.Equal(mercenary, characters.iSelectedSkinIsn);
        characters.OnClick_OK();
        troops.Click_SelectWeapon();
        WH_WeaponItem weapon = new GameObject("WeaponItem").AddComponent<WH_WeaponItem>();
        GlobalUI.AddBlankWidgets(weapon);
        // The row for the spare weapon is clicked with the dispatch popup open, so the weapon goes
        // to the dispatch slot instead of being sold.
        weapon.SetItem(spare, 4);
        weapon.WeaponClick();
        troops.Click_SendTroop();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        Assert.Equal(1, server.Troops[0].Map);
        // Numbered from 1, the first slot's weapon is marked as dispatched.
        weapon.SetItem(spare, 4);
        Assert.True(weapon.objDispatch.activeSelf);
        GlobalUI.instance.PopUpClose();
        // Passing the dispatch early ends it at once; the server clears the map to 0 and pays the
        // reward.
        troops.Click_Reward(0, true);
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_RewardSendTroop) && !troops.isProcess);
        Assert.Equal(0, server.Troops[0].Map);
        // Passing cost 9 of the 10 jewels left, leaving 1, and the reward added a fifth FP05501.
        Assert.Equal(1, (int)user.JEWEL);
        Assert.Equal(5, user.ItemInvenData.Find(i => i.itemCode == "FP05501").use_cnt);
    }

    [Fact]
    public void BuyingAWeaponCountsTheCollectMissionButGoldShortOfThePriceBuysNothing()
    {
        WebUser server;
        User user = EnterLobby(out server);
        foreach (string code in new[] { "AR00501", "AS01101" })
        {
            ShopItem row = new GameObject("ShopItem").AddComponent<ShopItem>();
            GlobalUI.AddBlankWidgets(row);
            row.SetItem(FindShop(code));
            row.ItemBtnClick();
            GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
            // The wait takes either message type, because the gold purchase and the refused one
            // end in different popups.
            BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message) || GlobalUI.instance.IsShow(EPopUpMenu.POP_MessageStep));
            GlobalUI.instance.AllClosePopup();
        }
        // The one weapon bought is enough to clear collect mission 7 on both sides.
        BootTests.RunUntil(() => user.missiondata.Exists(m => m.mission_Key == 7 && m.clear_f) && server.Missions.ContainsKey(7));
        Assert.Equal(0, (int)user.GOLD);
        // The first weapon takes all 1000 gold, so the second costs more than the 0 left and is
        // not bought; the account goes from 2 to 3 weapons.
        Assert.Equal(3, server.Weapons.Count);
    }

    [Fact]
    public void PassingALongDispatchWithoutEnoughJewelsLeavesItRunning()
    {
        WebUser server;
        User user = EnterLobby(out server);
        // The server's first dispatch is set to map 3, ending in two hours, so passing it early
        // costs more than the 10 jewels the account has.
        server.Troops[0].Map = 3;
        server.Troops[0].End = DateTime.Now.AddMinutes(120);
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SendTroopsMain);
        // The wait includes mapNum 3, so the client has loaded the changed dispatch before the
        // pass is tried.
        BootTests.RunUntil(() => user.sendTroopData.Count == 3 && user.sendTroopData[0].mapNum == 3);
        POP_SendTroopsMain.instance.Click_Reward(0, true);
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message) && !POP_SendTroopsMain.instance.isProcess);
        Assert.Equal(3, server.Troops[0].Map);
        // The refused pass leaves the dispatch running and the jewels at 10.
        Assert.Equal(10, (int)user.JEWEL);
    }

    [Fact]
    public void APaidProductIsNotGrantedWhenTheStoreLeavesItUnpaid()
    {
        WebUser server;
        User user = EnterLobby(out server);
        ShopItem row = new GameObject("ShopItem").AddComponent<ShopItem>();
        GlobalUI.AddBlankWidgets(row);
        row.SetItem(FindShop("FT05510"));
        row.ItemBtnClick();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        Assert.Null(server.Items.Find(i => i.ItemCode == "FT05510"));
        // Neither the server nor the client gains the unpaid FT05510.
        Assert.Null(user.ItemInvenData.Find(i => i.itemCode == "FT05510"));
    }

    [Fact]
    public void TheMarketShowsTheSuppliesTheStoreSells()
    {
        WebUser server;
        EnterLobby(out server);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Market, 0);
        MainMarket market = MainMarket.instance;
        // The store sells the single gold and jewel boxes and their ten-box bundles.
        Assert.All(market.uiSupplies[..4], s => Assert.True(s.gameObject.activeSelf));
    }

    [Fact]
    public void TheWarehouseListsTheCollectionFiltersAndTheOwnedSkin()
    {
        WebUser server;
        EnterLobby(out server);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Warehouse, 0);
        // Two frames let the warehouse build its filters and its skin grid.
        Frames(2);
        MainWarehouse warehouse = MainWarehouse.instance;
        Assert.Equal(new[] { "All", "Acquired", "Not acquired" }, warehouse.uiCollectWeaponPopup.items);
        // A new account owns one skin, its starting one.
        Assert.Single(warehouse.objSkinGrid.GetComponentsInChildren<SkinItem>());
    }

    [Fact]
    public void AClanMemberRowOpensThatMembersManagement()
    {
        WebUser server;
        EnterLobby(out server);
        LobbyUI.instance.PopupBtnClick(EPopUpMenu.PopClan_MemberInfo);
        PopClan_MemberInfo members = GlobalUI.instance.FindPopup(EPopUpMenu.PopClan_MemberInfo).GetComponent<PopClan_MemberInfo>();
        // A member row is added in code, so the test needs no clan on the server.
        GameObject row = members.uiScrollView.lobbyGrid.AddClanMemberItem(new ClanMemberInfo { usn = 7, nickname = "Rook" });
        // Running the row's onClick has the same effect as tapping it, and opens management for
        // that member.
        EventDelegate.Execute(row.GetComponent<UIButton>().onClick);
        PopClan_MemberManagement management = GlobalUI.instance.FindPopup(EPopUpMenu.PopClan_MemberManagement).GetComponent<PopClan_MemberManagement>();
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.PopClan_MemberManagement));
        Assert.Equal("Rook", management.uiBasicInfo.nickname.text);
    }

    internal static dfShopInfo FindShop(string itemCode)
    {
        List<dfShopInfo> list = new List<dfShopInfo>();
        // Loads every shop row and returns the first one with the given code, or null when there
        // is none.
        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfShopInfo>(ref list);
        return list.Find(s => s.strItemCode == itemCode);
    }
}
