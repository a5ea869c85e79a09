/// <summary>
/// The lobby's weapon and item dialog, opened on one of its tabs.
/// </summary>
public class PopLobbyDlg : PopUpPage
{
    // Numbered from 1: SFManager.UpdateList reloads the weapons for 1, the characters for 2, the
    // items for 4, the equipped sets for 5 and the clan for 6.
    public enum eTAB_TYPE
    {
        WEAPON_LEVELUP = 1,
        WEAPON_REMODELING,
        EVOLUTION,
        ITEM_MIX,
        ITEM_REMOVE,
        SHOP_BUY,
    }
}
