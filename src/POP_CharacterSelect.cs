using System.Collections.Generic;
using Assets.Scripts.Cores;

/// <summary>
/// Picks a character for a dispatch slot: the skin rows (SkinItem, click type 1), one for each of
/// the player's characters, mark the selected one and hand a click to Select_Character; OK sends it
/// to the dispatch popup.
/// </summary>
public class POP_CharacterSelect : PopUpPage
{
    public HM_ScrollView uiScrollView;

    public long iSelectedSkinIsn;

    public override void EnterPopUp()
    {
        iSelectedSkinIsn = 0;
        base.EnterPopUp();
        List<long> isns = new List<long>(Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers().Keys);
        uiScrollView.Init(isns.Count, new stCharSelectList(1, isns));
    }

    /// <summary>
    /// The OK button: hands the selected character to the dispatch popup, which closes this one.
    /// </summary>
    public void OnClick_OK()
    {
        if (iSelectedSkinIsn != 0)
        {
            POP_SendTroopsMain.instance.SelectCharacter(iSelectedSkinIsn);
        }
    }

    /// <summary>
    /// Keeps isn as the selection (0 for none) and redraws the rows so their marks follow.
    /// </summary>
    public void Select_Character(long isn)
    {
        iSelectedSkinIsn = isn;
        if (uiScrollView != null)
        {
            uiScrollView.Refresh();
        }
    }
}
