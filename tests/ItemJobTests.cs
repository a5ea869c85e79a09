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
        Dispose();
    }

    public void Dispose()
    {
        new LobbyJobTests().Dispose();
    }

    private static SFManager Sf
    {
        get { return Core.Presenter.Get<SFManager>(); }
    }

    // The inventory page's weapon slot, then that slot's weapon page.
    private static void OpenWeaponSlot(int slot)
    {
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Inventory, 0);
        MainInven.instance.OnClick_WeaponSlot(slot);
        BootTests.RunUntil(() => LobbyUI.instance.GetCurrentPage() == ELobbyPage.MainWeaponInven);
    }

    [Fact]
    public void TheWeaponDetailComparesTheEquippedWeaponWithTheChosenOne()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        OpenWeaponSlot(1);
        MainWeaponInven.instance.DetailViewBtnClick();
        PopWeaponChange detail = (PopWeaponChange)GlobalUI.instance.FindPopup(EPopUpMenu.POP_WeaponDetailView);
        Assert.True(detail.IsShow());
        Assert.Equal(Sf.GetWeaponSpec(server.Weapons[1].Isn).weaponName, detail.WeaponSlot[0].uiName.text);
        // The right side is the weapon picked on the inventory page (slot A's); the arrow marks the larger damage.
        Assert.Equal(Sf.GetWeaponSpec(server.Weapons[0].Isn).weaponName, detail.WeaponSlot[1].uiName.text);
        Assert.True(detail.WeaponSlot[0].objArrow[0].activeSelf);
        Assert.False(detail.WeaponSlot[1].objArrow[0].activeSelf);
    }

    [Fact]
    public void AWeaponGoesIntoSlotAButNotBesideOneOfItsType()
    {
        WebUser server;
        LobbyJobTests.EnterLobby(out server);
        long isn = server.Grant("AR00502", 1).Isn;
        Assert.True(LobbyJobTests.Await(done => Sf.GetWeaponInfo(b => done(b))));
        LobbyUI.instance.iViewWeaponIsn = isn;
        GlobalUI.instance.PopUpClick(EPopUpMenu.POP_WeaponDirectChange);
        PopWeaponDirectChange popup = (PopWeaponDirectChange)GlobalUI.instance.FindPopup(EPopUpMenu.POP_WeaponDirectChange);
        popup.ChangeWeaponSlotBBtnClick();
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        popup.ChangeWeaponSlotABtnClick();
        BootTests.RunUntil(() => (long)server.Equips[0]["a_isn"] == isn && !GlobalUI.instance.IsShow(EPopUpMenu.POP_AlphaStop));
        Assert.Equal(server.Weapons[1].Isn, (long)server.Equips[0]["b_isn"]);
        Assert.Equal(isn, (long)Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master).EquipData.a_isn);
    }
}
