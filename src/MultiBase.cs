/*
 * Shared base for multiplayer lobby pages. It holds overridable hooks for server game mode, team
 * size and game start, plus checks that decide whether a game may start. Each check returns false
 * on the first rule that fails and, when bShowMessage is set, shows a popup for it. The start
 * button calls OnGameStart, which subclasses override.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.Network;
using Assets.Scripts.Utility;
using Assets.Scripts.User;
using UnityEngine;

public abstract class MultiBase : LobbyPage
{
    public GameObject objNewInvenMark = null;

    public virtual byte GetServerGameMode()
    {
        // Defaults to 0 for both the mode and the team size unless a subclass overrides them.
        return 0;
    }

    public virtual byte GetTeamPlayerCount()
    {
        return 0;
    }

    public void UpdateNewMark()
    {
        // The mark is shown when the lobby's inventory upgrade check is true and hidden otherwise;
        // pages without a mark skip this.
        if(objNewInvenMark != null)
            objNewInvenMark.SetActive(LobbyUI.instance.InvenUpgradeCheck());
    }

    public virtual void OnGameStart()
    {
    }

    protected bool CheckEnableGameStart(bool bShowMessage)
    {
        // Start is refused until the lobby has finished initialising or while an escape penalty
        // applies; the message flag is passed on to the penalty check.
        if (!LobbyUI.instance.isInitLobby)
            return false;
        if (Util.IsEscapePenaltyTime(bShowMessage))
            return false;
        return true;
    }

    protected virtual bool CheckEnableGameStart_GameMode(bool bShowMessage)
    {
        // In sniper mode, the weapon code in the master slot's a_itemcode must parse as the sniper
        // type.
        if (Util.IsSniperModePlay())
        {
            LobbyPlayer player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
            EWeaponType eType = SFManager.ParseWeaponType(SFManager.GetItemtypeFromItemCode(player.EquipData.a_itemcode));
            if (eType != EWeaponType.Sniper)
            {
                if(bShowMessage)
                {
                    string message = Util.GetStringLanguageTable(9172);// 스나이퍼 총기로만 출격이 가능합니다.
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, message);
                }
                return false;
            }
        }
        return true;
    }

    private bool CheckEquipSkillCanUse(bool bShowMessage)
    {
        // With no MultiPvP page or no skill tab, this check passes.
        if (MultiPvP.instance != null )
        { 
            Skill_Tab skill_tab = MultiPvP.instance.skillTab;
            if(skill_tab != null && !skill_tab.IsEquipSkillCanUse())
            {
                if(bShowMessage)
                {
                    string message = Util.GetStringLanguageTable(9086);
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, message);
                }
                return false;
            }
        }
        return true;
    }

    private bool CheckEquipState(bool bShowMessage)
    {
        ECEquipState eErrorState = Util.Check_MyEquipState();
        // Any state other than Clear fails the check.
        if (eErrorState != ECEquipState.Clear)
        {
            if (bShowMessage)
                Util.ShowEquipStateErrorMessage(eErrorState);
            return false;
        }
        return true;
    }

    public void OnClick_GameStart()
    {
        OnGameStart();
    }

    public void OnClick_Inven(ELobbyPage pageEnum)
    {
        // Queues a change to the given lobby page with argument 0.
        LobbyUI.instance.ChangeQueuePage(pageEnum, 0);
    }
}
