using System;
using System.IO;
using System.Text;
using Assets.Scripts.Cores;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ProbeTmp : IDisposable
{
    private readonly ITestOutputHelper _out;
    public ProbeTmp(ITestOutputHelper o) { _out = o; Dispose(); }
    public void Dispose() { PlayerLoop.Reset(); Core.Destroy(); BootTests.Web.NewUserTutorialIndex = 0; File.Delete(Application.persistentDataPath + "/GuestAccountInfo"); }

    [Fact]
    public void Probe()
    {
        BootTests.Web.NewUserTutorialIndex = 99999;
        File.WriteAllBytes(Application.persistentDataPath + "/GuestAccountInfo", Encoding.Unicode.GetBytes(Guid.NewGuid().ToString("N")));
        BootTests.StartGame();
        BootTests.RunUntil(() => LobbyUI.instance != null && LobbyUI.instance.isInitLobby);
        foreach (ELobbyPage p in new[] { ELobbyPage.Market, ELobbyPage.Warehouse, ELobbyPage.MainWeaponInven, ELobbyPage.MultiMode, ELobbyPage.MainClan })
        {
            try { LobbyUI.instance.ChangeTargetPage(p, 0); for (int i = 0; i < 10; i++) PlayerLoop.RunFrame(1f/30f); _out.WriteLine(p + " OK"); if (p == ELobbyPage.MainWeaponInven) { foreach (var t in UnityEngine.Object.FindObjectsOfType<WeaponLevelUpTab>()) _out.WriteLine("WLT " + t.gameObject.activeInHierarchy + " " + t.transform.root.name + " " + t.transform.root.GetInstanceID() + " " + t.name + " " + (t.transform.parent != null ? t.transform.parent.name : "-") + " P=" + t.transform.parent.GetInstanceID() + " pc=" + t.transform.parent.GetComponents<MainWeaponInven>().Length + " fx=" + (t.objLevelUpFx != null ? t.objLevelUpFx.name + "/" + (t.objLevelUpFx.GetComponent<ParticleSystem>() != null) : "null") + " fin=" + (t.objFinishFx != null ? (t.objFinishFx.GetComponent<ParticleSystem>() != null).ToString() : "null")); } }
            catch (Exception e) { _out.WriteLine(p + " FAIL " + e.GetType().Name + " " + e.Message + "\n" + e.StackTrace); }
        }
        foreach (EPopUpMenu m in new[] { EPopUpMenu.PopClan_MemberInfo, EPopUpMenu.PopClan_RankInfo, EPopUpMenu.PopClan_Noticeboard, EPopUpMenu.PopClan_Change_Mark })
        {
            try { LobbyUI.instance.PopupBtnClick(m); for (int i = 0; i < 10; i++) PlayerLoop.RunFrame(1f/30f); _out.WriteLine(m + " OK"); }
            catch (Exception e) { _out.WriteLine(m + " FAIL " + e.GetType().Name + " " + e.Message + "\n" + e.StackTrace); }
        }
        try { new GameObject("L").AddComponent<LobbyGrid>().AddClanMemberItem(new Assets.Scripts.Clan.ClanMemberInfo { nickname = "Bob", usn = 5 }).GetComponent<UIButton>().onClick[0].Execute(); for (int i = 0; i < 10; i++) PlayerLoop.RunFrame(1f/30f); _out.WriteLine("MM OK"); }
        catch (Exception e) { _out.WriteLine("MM FAIL " + e.GetType().Name + " " + e.Message + "\n" + e.StackTrace); }
    }
}
