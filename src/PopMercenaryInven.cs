/*
 * Shows the mercenary inventory popup. The slot image reflects the character equipped for the
 * lobby's weapon-slot master. The grid is rebuilt from every lobby player whose item code starts
 * with CY and has not expired. EnterPopUp does both of these; UpdatePopUp refreshes only the slot
 * image.
 */
using UnityEngine;

using Assets.Scripts.User;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class PopMercenaryInven : PopUpPage
{
    public static PopMercenaryInven instance = null;
    public GameObject objMercenaryInventoryGrid;
    public UISprite uiSlotImage;

    UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    void Awake()
    {
        if (instance == null) { instance = this; }

        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {
        var lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
        if (lobbyPlayer != null)
        {
            // The first lookup is by slot. Its equipped c_isn then selects the lobby player whose
            // character inventory supplies the item code.
            lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(lobbyPlayer.EquipData.c_isn);        
            var cinven = lobbyPlayer.CharacterInvenData;

            int num1 = SFManager.GetFactoryIndexFromItemCode(cinven.itemcode);
            var cinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(num1);

            // The sprite name comes from the factory index, so index 3 gives C_Slot_3.
            uiSlotImage.spriteName = "C_Slot_" + cinfo.iFactoryIndex;
        }

        SetMercenaeyInventory();
    }

    public void UpdatePopUp()
    {
        var lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
        if (lobbyPlayer != null)
        {
            lobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(lobbyPlayer.EquipData.c_isn);        
            var cinven = lobbyPlayer.CharacterInvenData;

            int num1 = SFManager.GetFactoryIndexFromItemCode(cinven.itemcode);
            var cinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(num1);

            uiSlotImage.spriteName = "C_Slot_" + cinfo.iFactoryIndex;
        }
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    void SetMercenaeyInventory()
    {
        var user = Core.Singleton.Get<GameRegistry>().User;

        // Existing rows are deleted and detached before the refill, so the grid holds only this
        // pass's entries.
        objMercenaryInventoryGrid.GetComponent<LobbyGrid>().DeleteAllChild();
        objMercenaryInventoryGrid.GetComponent<UIGrid>().transform.DetachChildren();

        foreach (var item in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            bool is_expiry_item = Util.IsExpiryItem(item.Value.CharacterInvenData.itemcode);
            // Expiring items whose enddate has been reached by the user's nowTime are left out.
            // Non-expiring items are kept whatever their date.
            if (is_expiry_item && (user.nowTime >= item.Value.CharacterInvenData.enddate))
            {
                continue;
            }

            // The first two characters of the item code, upper-cased, decide the type.
            // Substring(0, 2) requires codes of at least two characters.
            string itemType = item.Value.CharacterInvenData.itemcode.Substring(0, 2).ToUpper();
            if (itemType == "CY")
            {
                objMercenaryInventoryGrid.GetComponent<LobbyGrid>().AddMercenaryItem(item.Key);
            }
        }

        objMercenaryInventoryGrid.GetComponent<UIGrid>().Reposition();
        // After the rebuild, the grid is repositioned and its parent scroll view is reset to the
        // start.
        objMercenaryInventoryGrid.GetComponent<UIGrid>().transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }
}
