/// <summary>
/// Picks a character for a dispatch slot: the skin rows (SkinItem, click type 1) mark the selected
/// one and hand a click to Select_Character.
/// </summary>
public class POP_CharacterSelect : PopUpPage
{
    public HM_ScrollView uiScrollView;

    public long iSelectedSkinIsn;

    public override void EnterPopUp()
    {
        iSelectedSkinIsn = 0;
        base.EnterPopUp();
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
