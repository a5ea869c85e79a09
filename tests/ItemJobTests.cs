/*
 * Drives the lobby's weapon, character, skill and level-up screens through their real buttons
 * against the in-process web server. Each test enters the lobby through LobbyJobTests.EnterLobby
 * and then compares three views of the same data: the server's WebUser, the client's User, and the
 * GameRegistry lobby players. Items granted straight on the server stay unseen by the client until
 * the matching SFManager info call is awaited, so every Grant is followed by one. UI steps that
 * finish asynchronously are awaited with BootTests.RunUntil on a popup's visibility, such as
 * POP_AlphaStop or POP_Stop closing or POP_Message opening. Cleanup is LobbyJobTests' own
 * teardown.
 */
using System;
using System.IO;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using GameServer.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's weapon, character and skill jobs, each from a fresh guest account in the lobby.
/// </summary>
public class ItemJobTests : IDisposable
{
    public ItemJobTests()
    {
        // Runs the teardown first, so a test never starts from a game or guest account that an
        // earlier test left behind.
        Dispose();
    }

    public void Dispose()
    {
        // Building a LobbyJobTests already resets once in its constructor, and its Dispose resets
        // again; both steps destroy the core and delete the guest file.
        new LobbyJobTests().Dispose();
    }

    private static SFManager Sf
    {
        // Resolved on every use, because each boot builds a new Core and with it a new SFManager.
        get { return Core.Presenter.Get<SFManager>(); }
    }

