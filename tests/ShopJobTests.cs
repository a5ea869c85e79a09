using System;
using System.IO;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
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
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
        BootTests.Web.NewUserTutorialIndex = 0;
        File.Delete(Application.persistentDataPath + "/GuestAccountInfo");
    }

    private static SFManager Sf
    {
        get { return Core.Presenter.Get<SFManager>(); }
    }

    [Fact]
    public void TenGoldBoxesArePaidAndOpenedButTenJewelBoxesWantMoreJewels()
    {
        WebUser server;
        User user = LobbyJobTests.EnterLobby(out server);
        server.Gold = 5000;
        Assert.True(LobbyJobTests.Await(done => Sf.GetUserInfo(b => done(b))));
        LobbyUI.instance.ChangeTargetPage(ELobbyPage.Market, 0);
        MainMarket.instance.BuyMaterialGoldMultiBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_GachaResultTen));
        Assert.Equal(500, (int)user.GOLD);
        Assert.Equal(20, user.ItemInvenData.Find(i => i.itemCode == "TK00031").use_cnt);
        Assert.Equal("Weapon Exp Kit", ((PopGacha)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaResultTen)).MultiData[9].uiName.text);
        GlobalUI.instance.AllClosePopup();
        MainMarket.instance.BuyMaterialCashMultiBtnClick();
        ((PopGachaBuy)GlobalUI.instance.FindPopup(EPopUpMenu.POP_GachaBuy)).BuyBtnClick();
        Assert.True(GlobalUI.instance.IsShow(EPopUpMenu.POP_MessageStep));
        Assert.Equal(10, server.Jewel);
    }
}
