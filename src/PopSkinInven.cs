/*
 * Lists the player's skin characters in a grid and shows the slot image of the current character.
 * EnterPopUp takes the isn stored in the master slot's equipment, sets the slot sprite from that
 * character, then rebuilds the grid. UpdatePopUp refreshes each grid item and takes the sprite
 * from the user's selected character instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.User;
using Assets.Scripts.Cores;

public class PopSkinInven : PopUpPage
{
    static public PopSkinInven instance;
    public GameObject objSkinInventoryGrid;
    public UISprite uiSlotImage;

    private UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    void Awake()
    {
        // Only the first instance is kept in the static handle; later ones leave it unchanged.
        if (instance == null)
        {
            instance = this;
        }
        bPopUpOpen = true;
    }

    public override void EnterPopUp()
    {

        LobbyPlayer equipInfo = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
        if (equipInfo != null)
        {
            // The master slot's equipment names the worn character by isn, and that character
            // supplies the sprite.
            equipInfo = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(equipInfo.EquipData.c_isn);

            CharacterInven inven = equipInfo.CharacterInvenData;

            int index = SFManager.GetFactoryIndexFromItemCode(inven.itemcode);
            dfCharacterInfo charinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(index);

            // The sprite name comes from the factory index, so index 12 gives "C_Slot_12".
            uiSlotImage.spriteName = "C_Slot_" + charinfo.iFactoryIndex;
        }

        SetSkinInventory();

    }

    public void UpdatePopUp()
    {
        // Each child must carry a SkinItem component, which refreshes its own enabled state.
        for (int i = 0; i < objSkinInventoryGrid.GetComponent<UIGrid>().GetChildList().Count; ++i)
        {
            objSkinInventoryGrid.GetComponent<UIGrid>().GetChild(i).GetComponent<SkinItem>().UpdateItemEnable();
        }

        LobbyPlayer equipInfo = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(Core.Singleton.Get<GameRegistry>().User.lSelectedCharacterISN);

        if (equipInfo != null)
        {
            CharacterInven inven = equipInfo.CharacterInvenData;

            int index = SFManager.GetFactoryIndexFromItemCode(inven.itemcode);
            dfCharacterInfo charinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(index);

            uiSlotImage.spriteName = "C_Slot_" + charinfo.iFactoryIndex;
        }
    }

    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    void SetSkinInventory()
    {
        User uinfo = Core.Singleton.Get<GameRegistry>().User;

        // Old items are deleted and then detached so that Reposition lays out only the new ones.
        objSkinInventoryGrid.GetComponent<LobbyGrid>().DeleteAllChild();
        objSkinInventoryGrid.GetComponent<UIGrid>().transform.DetachChildren();

        foreach (KeyValuePair<long, LobbyPlayer> pair in Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers())
        {
            bool expiry = Assets.Scripts.Utility.Util.IsExpiryItem(pair.Value.CharacterInvenData.itemcode);
            // An expiring item is skipped once the user's nowTime reaches its enddate. Items that
            // do not expire are always kept.
            if ((expiry && uinfo.nowTime >= pair.Value.CharacterInvenData.enddate))
            {
                continue;
            }

            // Only item codes that start with "CZ", in any case, are listed. This assumes codes
            // are at least two characters long.
            string itemcode = pair.Value.CharacterInvenData.itemcode.Substring(0, 2).ToUpper();
            if (itemcode != "CZ")
            {
                continue;
            }

            objSkinInventoryGrid.GetComponent<LobbyGrid>().AddSkinItem(pair.Key);
        }

        objSkinInventoryGrid.GetComponent<UIGrid>().Reposition();
        // After the layout, the parent scroll view goes back to its start.
        objSkinInventoryGrid.GetComponent<UIGrid>().transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();
    }
}
