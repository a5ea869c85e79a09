using System;
using System.IO;
using System.Text;
using Assets.Scripts.Cores;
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
    private static readonly string GuestFile = Application.persistentDataPath + "/GuestAccountInfo";

    public LobbyJobTests()
    {
        Dispose();
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        Core.Destroy();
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
    private static User EnterLobby(out WebUser server)
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(GuestFile, Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        User user = Core.Singleton.Get<GameRegistry>().User;
        WebUser account = server = BootTests.Web.FindUser(user.USN);
        // Entering the lobby claims the day's attendance (one Gold Box), which clears daily mission 6.
        BootTests.RunUntil(() => account.Missions.ContainsKey(6) && user.missiondata.Exists(m => m.mission_Key == 6 && m.clear_f));
        return user;
    }

    // Runs frames until a web routine of the game calls back; returns its answer.
    private static bool Await(Func<Action<bool>, System.Collections.IEnumerator> routine)
    {
        bool? answer = null;
        Sf.StartCoroutine(routine(ok => answer = ok));
        BootTests.RunUntil(() => answer != null);
        return answer.Value;
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            PlayerLoop.RunFrame(1f / 30f);
        }
    }

    [Fact]
    public void BuyingAnItemWithGoldTakesTheGoldAndAddsTheItem()
    {
        WebUser server;
        User user = EnterLobby(out server);
        Assert.True(Await(done => Sf.GetStoreList(0, b => done(b))));
        dfShopInfo shop = Util_FindShop("FP05501");
        ShopItem row = new GameObject("ShopItem").AddComponent<ShopItem>();
        GlobalUI.AddBlankWidgets(row);
        row.SetItem(shop);
        row.ItemBtnClick();
        GlobalUI.instance.FindPopup(EPopUpMenu.POP_Buy).GetComponent<PopBuy>().BuyBtnClick();
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_Message));
        Assert.Equal(500, (int)user.GOLD);
        Assert.Equal(5, server.Items.Find(i => i.ItemCode == "FP05501").Count);
    }

    [Fact]
    public void TheLobbyClaimsTodaysAttendanceWhichCountsTheDailyMissionToItsGoal()
    {
        WebUser server;
        User user = EnterLobby(out server);
        Assert.Equal(1, server.Attendance.Claimed);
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
        UIButton claim = Array.Find(GlobalUI.instance.FindPopup(EPopUpMenu.POP_Mission).GetComponentsInChildren<UIButton>(true), b => b.isEnabled);
        EventDelegate.Execute(claim.onClick);
        BootTests.RunUntil(() => GlobalUI.instance.IsShow(EPopUpMenu.POP_SingleGetWnd) && !Sf.GetComponent<MissionProc_Normal>().isRewarding);
        Assert.Contains(6, server.RewardedMissions);
        Assert.Equal(5, (int)user.GetItemFromIsn(server.Items.Find(i => i.ItemCode == "FP05501").Isn).use_cnt);
    }

    private static dfShopInfo Util_FindShop(string itemCode)
    {
        System.Collections.Generic.List<dfShopInfo> list = new System.Collections.Generic.List<dfShopInfo>();
        Core.Presenter.Get<GameFactory>().GetFactoryItems<dfShopInfo>(ref list);
        return list.Find(s => s.strItemCode == itemCode);
    }
}