    // The inventory page's weapon slot, then that slot's weapon page.
    private static void OpenWeaponSlot(int slot)
    {
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Inventory, 0);
        MainInven.instance.OnClick_WeaponSlot(slot);
        // The slot click switches pages over later frames, so the loop runs until the weapon page
        // is current before anyone reads MainWeaponInven.instance.
        BootTests.RunUntil(() => LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainWeaponInven);
    }

    [Fact]
    public void TheWeaponDetailComparesTheEquippedWeaponWithTheOneItsOpenerNames()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        // The detail popup is fetched once and reused, because the same popup serves both the
        // warehouse opener and the weapon page opener.
        PopWeaponChange detail = (PopWeaponChange)GlobalUI.instance.FindPopup(EPopUpMenu.POP_WeaponDetailView);
        // With no inventory page opened, the warehouse's collection row names a weapon by item code.
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Warehouse, 0);
        // Toggle 1 is the collection tab; ToggleWeaponTab rebuilds the grid from it, so the row
        // read on the next line is a collection row.
        MainWarehouse.instance.uiWeaponToggle[1].value = true;
        MainWarehouse.instance.ToggleWeaponTab();
        MainWarehouse.instance.weaponGrid.GetComponentsInChildren<WH_WeaponItem>()[1].DetailViewBtnClick();
        Assert.True(detail.IsShow());
        Assert.Equal("Marksman Rifle", detail.WeaponSlot[1].uiName.text);
        // The left side is slot A's equipped weapon; the arrow marks the larger damage.
        Assert.Equal(Sf.GetWeaponSpec(server.Weapons[0].Isn).weaponName, detail.WeaponSlot[0].uiName.text);
        // Only the right-hand up arrow is active, which means the Marksman Rifle's damage is
        // larger than that of slot A's weapon.
        Assert.False(detail.WeaponSlot[0].objArrow[0].activeSelf);
        Assert.True(detail.WeaponSlot[1].objArrow[0].activeSelf);
        // The weapon page's detail names the weapon in its slot by isn.
        GlobalUI.instance.AllClosePopup();
        OpenWeaponSlot(1);
        MainWeaponInven.instance.DetailViewBtnClick();
        Assert.Equal(Sf.GetWeaponSpec(server.Weapons[1].Isn).weaponName, detail.WeaponSlot[1].uiName.text);
    }

    [Fact]
    public void TheWarehouseTypeFilterListsTheWeaponsOfThatType()
    {
        LobbyJobTests.EnterLobby(out _);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Warehouse, 0);
        // The page's order drop-down is the type list: All and the four types.
        Assert.Equal(Array.ConvertAll(new[] { 8005, 285, 286, 287, 288 }, Assets.Scripts.Utility.Util.GetStringLanguageTable), MainWarehouse.instance.uiWeaponTypePopup.items);
        // Toggle 0 switches to the owned-weapons list that the type filter narrows, as opposed to
        // the collection.
        MainWarehouse.instance.uiWeaponToggle[0].value = true;
        foreach ((int text, string name) in new[] { (286, null), (287, "Marksman Rifle") })
        {
            // The filter is set by its displayed text, not by an index, so the value must be the
            // exact language string.
            MainWarehouse.instance.uiWeaponTypePopup.value = Assets.Scripts.Utility.Util.GetStringLanguageTable(text);
            MainWarehouse.instance.ToggleWeaponTab();
            // Rows with an empty name are left out; if no row has a name, Find returns null and
            // the expected name must be null too, as it is for type 286.
            WH_WeaponItem row = Array.Find(MainWarehouse.instance.weaponGrid.GetComponentsInChildren<WH_WeaponItem>(), r => !string.IsNullOrEmpty(r.uiWeaponName.text));
            Assert.Equal(name, row?.uiWeaponName.text);
        }
    }

    [Fact]
    public void TheCharacterDetailAndTheCompareShowTheMainCharacterAndTheMercenary()
    {
        LobbyJobTests.EnterLobby(out WebUser server);
        long isn = server.Grant("CY00003", 1).Isn;
        // Refreshes the client's character list so the granted CY00003 can be found by isn.
        Assert.True(LobbyJobTests.Await(done => Sf.GetCharacterInfo(b => done(b))));
        // Tab 2 of the character page is the one whose detail button shows the main character,
        // here "Rookie".
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainCharacterInven, 2);
        MainCharacterInven.instance.DetailViewBtnClick();
        Assert.Equal("Rookie", ((PopCharacterDetailView)GlobalUI.instance.FindPopup(EPopUpMenu.POP_CharacterDetailView)).uiName.text);
        MercenaryItem row = new GameObject("MercenaryItem").AddComponent<MercenaryItem>();
        // A MercenaryItem made in code has no label or button children; AddBlankWidgets gives it
        // the children that SetItem writes to.
        GlobalUI.AddBlankWidgets(row);
        row.SetItem(isn);
        row.SelectMercenaryBtnClick();
        PopCharacterChange change = (PopCharacterChange)GlobalUI.instance.FindPopup(EPopUpMenu.POP_CharacterChange);
        Assert.Equal(("Rookie", "Hired Gun"), (change.CharacterSlot[0].uiName.text, change.CharacterSlot[1].uiName.text));
        // The arrow marks the side with more health.
        Assert.True(change.CharacterSlot[0].objArrow[1].activeSelf);
    }

    [Fact]
    public void AWeaponGoesIntoSlotAButNotBesideOneOfItsType()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        long isn = server.Grant("AR00502", 1).Isn;
        // The client must know the new weapon before the slot page is built, or DataSize would not
        // count it.
        Assert.True(LobbyJobTests.Await(done => Sf.GetWeaponInfo(b => done(b))));
        // The weapon page opened from a slot lists the weapon no slot holds.
        OpenWeaponSlot(0);
        // Both starting weapons sit in slots A and B, so only the granted AR00502 is listed,
        // giving a count of 1.
        Assert.Equal(1, MainWeaponInven.instance.objWeaponInvenScrollView.DataSize);
        // The direct-change popup reads the weapon to move from iViewWeaponIsn rather than taking
        // it as an argument, so this must be set before the popup opens.
        LobbyUI.instance.iViewWeaponIsn = isn;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDirectChange);
        PopWeaponDirectChange popup = (PopWeaponDirectChange)GlobalUI.instance.FindPopup(EPopUpMenu.POP_WeaponDirectChange);
        popup.ChangeWeaponSlotBBtnClick();
        // Slot B is refused with a message and no request is sent, because the weapon would sit
        // beside one of its own type.
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        popup.ChangeWeaponSlotABtnClick();
        // The wait needs both conditions: the server has stored the new slot A, and the
        // POP_AlphaStop blocker has closed, meaning the client has applied the answer.
        BootTests.RunUntil(() => (long)server.Equips[0]["a_isn"] == isn && !GlobalUI.instance.IsShow(EPopUpMenu.POP_AlphaStop));
        // Slot B still holds the second starting weapon, so the move replaced only slot A.
        Assert.Equal(server.Weapons[1].Isn, (long)server.Equips[0]["b_isn"]);
        // The lobby player's EquipData shows the change too, not just the server.
        Assert.Equal(isn, (long)Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master).EquipData.a_isn);
    }

    [Fact]
    public void ASpareWeaponIsTakenApartForMaterialsButAnEquippedOneIsKept()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        long spare = server.Grant("AR00501", 1).Isn;
        Assert.True(LobbyJobTests.Await(done => Sf.GetWeaponInfo(b => done(b))));
        // The equipped weapon is tried first and the spare second, so the equipped one is refused
        // while the account still owns the spare.
        foreach (long isn in new[] { server.Weapons[0].Isn, spare })
        {
            LobbyUI.instance.iViewWeaponIsn = isn;
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDisassemble);
            ((PopWeaponDisassemble)GlobalUI.instance.FindPopup(EPopUpMenu.POP_WeaponDisassemble)).OnClick_Disassemble();
            BootTests.RunUntil(() => !GlobalUI.instance.IsShow(EPopUpMenu.POP_Stop));
            // A message appears only for the refused equipped weapon; the spare's disassembly
            // closes POP_Stop without one.
            Assert.Equal(isn != spare, GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        }
        // GetWeaponFromIsn gives an entry whose isn is 0 when no weapon matches, which is how the
        // disassembled spare is shown as gone.
        Assert.Equal(0, user.GetWeaponFromIsn(spare).isn);
        Assert.Equal(server.Weapons[0].Isn, user.GetWeaponFromIsn(server.Weapons[0].Isn).isn);
        Assert.Equal(2, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
        // The account starts with 1000 gold, so the disassembly cost 200.
        Assert.Equal(800, (int)user.GOLD);
    }

    [Fact]
    public void AMailedSelectionTicketGivesTheChosenWeapon()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        WebMail mail = server.AddMail("FU05601", 1);
        GlobalUI.instance.AllClosePopup();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Mail);
        // Opening the popup loads the mailbox from the server; the row exists only once the new
        // mail's Seq is in MailDatas.
        BootTests.RunUntil(() => user.MailDatas.ContainsKey(mail.Seq));
        // The ticket is listed under the gacha filter, so that tab must be selected before the
        // rows are searched.
        PopMail.instance.EMailTypeSetGacha();
        MailItem row = Array.Find(PopMail.instance.GetComponentsInChildren<MailItem>(), r => r.uiItemCount.text == "x1");
        row.OnClick_GetItem();
        Assert.True(PopWeaponSelect.instance.IsShow());
        WeaponItem[] weapons = PopWeaponSelect.instance.objGrid.GetComponentsInChildren<WeaponItem>();
        // The ticket offers two weapons; the second one is picked and confirmed.
        Assert.Equal(2, weapons.Length);
        weapons[1].OnClick_Weapon();
        PopWeaponSelect.instance.WeaponSelectBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GetWeapon));
        // The account ends up holding two AS01101, so the ticket added one more of the chosen
        // weapon.
        Assert.Equal(2, user.WeaponInvenData.FindAll(w => w.itemcode == "AS01101").Count);
        Assert.DoesNotContain(mail, server.Mails);
        // The ticket is used up: claiming from an owned ticket finds none.
        Assert.False(LobbyJobTests.Await(done => Sf.GetItemSelect(5601, 1101, 1, 1, b => done(b))));
    }

    [Fact]
    public void ASecondCharacterGoesIntoTheEmptyMercenarySlot()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        long isn = server.Grant("CY00003", 1).Isn;
        Assert.True(LobbyJobTests.Await(done => Sf.GetCharacterInfo(b => done(b))));
        // Equip info is loaded so the client knows that mercenary slot 1 is empty before the
        // change.
        Assert.True(LobbyJobTests.Await(done => Sf.GetEquipInfo(b => done(b))));
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Inventory, 0);
        MercenaryItem row = new GameObject("MercenaryItem").AddComponent<MercenaryItem>();
        GlobalUI.AddBlankWidgets(row);
        row.SetItem(isn);
        // The change goes to the first empty mercenary slot, which is server equip row 1.
        row.ChangeMercenaryBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        Assert.Equal(isn, (long)server.Equips[1]["c_isn"]);
        // helper_f is the flag the server sets to "Y" on that equip row once a character fills it.
        Assert.Equal("Y", server.Equips[1]["helper_f"]);
        // The equip info is read again, because the client's Mercenary1 lobby player is updated
        // only from this call.
        Assert.True(LobbyJobTests.Await(done => Sf.GetEquipInfo(b => done(b))));
        Assert.Equal(isn, (long)Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary1).EquipData.c_isn);
    }

    [Fact]
    public void ChosenSkillsAreSavedAndTheNextLoginLoadsThem()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        GlobalUI.instance.AllClosePopup();
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_SkillSetting);
        // The rows in the order of the item table: the reload buff, then the grenades; the dispatch slot is no skill.
        SkillItem[] rows = GlobalUI.instance.FindPopup(EPopUpMenu.POP_SkillSetting).GetComponentsInChildren<SkillItem>();
        // Three rows: the reload buff, then the grenades; rows[2] is picked, and it fills
        // skill_01.
        Assert.Equal(3, rows.Length);
        rows[2].SkillItemBtnClik();
        BootTests.RunUntil(() => server.SkillEquips.ContainsKey(0) && (string)server.SkillEquips[0]["skill_01"] == GLOBAL.ITEMCODE_GRENADE_S);
        // The restart tears down the loop and the core but keeps the guest file, so StartGame logs
        // into the same account and reloads its saved skills from the server.
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        EquipItemSkill skills = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master).EquipData.GetItemSkillData(0);
        Assert.Equal(GLOBAL.ITEMCODE_GRENADE_S, skills.skill_01);
        // Only one skill was chosen, so the second skill slot comes back empty.
        Assert.Equal(string.Empty, skills.skill_02);
        // The practice grenade is the client's own entry, which never runs out.
        Assert.Equal(1000000, skills.GetSkillCount(0));
    }

    [Fact]
    public void KitsPutIntoTheLevelUpTabsRaiseTheWeaponAndTheCharacterForTheirGold()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        // One weapon kit and one character kit are granted; GetInvenInfo makes them visible to the
        // level-up tabs' item lists.
        server.Grant("TK00031", 1);
        server.Grant("EW00032", 1);
        Assert.True(LobbyJobTests.Await(done => Sf.GetInvenInfo(b => done(b))));
        GlobalUI.instance.AllClosePopup();
        // Tab 1 of the weapon page is the level-up tab; RegistLevelUpItem(0) puts in the first
        // listed material.
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainWeaponInven, 1);
        MainWeaponInven.instance.WeaponLevelUp.RegistLevelUpItem(0);
        MainWeaponInven.instance.WeaponLevelUp.UpgradeWeaponBtnClick();
        BootTests.RunUntil(() => !GlobalUI.instance.IsShow(EPopUpMenu.POP_AlphaStop));
        // weaponLevel is a string, so the expected level is compared as "3".
        Assert.Equal("3", Sf.GetWeaponSpec(server.Weapons[0].Isn).weaponLevel);
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainCharacterInven, 3);
        MainCharacterInven.instance.MercenaryLevelUp.RegistLevelUpItem(0);
        MainCharacterInven.instance.MercenaryLevelUp.UpgradeCharacterBtnClick();
        BootTests.RunUntil(() => !GlobalUI.instance.IsShow(EPopUpMenu.POP_AlphaStop));
        Assert.Equal(500, server.Characters[0].Exp);
        // Both upgrades together leave 800 of the starting 1000 gold.
        Assert.Equal(800, (int)user.GOLD);
    }

    [Fact]
    public void KitsStopAtTheWeaponLevelCap()
    {
        User user = LobbyJobTests.EnterLobby(out WebUser server);
        server.Grant("TK00031", 3);
        Assert.True(LobbyJobTests.Await(done => Sf.GetInvenInfo(b => done(b))));
        GlobalUI.instance.AllClosePopup();
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.MainWeaponInven, 1);
        WeaponLevelUpTab tab = MainWeaponInven.instance.WeaponLevelUp;
        // Auto level-up fills in materials, and registering the first item on top of that must
        // still be capped at the level limit.
        tab.AutoLevelUpBtn();
        tab.RegistLevelUpItem(0);
        tab.UpgradeWeaponBtnClick();
        BootTests.RunUntil(() => !GlobalUI.instance.IsShow(EPopUpMenu.POP_AlphaStop));
        // Three kits were granted, yet the result is the same 1000 exp and 200 gold that two kits
        // give elsewhere, so nothing past the cap is spent.
        Assert.Equal((1000, 800L), (server.Weapons[0].Exp, (long)user.GOLD));
        Assert.True(Sf.GetWeaponSpec(server.Weapons[0].Isn).maxLevel);
    }
}
