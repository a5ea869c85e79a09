/*
 * Drives the settings panel for a bot deathmatch, where click handlers step the match type,
 * difficulty or map and redraw that label. Switching mode toggles between individual and team
 * play, shows or hides the party button, sets the registry game mode and resets the map to the
 * first map of the new group. Maps step only within their group, so the selection never crosses
 * between individual and team maps. UI_BotDeathMatch resolves its controls once in Awake, and the
 * refresh methods write to them.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

public class PVPBotDeathMatchTab : MonoBehaviour
{
    public enum eMatchType
    {
        Individual = 0,
        Team,
        Single,
    }
    /// <summary>
    /// Values run contiguously from 1 to 5, so SetDiffculty can step by adding or subtracting one.
    /// </summary>
    public enum eDifficulty
    {
        VeryEasy = 1,
        Easy,
        Normal,
        Hard,
        VeryHard,
    }

    /// <summary>
    /// Each group's values are contiguous, which SetMapIndex relies on when it steps by one; the
    /// value is also the battle info key used by RefreshUI_Map.
    /// </summary>
    public enum eMapName
    {
        //개인 매치
        Sanghai = 3002,
        Desertcamp = 3003,
        RussianFactory = 3004,
        RepairCenter = 3005,
        //팀 매치
        Cargoship = 3011,
        Warehouse = 3012,
        Whitenight = 3013,
    }

    [Serializable]
    public class UI_BotDeathMatch : ControlHelper
    {
        [HideInInspector]
        public UILabel modeTitle;
        [HideInInspector]
        public UILabel modeTitle_sub;
        [HideInInspector]
        public GameObject mode;
        [HideInInspector]
        public GameObject difficulty;
        [HideInInspector]
        public GameObject map;
        [HideInInspector]
        public UILabel modecontent;
        [HideInInspector]
        public UILabel difficultycontent;
        [HideInInspector]
        public UILabel mapcontent;
        [HideInInspector]
        public UISprite mapBG;

        /// <summary>
        /// Controls are found by path under mainGO, and any exception is swallowed, leaving the
        /// failing field and those after it unassigned.
        /// </summary>
        public override void Init()
        {
            try
            {
                modeTitle = this.GetUIControl<UILabel>(this.mainGO, "GameMode/Title_Txt");
                modeTitle_sub = this.GetUIControl<UILabel>(this.mainGO, "GameMode/Title_Sub_Txt");
                this.mode = this.GetUIGameObject(this.mainGO, "Main/Mode");
                this.difficulty = this.GetUIGameObject(this.mainGO, "Main/Difficulty");
                this.map = this.GetUIGameObject(this.mainGO, "Main/Map");
                modecontent = this.GetUIControl<UILabel>(mode, "content/_Txt");
                difficultycontent = this.GetUIControl<UILabel>(difficulty, "content/_Txt");
                mapcontent = this.GetUIControl<UILabel>(map, "content/_Txt");
                mapBG = this.GetUIControl<UISprite>(map, "Map_Bg");
            }
            catch
            {

            }
        }
    }
    public UI_BotDeathMatch uiBotDeathMatch;

    public eMatchType matchtype = eMatchType.Individual;
    public eDifficulty diffycult = eDifficulty.Normal;
    public eMapName mapIndex = eMapName.Sanghai;

    public void Awake()
    {
        // Controls are resolved here, before any click handler or refresh method reads them.
        uiBotDeathMatch.Init();
    }

    public void OnEnable()
    {

    }

    public void Init()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {

    }

    public void RefreshUI_Mode()
    {
        dfModeInfo info = Core.Singleton.Get<GameRegistry>().ModeInfo;
        if (info != null)
        {
            uiBotDeathMatch.modeTitle.text = info.strRepresentName;
        }

        // Only Individual and Team set a subtitle; Single leaves the previous text in place.
        if (matchtype == eMatchType.Individual)
        {
            uiBotDeathMatch.modeTitle_sub.text = Util.GetStringLanguageTable(5093);
        }
        else if (matchtype == eMatchType.Team)
        {
            uiBotDeathMatch.modeTitle_sub.text = Util.GetStringLanguageTable(5094);
        }

        // The raw enum name is shown, not a language-table text.
        uiBotDeathMatch.modecontent.text = matchtype.ToString();
    }

    /// <summary>
    /// Toggles between Individual and Team; any other type, including Single, goes to Individual.
    /// </summary>
    private void SetMode()
    {
        if (matchtype == eMatchType.Individual)
        {
            matchtype = eMatchType.Team;
            MultiPvP.instance.objPartyBtn.SetActive(true);
            Core.Singleton.Get<GameRegistry>().SetGameMode(jalvoLiaMode.AI_Team_DeathMatch_Mode);
        }
        else
        {
            matchtype = eMatchType.Individual;
            MultiPvP.instance.objPartyBtn.SetActive(false);
            Core.Singleton.Get<GameRegistry>().SetGameMode(jalvoLiaMode.AI_Individual_DeathMatch_Mode);
        }

        // Switching mode jumps to the first map of the new group, so mapIndex never stays in the
        // other group.
        ResetMap();
    }

    public void RefreshUI_Difficulty()
    {
        uiBotDeathMatch.difficultycontent.text = diffycult.ToString();
    }

    private void SetDiffculty(bool bRight)
    {
        // Wraps at both ends: VeryHard stepped right becomes VeryEasy, and VeryEasy stepped left
        // becomes VeryHard.
        int index = (int)diffycult;
        if (bRight)
        {
            if (index == (int)eDifficulty.VeryHard)
                diffycult = eDifficulty.VeryEasy;
            else
                diffycult = (eDifficulty)(index + 1);
        }
        else
        {
            if (index == (int)eDifficulty.VeryEasy)
                diffycult = eDifficulty.VeryHard;
            else
                diffycult = (eDifficulty)(index - 1);
        }
    }

    public void RefreshUI_Map()
    {
        // The map's enum value is the factory key, and the first loading image name becomes the
        // background sprite.
        dfBattleInfo mapinfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfBattleInfo>((int)mapIndex);

        uiBotDeathMatch.mapcontent.text = mapIndex.ToString();
        uiBotDeathMatch.mapBG.spriteName = mapinfo.loadingImageName[0];
    }

    private void SetMapIndex(bool bRight)
    {
        // Steps within the current group and wraps at its edges: RepairCenter right goes to
        // Sanghai, Whitenight right goes to Cargoship, and Cargoship left goes to Whitenight.
        int index = (int)mapIndex;
        if (bRight)
        {
            if (index == (int)eMapName.RepairCenter)
                mapIndex = eMapName.Sanghai;
            else if (index == (int)eMapName.Whitenight)
                mapIndex = eMapName.Cargoship;
            else
                mapIndex = (eMapName)(index + 1);
        }
        else
        {
            if (index == (int)eMapName.Sanghai)
                mapIndex = eMapName.RepairCenter;
            else if (index == (int)eMapName.Cargoship)
                mapIndex = eMapName.Whitenight;
            else
                mapIndex = (eMapName)(index - 1);
        }
    }

    private void ResetMap()
    {
        // For Single, mapIndex is left unchanged, but the map label is still redrawn.
        if (matchtype == eMatchType.Individual)
            mapIndex = eMapName.Sanghai;
        else if (matchtype == eMatchType.Team)
            mapIndex = eMapName.Cargoship;

        RefreshUI_Map();
    }

    public void OnClick_BotDeathMatchDiffcultyRight()
    {
        SetDiffculty(true);
        RefreshUI_Difficulty();
    }
    public void OnClick_BotDeathMatchDiffcultyLeft()
    {
        SetDiffculty(false);
        RefreshUI_Difficulty();
    }

    public void OnClick_BotDeathMatchMapLeft()
    {
        SetMapIndex(false);
        RefreshUI_Map();
    }
    public void OnClick_BotDeathMatchMapRight()
    {
        SetMapIndex(true);
        RefreshUI_Map();
    }

    /// <summary>
    /// 모드 전환
    /// </summary>
    public void OnClick_BotDeathMatchMode()
    {
        // The mode changes before the redraw so that RefreshUI_Mode reads the new type; the map
        // label has already been redrawn inside SetMode through ResetMap.
        SetMode();
        RefreshUI_Mode();
    }
}
