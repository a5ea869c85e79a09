/// <summary>
/// The lobby's weapon and item dialog, opened on one of its tabs.
/// </summary>
public class PopLobbyDlg : PopUpPage
{
    public enum eTAB_TYPE
    {
        WEAPON_LEVELUP,
        WEAPON_REMODELING,
        EVOLUTION,
        ITEM_MIX,
        ITEM_REMOVE,
        SHOP_BUY,
    }
}
