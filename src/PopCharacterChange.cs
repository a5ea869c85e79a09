/*
 * Shows two characters side by side with eight stats each and marks the higher side on every stat.
 * Init fills the left slot from the lobby player in LobbyUI's weapon slot and the right slot from
 * the mercenary selected in MainCharacterInven. CompareCharacter then reads the stat texts that
 * MatchingInfo stored and lights the arrow on the larger side. Each side's toggle switches that
 * side between its current level and level 80, refilling only that side and comparing again.
 * ChangeInvenPage leaves for another lobby page once the weapon evolution check passes.
 */
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopCharacterChange : PopUpPage
{
    /// <summary>
    /// Display widgets for one side: CharacterSlot[0] is the left side and CharacterSlot[1] the
    /// right. uiOption needs at least eight labels, and objArrow holds one arrow for each option at
    /// the same position.
    /// </summary>
    [System.Serializable]
    public class CharacterSlotData
    {
        public UILabel uiLevel;
        public UILabel uiName;
        public UILabel uiShowLevel;
        public UILabel uiShowCp;
        public UISprite uiImage;
        public UILabel[] uiOption;
        public GameObject[] objArrow;
        public UISprite uiSkillImage;
        public UILabel uiSkillName;
        public UILabel uiSkillDesc;
    }

    public CharacterSlotData[] CharacterSlot;
    public UIToggle[] uiLeftToggle;
    public UIToggle[] uiRightToggle;
    /// <summary>
    /// Text of each uiOption label as last written by MatchingInfo. CompareCharacter reads
    /// positions 0 to 7 from both lists, so both must be filled first.
    /// </summary>
    List<string> LeftValueList = new List<string>();
    List<string> RightValueList = new List<string>();
    /// <summary>
    /// True while that side shows level 80 values instead of the current level.
    /// </summary>
    bool bLeftMax = false;
    bool bRightMax = false;
    public UILabel uiMercenaryText;
    private UserSlotType GetWeaponSlotMaster()
    {
        return LobbyUI.instance.GetWeaponSlotMaster();
    }

    private void Awake()
    {
        bPopUpOpen = true;
    }
    public override void EnterPopUp()
    {
        Init();
    }
    public override void ClosePopUp()
    {
        base.ClosePopUp();
    }

    private void Init()
    {
        // Both sides start at the current level, and the toggles are reset to their first entry to
        // match.
        bLeftMax = false;
        bRightMax = false;
        MatchingInfo(bLeftMax,0);
        // A nonzero isn makes MatchingInfo look the character up by isn and store its texts in
        // RightValueList.
        MatchingInfo(bRightMax,1,MainCharacterInven.instance.iSelectedMercenaryIsn);
        Util.InitRadioBtnControl(uiLeftToggle, 0, false);
        Util.InitRadioBtnControl(uiRightToggle, 0, false);
        CompareCharacter();
    }

    /// <summary>
    /// Fills slot index with one character's data. With isn 0 the character is the one in the
    /// weapon slot, and power comes from GetCharacterDefPoint. Otherwise the character is looked up
    /// by isn, and power is the shop value at its level. The list that receives the texts follows
    /// isn, not index.
    /// </summary>
    private void MatchingInfo(bool bMaxLevel,int index,long isn=0)
    {
        LobbyPlayer player = null;
        float def = 0;
        if (isn==0)
        {
            player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(GetWeaponSlotMaster());
            // The label is written only for the two mercenary slots; for any other slot it keeps
            // its previous text.
            if(GetWeaponSlotMaster() == UserSlotType.Mercenary1)
            {
                uiMercenaryText.text = "용병 A";
            }
            else if(GetWeaponSlotMaster() == UserSlotType.Mercenary2)
            {
                uiMercenaryText.text = "용병 B";
            }
        }
        else
        {
            player = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(isn);
        }

        int factoryIndex = SFManager.GetFactoryIndexFromItemCode(player.GetCharacterItemCode());

        dfCharacterInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(factoryIndex);

        int level = Core.Presenter.Get<SFManager>().GetLevelFromExp(info.eExpType, player.PlayerEXP);
        int showlevel = level;
        if (isn == 0)
        {
            def = Core.Presenter.Get<SFManager>().GetCharacterDefPoint(player, factoryIndex, GetWeaponSlotMaster(), 0);
        }
        else
        {
            def = Core.Presenter.Get<SFManager>().GetShopCharacterDefPoint(factoryIndex,level);
        }
       
        // In max mode the shown level is 80 and power is the shop value at 80, while uiLevel still
        // shows the level from experience.
        if (bMaxLevel)
        {
            showlevel = 80;
            def = Core.Presenter.Get<SFManager>().GetShopCharacterDefPoint(factoryIndex, showlevel);
        }
        CharacterSlot[index].uiLevel.text = level.ToString();
        CharacterSlot[index].uiName.text = info.strCharacterName;
        CharacterSlot[index].uiImage.spriteName = UIUtil.GetCharIcon(factoryIndex, "Inven");
        CharacterSlot[index].uiShowLevel.text = showlevel.ToString();
        CharacterSlot[index].uiShowCp.text = def.ToString();
        // The order of uiOption matters, because CompareCharacter pairs the two sides by position.
        CharacterSlot[index].uiOption[0].text = def.ToString(); //전투력
        CharacterSlot[index].uiOption[1].text = info.GetStatus(showlevel).MaxHealth.ToString(); //체력
        CharacterSlot[index].uiOption[2].text = info.GetStatus(level).Armor.ToString(); //방어력
        CharacterSlot[index].uiOption[3].text = info.GetStatus(level).CriResist.ToString(); //크리티컬저항
        // A ratio of 0.125 becomes "12.5%"; CompareOption trims the percent sign before parsing.
        CharacterSlot[index].uiOption[4].text = (info.GetStatus(level).DamageReduceRatio * 100).ToString("N1") + "%"; //데미지감소(상대퍼)
        CharacterSlot[index].uiOption[5].text = (info.GetStatus(level).ReloadSpeedReduce * 100).ToString("N1") + "%"; //재사용시간감소(상대퍼)
        CharacterSlot[index].uiOption[6].text = info.GetStatus(level).ItemDamagePower.ToString();
        // Multiplying by 100 and then by 0.01 gives back Speed; "#.#" keeps at most one decimal,
        // so 5 shows as "5".
        CharacterSlot[index].uiOption[7].text = ((info.GetStatus(level).Speed * 100) * 0.01f).ToString("#.#");

        // Only the first skill is shown, so SkillIndices must hold at least one entry.
        int skillFactoryIndex = info.SkillIndices[0];
        dfSkillInfo skillInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillInfo>(skillFactoryIndex);

        CharacterSlot[index].uiSkillName.text = skillInfo.strRepresentName;
        CharacterSlot[index].uiSkillImage.spriteName = skillFactoryIndex.ToString();
        CharacterSlot[index].uiSkillDesc.text = skillInfo.strDescription;

        if (isn == 0)
        {
            LeftValueList.Clear();
            for (int i = 0; i< CharacterSlot[index].uiOption.Length;i++)
            {
                LeftValueList.Add(CharacterSlot[index].uiOption[i].text);
            }
        }
        else
        {
            RightValueList.Clear();
            for (int i = 0; i < CharacterSlot[index].uiOption.Length; i++)
            {
                RightValueList.Add(CharacterSlot[index].uiOption[i].text);
            }
        }
    }
    private void CompareCharacter()
    {
        CompareOption(LeftValueList[0], RightValueList[0], 0);
        CompareOption(LeftValueList[1], RightValueList[1], 1);
        CompareOption(LeftValueList[2], RightValueList[2], 2);
        CompareOption(LeftValueList[3], RightValueList[3], 3);
        CompareOption(LeftValueList[4], RightValueList[4], 4);
        CompareOption(LeftValueList[5], RightValueList[5], 5);
        CompareOption(LeftValueList[6], RightValueList[6], 6);
        CompareOption(LeftValueList[7], RightValueList[7], 7);
    }

    /// <summary>
    /// Hides both arrows for this option, then shows the one on the side with the larger parsed
    /// value; equal values leave both hidden. For "12.5%" against "10.0%", the left arrow shows.
    /// </summary>
    private void CompareOption(string a, string b, int index)
    {
        a = a.Trim('%');
        b = b.Trim('%');

        #region 조건문으로 화살표 Active
        CharacterSlot[0].objArrow[index].SetActive(false);
        CharacterSlot[1].objArrow[index].SetActive(false);
        if (float.Parse(a) > float.Parse(b))
        {
            CharacterSlot[0].objArrow[index].SetActive(true);
        }
        else if (float.Parse(a) < float.Parse(b))
        {
            CharacterSlot[1].objArrow[index].SetActive(true);
        }
        #endregion
    }
    /// <summary>
    /// When the evolution check fails, a message is shown and the popup stays open; otherwise the
    /// lobby switches to the page and this popup closes.
    /// </summary>
    public void ChangeInvenPage(ELobbyPage page, int gateway)
    {
        if (LobbyUI.instance.WeaponEvolutionCheck(GetWeaponSlotMaster(), LobbyUI.instance.EWeaponSlot) == false)
        {
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, "더 이상 진화가 불가능합니다.");
            return;
        }
        LobbyUI.instance.ChangeTargetPage(page, gateway);
        ClosePopUp();
    }

    public void ChangeLeftToggleCurrent()
    {
        // The toggle callbacks set the flag before refreshing, because LeftToggleUpdate reads it.
        bLeftMax = false;
        LeftToggleUpdate();
    }
    public void ChangeLeftToggleMax()
    {
        bLeftMax = true;
        LeftToggleUpdate();
    }
    private void LeftToggleUpdate()
    {
        MatchingInfo(bLeftMax, 0);
        CompareCharacter();
    }

    public void ChangeRightToggleCurrent()
    {
        bRightMax = false;
        RightToggleUpdate();
    }
    public void ChangeRightToggleMax()
    {
        bRightMax = true;
        RightToggleUpdate();
    }
    private void RightToggleUpdate()
    {
        MatchingInfo(bRightMax, 1, MainCharacterInven.instance.iSelectedMercenaryIsn);
        CompareCharacter();

    }
}
