/*
 * Fills one scoreboard row from a Player and the CharacterHuman behind it. The outer Init must run
 * before SetItem, because UI_BasicInfo.Init resolves every child widget by path under the row root
 * and hides the row. SetData then activates the row and writes nickname, ranking,
 * kill/death/assist, icons, rank tier, clan block, team colour, escape notice and platform marker.
 * Both inner methods swallow exceptions: an early failure in Init leaves later widget fields null,
 * and a failure in SetData still forces the row visible.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

public class ScoreInfoItem : MonoBehaviour
{
    /// <summary>
    /// Widget bundle for this row, serialized so the inspector can assign its row root (mainGO);
    /// the child widgets are resolved in code.
    /// </summary>
    public UI_BasicInfo uiBasicInfo;

    /// <summary>
    /// Widgets are marked HideInInspector because Init fills them by child path under mainGO; only
    /// the root needs assigning in the editor.
    /// </summary>
    [Serializable]
    public class UI_BasicInfo : ControlHelper
    {
        //서열--
        [HideInInspector]
        public GameObject myInfoSelected;
        [HideInInspector]
        public UILabel ranking;

        //이름 --
        [HideInInspector]
        public UILabel nickName;
        /// <summary>
        /// Prefab Y of the nickname label, captured in Init; SetData restores it for players with a
        /// clan name and moves the label to 0 otherwise.
        /// </summary>
        private float nickname_Y;

        //아이콘--
        [HideInInspector]
        public UISprite faceIcon;
        [HideInInspector]
        public UISprite gunIcon;
        [HideInInspector]
        public UISprite mainIcon;
        [HideInInspector]
        public UISprite subIcon;

        //KDA--
        [HideInInspector]
        public UILabel kill;
        [HideInInspector]
        public UILabel death;
        [HideInInspector]
        public UILabel assist;

        //Clan--
        [HideInInspector]
        public GameObject clan;
        [HideInInspector]
        public UISprite clanMark1;
        [HideInInspector]
        public UISprite clanMark2;
        [HideInInspector]
        public UILabel clanName;

        //teamColor--
        [HideInInspector]
        public GameObject teamColor_R;
        [HideInInspector]
        public GameObject teamColor_B;

        //InGame Escaped--
        [HideInInspector]
        public GameObject escaped_User;
        [HideInInspector]
        public UILabel escaped_Text;

        // Platform;
        private UILabel m_platformText = null;
        /// <summary>
        /// Platform markers, of which SetData turns on exactly one per row.
        /// </summary>
        private GameObject m_platformVR = null;
        private GameObject m_platformMobile = null;
        private GameObject m_platformNPC = null;

        /// <summary>
        /// Each lookup uses a fixed child path, so renaming a child in the prefab breaks that
        /// field; an exception part-way leaves every later field null.
        /// </summary>
        public override void Init()
        {
            try
            {
                myInfoSelected = GetUIGameObject(mainGO, "My_Info_Select");
                ranking = this.GetUIControl<UILabel>(mainGO, "Ranking_Txt");

                nickName = this.GetUIControl<UILabel>(mainGO, "User_Name_Txt");

                faceIcon = this.GetUIControl<UISprite>(mainGO, "Face_Icon");
                gunIcon = this.GetUIControl<UISprite>(mainGO, "ICON_GUN");
                mainIcon = this.GetUIControl<UISprite>(mainGO, "Rank_Icon");
                subIcon = this.GetUIControl<UISprite>(mainGO, "Rank_Icon/Sub_Rank");

                kill = this.GetUIControl<UILabel>(mainGO, "KDA/Kill_D_Txt");
                death = this.GetUIControl<UILabel>(mainGO, "KDA/Dead_D_Txt");
                assist = this.GetUIControl<UILabel>(mainGO, "KDA/Assist_D_Txt");

                clan = GetUIGameObject(mainGO, "Clan");
                clanMark1 = this.GetUIControl<UISprite>(clan, "ClanMark/Mark1");
                clanMark2 = this.GetUIControl<UISprite>(clan, "ClanMark/Mark2");
                clanName = this.GetUIControl<UILabel>(clan, "ClanName_Txt");
                // Clan block and whole row start hidden; SetData activates the row and shows the
                // clan block only when a clan name exists.
                clan.SetActive(false);
                mainGO.SetActive(false);
                teamColor_R = GetUIGameObject(mainGO, "Team_Color_R");
                teamColor_B = GetUIGameObject(mainGO, "Team_Color_B");

                escaped_User = GetUIGameObject(mainGO, "Escaped_User");
                escaped_Text = this.GetUIControl<UILabel>(escaped_User, "Escaped_Text");

                // Read here, before SetData ever moves the label, so the authored position is
                // kept, e.g. a label at y 12 keeps 12 for clan members and drops to 0 for others.
                nickname_Y = nickName.transform.localPosition.y;

                m_platformText = this.GetUIControl<UILabel>(mainGO, "Platform/Text");
                m_platformVR = GetUIGameObject(mainGO, "Platform/VR");
                m_platformMobile = GetUIGameObject(mainGO, "Platform/Mobile");
                m_platformNPC = GetUIGameObject(mainGO, "Platform/NPC");
            }
            catch
            {
            }

        }

        public void SetData(Player player)
        {
            try
            {
                // The cast yields null for a non-human character; the kill/death/assist writes
                // then throw and land in the catch below.
                var character = (player.GameCharacter as CharacterHuman);
                // True whenever the clan name is non-empty; it drives both the nickname offset and
                // the clan block.
                var leader = !string.IsNullOrEmpty(player.clanName);

                // Row is shown before any field is filled, so a later exception still leaves a
                // visible row with partial data.
                this.mainGO.SetActive(true);
                if (nickName != null)
                {
                    nickName.text = player.NickName;
                    // With no clan line, the name is centred at y 0; with one, it returns to the
                    // captured prefab Y.
                    if (leader)
                        nickName.transform.localPosition = new Vector3(nickName.transform.localPosition.x, nickname_Y, nickName.transform.localPosition.z);
                    else
                        nickName.transform.localPosition = new Vector3(nickName.transform.localPosition.x, 0.0f, nickName.transform.localPosition.z);
                }

                if (ranking != null)
                {
                    ranking.text = player.GameResultRanking.ToString();
                }

                if (kill != null)
                {
                    kill.text = character.kill.ToString();
                }

                if (death != null)
                {
                    death.text = character.death.ToString();
                }

                if (assist != null)
                {
                    assist.text = character.assist.ToString();
                }

                if (myInfoSelected != null)
                {
                    // Highlight marks the local player's own row.
                    myInfoSelected.SetActive(player.GameCharacter.IsMyPlayerActor());
                }

                if (faceIcon != null)
                {
                    faceIcon.spriteName = UIUtil.GetCharIcon(player, "Slot");
                }

                if (gunIcon != null)
                {
                    gunIcon.spriteName = UIUtil.GetGunIcon(player, "_m");
                }

                // Rank tier sprites come from level, Elo point and Elo ranking, with the lookup
                // switched by whether a rank match is being played; mainIcon and subIcon are
                // passed without a null check.
                UIUtil.GetCurrRankTierAuto(Util.IsRankMatchPlay(), player.Level, 0, player.EloPoint, player.EloRanking, mainIcon, subIcon, null, null, null, false);

                // All four clan widgets must exist before the block is touched; otherwise it keeps
                // the hidden state set in Init.
                if (clan != null && clanName != null && (clanMark1 != null && clanMark2 != null))
                {
                    // Set on every call so a reused row loses a previous player's clan block.
                    clan.SetActive(leader);
                    if (leader)
                    {
                        clanName.text = player.clanName;
                        UIUtil.SetClanMarkIcon(player.clanMark, clanMark1, clanMark2);
                    }
                }

                //++ 팀 컬러 -----
                if (teamColor_R != null && teamColor_B != null)
                {
                    // Both colour objects are set in every branch so a reused row never keeps the
                    // previous player's colour.
                    if (Util.IsTeamPlay())
                    {
                        // TeamID 0 shows red and 1 shows blue; any other ID, or a non-team mode,
                        // hides both.
                        if (player.TeamID == 0)
                        {
                            teamColor_R.SetActive(true);
                            teamColor_B.SetActive(false);
                        }
                        else if (player.TeamID == 1)
                        {
                            teamColor_R.SetActive(false);
                            teamColor_B.SetActive(true);
                        }
                        else
                        {
                            teamColor_R.SetActive(false);
                            teamColor_B.SetActive(false);
                        }
                    }
                    else
                    {
                        teamColor_R.SetActive(false);
                        teamColor_B.SetActive(false);
                    }
                }

                //-- 팀 컬러 -----
                //++  이스케이프 유저 -----
                if (escaped_User != null)
                {
                    // Hidden first, then re-shown only by one of the cases below.
                    escaped_User.SetActive(false);

                    // Escaped takes precedence; the second case needs all three of: dead,
                    // demolition mode and the multiplayer match already started.
                    if (character.IsEscaped)
                    {
                        escaped_User.SetActive(true);
                        escaped_Text.text = Util.GetStringLanguageTable(9173);
                    }
                    else if (character.IsDead() && Util.IsDemolitionModePlay() && Core.Singleton.Get<GameRegistry>().IsMultiGamePlayStart)
                    {
                        escaped_User.SetActive(true);
                        escaped_Text.text = Util.GetStringLanguageTable(9187);
                    }

                }
                //-- 이스케이프 유저 -----

                // VR Check
                if(player.os == 5)
                {
                    m_platformText.text = "VR";
                    m_platformVR.SetActive(true);
                    m_platformMobile.SetActive(false);
                    m_platformNPC.SetActive(false);
                }
                else if(player.os == 6)
                {
                    m_platformText.text = "Mobile";
                    m_platformVR.SetActive(false);
                    m_platformMobile.SetActive(true);
                    m_platformNPC.SetActive(false);
                }
                else
                {
                    m_platformText.text = "NPC";
                    m_platformVR.SetActive(false);
                    m_platformMobile.SetActive(false);
                    m_platformNPC.SetActive(true);
                }
            }
            catch
            {
                if (mainGO != null)
                    mainGO.SetActive(true);
            }
        }
    }

    #region Life Cycle -

    /// <summary>
    /// Must run once before SetItem, since SetData relies on the widget fields found here.
    /// </summary>
    public void Init()
    {
        uiBasicInfo.Init();
    }

    /// <summary>
    /// Every call overwrites all row state, so the same instance can be reused for another player.
    /// </summary>
    public void SetItem(Player item)
    {
        uiBasicInfo.SetData(item);
    }

    #endregion
}
