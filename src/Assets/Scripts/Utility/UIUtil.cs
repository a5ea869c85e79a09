/*
 * Turns game data into what the UI widgets (UISprite, UILabel) display: sprite names for
 * characters, guns, ranks, tiers and weapon classes, localized texts for rank tiers and error
 * codes, and converted screen-to-UI positions. Most lookups go through the GameFactory from
 * Core.Presenter, keyed by a factory index or by an item code converted with
 * Util.GetFactoryIndexFromItemCode, and names are built by string concatenation. Shared state
 * lives outside this class: the rank-up flag on SFManager, the static LoadingUI.loadingUI
 * instance, and the user, friend, dispatch and selection data on GameRegistry. CheckRankUp must
 * run before ShowRankUpUI for the popup to appear, and ShowLoadingUI(true) must create the loading
 * screen before ProgressLoadingUI has any effect.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.User;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// Holds no state of its own; every member is static and reads or writes shared managers and
    /// registries.
    /// </summary>
    public class UIUtil
    {
        /// <summary>
        /// Builds "C_" + type + "_" + spriteCode, so a spriteCode of 7 with the default type gives
        /// "C_Slot_7". Nothing is caught here, so a failed lookup throws to the caller.
        /// </summary>
        public static string GetCharIcon(int factoryIndex, string type = "Slot")
        {

            dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryIndex);

            string spriteName = "C_" + type + "_" + itemInfo.spriteCode;

            return spriteName;
        }

        /// <summary>
        /// Uses the same name format as the index overload, but any exception while converting the
        /// code or reading the item falls back to sprite code 1, giving "C_&lt;type&gt;_1" instead
        /// of an error.
        /// </summary>
        public static string GetCharIcon(string itemcode, string type = "Slot")
        {
            try
            {
                int factoryIndex = Util.GetFactoryIndexFromItemCode(itemcode);
                dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryIndex);
                return "C_" + type + "_" + itemInfo.spriteCode;
            }
            catch
            {
                return "C_" + type + "_" + 1;
            }
        }

        /// <summary>
        /// Uses the player's character factory index. A null player, a null GameCharacter or a
        /// failed lookup yields an empty string instead of an exception.
        /// </summary>
        public static string GetCharIcon(Assets.Scripts.User.Player player, string type = "Slot")
        {
            try
            {
                return GetCharIcon(player.GameCharacter.iFactoryIndex, type);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gun sprite names are spriteCode followed directly by type, with no prefix; a spriteCode
        /// of 12 with type "_S" gives "12_S".
        /// </summary>
        public static string GetGunIcon(int factoryIndex, string type = "")
        {
            dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(factoryIndex);

            return itemInfo.spriteCode + type;
        }

        /// <summary>
        /// Unlike the character overload, nothing is caught here, so a bad item code throws to the
        /// caller.
        /// </summary>
        public static string GetGunIcon(string itemCode, string type = "")
        {
            int factoryIndex = Util.GetFactoryIndexFromItemCode(itemCode);

            return GetGunIcon(factoryIndex, type);
        }

        /// <summary>
        /// Reads the icon of the weapon the player's character currently holds. Any null along that
        /// chain returns an empty string.
        /// </summary>
        public static string GetGunIcon(Assets.Scripts.User.Player player, string type = "")
        {
            try
            {
                return GetGunIcon(player.GameCharacter.currentWeapon.iFactoryIndex, type);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The level is used directly as the factory index for rank data. A lookup that throws
        /// becomes null so the helpers below can fall back.
        /// </summary>
        public static dfRankInfo GetRankInfo(int level)
        {
            try
            {
                return Core.Presenter.Get<GameFactory>().GetFactoryItem<dfRankInfo>(level);
            }
            catch
            {
                return null;
            }            
        }

        public static int GetCurrRankIndex(int level)
        {
            dfRankInfo obj = GetRankInfo(level);
            // The truth test on obj covers a null result from GetRankInfo and gives rank index 0
            // in that case.
            return obj ? obj.rankIndex : 0;
        }

        public static int GetCurrSubRankIndex(int level)
        {
            dfRankInfo obj = GetRankInfo(level);
            // Uses the same fallback as GetCurrRankIndex: a missing rank entry gives sub index 0.
            return obj ? obj.isubIndex : 0;
        }

        public static string GetCurrRankName(int level)
        {
            dfRankInfo obj = GetRankInfo(level);
            // A missing rank entry gives an empty name.
            string result = obj ? obj.strRepresentName : string.Empty;
            return result;
        }

        public static string GetCurrRankIcon(int level, string type = "")
        {
            int rankIndex = GetCurrRankIndex(level);
            // D2 pads the index to two digits. Rank index 5 with type "B" gives "Rank_B05", and a
            // missing rank entry with the default type gives "Rank_00".
            string result = "Rank_" + type + rankIndex.ToString("D2");
            return result;
        }

        public static string GetCurrSubRankIcon(int level)
        {
            int subRankIndex = GetCurrSubRankIndex(level);
            // Sub-rank icons always use the "Rank_C_" prefix, so sub index 3 gives "Rank_C_03".
            string result = "Rank_C_" + subRankIndex.ToString("D2");
            return result;
        }

        public static eRankTier GetCurrRankTier(int elo_point, int elo_ranking)
        {
            // A leaderboard position from 1 to 50 takes priority over points. A ranking of 0 or
            // less, or above 50, falls through to the point thresholds.
            if (elo_ranking >= 1 && elo_ranking <= 50)
            {
                return eRankTier.Ranker;
            }
            else if(elo_point >= 4000)
            {
                return eRankTier.GrandMaster;
            }
            else if(elo_point >= 3500)
            {
                return eRankTier.Master;
            }
            else if (elo_point >= 3000)
            {
                return eRankTier.Diamond;
            }
            else if (elo_point >= 2500)
            {
                return eRankTier.Platinum;
            }
            else if (elo_point >= 2000)
            {
                return eRankTier.Gold;
            }
            else if (elo_point >= 1500)
            {
                return eRankTier.Silver;
            }
            else
            {
                return eRankTier.Bronze;
            }
        }

        public static string GetCurrRankTierIcon(int elo_point, int elo_ranking)
        {
            eRankTier rankTier = UIUtil.GetCurrRankTier(elo_point, elo_ranking);
            // The tier enum's integer value feeds the icon number directly, so the icon numbering
            // follows the enum's order.
            return UIUtil.GetTierIconString((int)rankTier);
        }

        public static string GetTierIconString(int tier)
        {
            // Adds one to the tier and appends it after a fixed "0", so tier 2 gives
            // "Icon_Clan_Tier03".
            return "Icon_Clan_Tier0" + (tier + 1).ToString();
        }

        public static string GetCurrRankTierName(int elo_point, int elo_ranking)
        {
            eRankTier rankTier = UIUtil.GetCurrRankTier(elo_point, elo_ranking);
            return UIUtil.GetRankTierString(rankTier);
        }

        public static string GetRankTierString(eRankTier rankTier)
        {
            // Each of the eight tiers maps to its own language-table entry. Any other value
            // reaches the empty-string return below.
            switch (rankTier)
            {
                case eRankTier.Bronze:
                {
                    return Util.GetStringLanguageTable(9160);
                }
                case eRankTier.Silver:
                {
                    return Util.GetStringLanguageTable(9161);
                }
                case eRankTier.Gold:
                {
                    return Util.GetStringLanguageTable(9162);
                }
                case eRankTier.Platinum:
                {
                    return Util.GetStringLanguageTable(9163);
                }
                case eRankTier.Diamond:
                {
                    return Util.GetStringLanguageTable(9164);
                }
                case eRankTier.Master:
                {
                    return Util.GetStringLanguageTable(9165);
                }

                case eRankTier.GrandMaster:
                {
                    return Util.GetStringLanguageTable(9166);
                }
                case eRankTier.Ranker:
                {
                    return Util.GetStringLanguageTable(9167);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Fills whichever widgets are passed and skips any left null, showing either the
        /// ranked-match tier view or the level-based rank view. bShowBlind replaces the shown score
        /// with 0 but leaves icons and names as they are.
        /// </summary>
        public static void GetCurrRankTierAuto(bool bRankMatch, int level, int exp, int elo_point, int elo_ranking,    
                                               UISprite mainIcon = null, UISprite subIcon = null, UILabel rank_tier_text = null, UILabel exp_point_text = null, 
                                               UILabel exp_point = null, bool bShowBlind = false)
        {
            if (bRankMatch)
            {
                // In ranked mode the tier icon and name come from elo points and ranking, the
                // sub-icon is a fixed sprite, and the score shown is the elo point total.
                if (mainIcon != null)
                {
                    mainIcon.spriteName = UIUtil.GetCurrRankTierIcon(elo_point, elo_ranking);
                }

                if (subIcon != null)
                {
                    subIcon.spriteName = "button_top01";
                }

                if (rank_tier_text != null)
                {
                     rank_tier_text.text = UIUtil.GetCurrRankTierName(elo_point, elo_ranking);
                }

                if (exp_point != null)
                {
        
                    if (bShowBlind)
                    {
                        exp_point.text = 0.ToString();
                    }
                    else
                    {
                        exp_point.text = elo_point.ToString();
                    }
                }

                if (exp_point_text != null)
                {
                    exp_point_text.text = Util.GetStringLanguageTable(9171);
                }
            }
            else
            {
                // In level mode the main icon, sub-icon and name all come from the rank table
                // entry for this level, and the score shown is exp.
                if (mainIcon != null)
                {
                    mainIcon.spriteName = UIUtil.GetCurrRankIcon(level);
                }

                if (subIcon != null)
                {
                    subIcon.spriteName = UIUtil.GetCurrSubRankIcon(level);
                }

                if (rank_tier_text != null)
                {
                    rank_tier_text.text = UIUtil.GetCurrRankName(level);
                }

                if (exp_point != null)
                {
                    if (bShowBlind)
                    {
                        exp_point.text = 0.ToString();
                    }
                    else
                    {
                        exp_point.text = exp.ToString();
                    }
                }

                if (exp_point_text != null)
                {
                    exp_point_text.text = Util.GetStringLanguageTable(240);
                }
            }
        }

        public static void CheckRankUp(int oldLevel, int newLevel)
        {
            // Only an increase sets the flag. An equal or lower level leaves an earlier pending
            // flag as it is; this method never clears it.
            bool bIsRankUp = oldLevel < newLevel;
            if (bIsRankUp)
            {
                Core.Presenter.Get<SFManager>().IsRankUp = true;
            }           
        }

        public static void ShowRankUpUI()
        {
            SFManager sf = Core.Presenter.Get<SFManager>();
            // The flag is cleared before the popup opens, so each rank-up recorded by CheckRankUp
            // shows the popup once. A second call without a new rank-up does nothing.
            if (sf.IsRankUp)
            {                
                sf.IsRankUp = false;
                GlobalUI.instance.PopUpClick(EPopUpMenu.POP_RankUP);
            }
        }

        /// <summary>
        /// Parses the packed clan mark string into ClanMarkInfo, then gives each of the two layered
        /// sprites its own shape and color from the parsed values. Both sprites are dereferenced,
        /// so neither may be null.
        /// </summary>
        public static void SetClanMarkIcon(string clanMark, UISprite clanMark1, UISprite clanMark2)
        {
            ClanMarkInfo markinfo = new ClanMarkInfo();
            markinfo.ConvertToValue(clanMark);

            clanMark1.spriteName = ClanUtil.GetMarkSprite(eClanMarkType.Mark1, markinfo.GetValue(eClanMarkType.Mark1));
            clanMark1.color = ClanUtil.GetMarkColor(eClanMarkType.Mark1, markinfo.GetValue(eClanMarkType.Mark1_Color));

            clanMark2.spriteName = ClanUtil.GetMarkSprite(eClanMarkType.Mark2, markinfo.GetValue(eClanMarkType.Mark2));
            clanMark2.color = ClanUtil.GetMarkColor(eClanMarkType.Mark2, markinfo.GetValue(eClanMarkType.Mark2_Color));
        }

        public static void ShowResultPage(bool bShow, bool bWin = true)
        {
            // Uses the Unity object truth test, so the call is ignored when no GameUI instance
            // exists.
            if (GameUI.instance)
            {
                GameUI.instance.ShowResultPage(bShow, bWin);
            }
        }



        // 숫자 자리수를 하나하나 분리해줌.
        public static int DivideNumber(int pos, int number)
        {
            // Position 0 is the ones digit. Higher positions first divide by a power of ten and
            // then reuse the pos 0 case: pos 2 of 12345 is 12345 / 100 = 123, and 123 % 10 = 3.
            if (pos == 0)
            {
                // The C# remainder keeps the sign of the dividend, so pos 0 of -123 is -3.
                return number % 10;
            }
            if (pos == 1)
            {
                return DivideNumber(0, number / 10);
            }
            if (pos == 2)
            {
                return DivideNumber(0, number / 100);
            }
            if (pos == 3)
            {
                return DivideNumber(0, number / 1000);
            }
            if (pos == 4)
            {
                return DivideNumber(0, number / 10000);
            }

            // Positions outside 0 to 4 log a warning and return 0, the same value as a real zero
            // digit.
            Debug.LogWarning("DivideNumber() Exeption!! Occur");
            return 0;
        }

        /// <summary>
        /// Merges items into newItemList by itemCode. If the code is already present, the incoming
        /// use_cnt is added to every entry with that code; otherwise the incoming object itself is
        /// appended. For example, items A(3) then A(2) into an empty list leave one entry with
        /// use_cnt 5, and that entry is the first object from items.
        /// </summary>
        public static void GetItemList(List<ItemInven> items, ref List<ItemInven> newItemList)
        {
            for (int i = 0; i < items.Count; i++)
            {
                bool bExist = false;

                for (int j = 0; j < newItemList.Count; j++)
                {
                    if (newItemList[j].itemCode == items[i].itemCode)
                    {
                        newItemList[j].use_cnt += items[i].use_cnt;
                        bExist = true;
                    }
                }

                if (!bExist)
                {
                    newItemList.Add(items[i]);
                }
            }
        }

        /// <summary>
        /// Shows or removes the shared loading screen through the static LoadingUI.loadingUI. Every
        /// exception in either path is swallowed, so a failed resource load leaves no loading
        /// screen and raises no error.
        /// </summary>
        public static void ShowLoadingUI(bool bShow = true)
        {
            try
            {
                // 로딩완료
                if (!bShow)
                {
                    if (LoadingUI.loadingUI != null)
                    {
                        // Hiding destroys the whole game object rather than disabling it, so the
                        // next show has to load and instantiate the prefab again.
                        GameObject.Destroy(LoadingUI.loadingUI.gameObject);
                    }
                }
                // 로딩시작
                else
                {

                    // The screen is created lazily from the "LoadingUI" prefab in the MS_UI
                    // shared-model resources. If one already exists it is reused.
                    if (LoadingUI.loadingUI == null)
                    {
                        ResourceManager rsMgr = Core.Presenter.Get<ResourceManager>();

                        GameObject obj = rsMgr.Get("MS_UI", "LoadingUI", ResourceManager.ResourceCategory.ModelShareds, typeof(UnityEngine.Object)) as GameObject;

                        GameObject go = GameObject.Instantiate<GameObject>(obj);

                        LoadingUI.loadingUI = go.GetComponent<LoadingUI>();
                    }

                    // SetShow runs on both new and reused instances, so a second show call shows
                    // the same screen again.
                    LoadingUI.loadingUI.SetShow();

                    // 멀티플레이가 아닐경우에만
                    if (!Util.IsMultiPlay())
                    {
                        SoundManager sndMgr = Core.Presenter.Get<SoundManager>();
                        sndMgr.SoundPause();
                    }
                }
            }
            catch
            {
            }
        }

        public static void ProgressLoadingUI(float percent)
        {
            // Progress updates are dropped when no loading screen exists, so calling this before
            // ShowLoadingUI(true) has no visible effect.
            if (LoadingUI.loadingUI != null)
            {
               LoadingUI.loadingUI.Progress(percent);
            }
        }

        public static string ParseErrCode(eErrorCode errorCode)
        {
            // Success gives an empty string, so callers can treat an empty result as no message.
            if (errorCode == eErrorCode.SUCCESS)
            {
                return string.Empty;
            }

            string callback = string.Empty;

            switch (errorCode)
            {
                // The three item-use failures share text 166 with the enum's integer value
                // appended. ERR_LACK_GOLD and ERR_LACK_GOLD_USEBUFF both use text 123.
                case eErrorCode.ERR_1ST_USEITEM:
                    callback = Util.GetStringLanguageTable(166) + (int)errorCode;                    
                    break;
                case eErrorCode.ERR_2nd_USEITEM:
                    callback = Util.GetStringLanguageTable(166) + (int)errorCode;                   
                    break;
                case eErrorCode.ERR_3rd_USEITEM:
                    callback = Util.GetStringLanguageTable(166) + (int)errorCode;                   
                    break;
                case eErrorCode.ERR_LACK_GOLD:
                    callback = Util.GetStringLanguageTable(123);
                    break;
                case eErrorCode.ERR_LACK_JEWELRY:
                    callback = Util.GetStringLanguageTable(115);
                    break;
                case eErrorCode.ERR_LACK_CASH:
                    callback = Util.GetStringLanguageTable(167);
                    break;
                case eErrorCode.ERR_CLEARPOINT:
                    callback = Util.GetStringLanguageTable(168);
                    break;
                case eErrorCode.ERR_LACK_GOLD_USEBUFF:
                    callback = Util.GetStringLanguageTable(123);
                    break;
                default:
                    // Any code without its own case gets the generic text 165 followed by its
                    // integer value, so an unlisted code still produces a message.
                    callback = Util.GetStringLanguageTable(165) + (int)errorCode;
                    break;
            }

            return callback;
        }

        /// <summary>
        /// Always opens a message popup, even for SUCCESS, in which case the message is empty.
        /// </summary>
        public static void OnError(eErrorCode errorCode)
        {
            string callback = ParseErrCode(errorCode);  
            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, callback);
        }

        public static string ParseErrCode_PvP_SearchGame(SEARCHGAME_RESULT errorCode)
        {
            // The generic message, with the numeric result on a new line, is prepared first and
            // kept for any result not listed below.
            string callback = Util.GetStringLanguageTable(171) + "\nERROR: " + ((int)errorCode).ToString();

            switch (errorCode)
            {
                // Both a successful search and a registration into matching count as no error and
                // return an empty string.
                case SEARCHGAME_RESULT.SR_SUCCESS:
                case SEARCHGAME_RESULT.SR_REGISTER_MATCHING:
                {
                    return string.Empty;
                }

                case SEARCHGAME_RESULT.SR_LEVEL:
                {
                    callback = Util.GetStringLanguageTable(172);
                    break;
                }
                case SEARCHGAME_RESULT.SR_RANK:
                {
                    callback = Util.GetStringLanguageTable(173);
                    break;
                }
                case SEARCHGAME_RESULT.SR_TIME:
                {
                    callback = Util.GetStringLanguageTable(174);
                    break;
                }
                case SEARCHGAME_RESULT.SR_NOT_FOUND_GAMESVR:
                {
                    callback = Util.GetStringLanguageTable(180);
                    break;
                }
                case SEARCHGAME_RESULT.SR_INVALID_LOBBYMANAGER:
                {
                    callback = Util.GetStringLanguageTable(5075);
                    break;
                }
            }

            return callback;
        }

        /// <summary>
        /// Returns "1" when the user can pay or when the sell type is unknown; otherwise it returns
        /// the name of the lacking currency. Types 2 and 3 both check JEWEL. The comparison is
        /// strict, so a balance equal to the cost is enough.
        /// </summary>
        public static string CheckUserCash(int selltype, int cash)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            switch (selltype)
            {
                case 1: if (user.GOLD < cash) { return "Gold"; }
                    break;
                case 2: if (user.JEWEL < cash) { return "Gem"; }
                    break;
                case 3: if (user.JEWEL < cash) { return "Gem"; }
                    break;
                case 4: if (user.friend_point < cash) { return "Point"; }
                    break;
            }

            return "1"; // 결제가능
        }

        /// <summary>
        /// Letter-coded form of the same check: G, J, C and F correspond to types 1 to 4 of the int
        /// overload, with J and C both checked against JEWEL. Matching is exact and case-sensitive,
        /// so "g" falls through to "1".
        /// </summary>
        public static string CheckUserCash(string selltype, int cash)
        {
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            switch (selltype)
            {
                case "G": if (user.GOLD < cash) { return "Gold"; }
                    break;
                case "J": if (user.JEWEL < cash) { return "Gem"; }
                    break;
                case "C": if (user.JEWEL < cash) { return "Gem"; }
                    break;
                case "F": if (user.friend_point < cash) { return "Point"; }
                    break;
            }

            return "1"; // 결제가능
        }

        /// <summary>
        /// Checks with Contains in the order G, J, C, F, so a string holding several letters maps
        /// to the first one found in that order; "CG" gives 1. No match gives -1, and a null
        /// selltype throws.
        /// </summary>
        public static int SellTypeToInt(string selltype)
        {
            if (selltype.Contains("G")) { return 1; }
            if (selltype.Contains("J")) { return 2; }
            if (selltype.Contains("C")) { return 3; }
            if (selltype.Contains("F")) { return 4; }

            return -1;
        }

        /// <summary>
        /// Groups star counts into four color bands: 1, 2, 3 to 5, and 6 to 8. Any other value,
        /// including 0, shares index 0 with one star.
        /// </summary>
        public static int GetWeaponGradeColorIndex(int gunstar)
        {
            switch (gunstar)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                case 4:
                case 5:
                    return 2;
                case 6:
                case 7:
                case 8:
                    return 3;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// The bands match GetWeaponGradeColorIndex, except that out-of-range counts get
        /// "Color_Gray" here while the index version returns the one-star index 0.
        /// </summary>
        public static string GetWeaponGradeColorString(int gunstar)
        {
            switch (gunstar)
            {
                case 1:
                    return "Color_Green";
                case 2:
                    return "Color_Sky";
                case 3:
                case 4:
                case 5:
                    return "Color_Purple";
                case 6:
                case 7:
                case 8:
                    return "Color_Yellow";
                default:
                    return "Color_Gray";
            }
        }

        /// <summary>
        /// Wraps text in color markup for UI labels, so BBColor("Win", "e3a51a") gives
        /// "[e3a51a]Win[-]". The color is passed as a hex string without '#'.
        /// </summary>
        public static string BBColor(string text, string color = "ffffff")
        {
            return "[" + color + "]" + text + "[-]";
        }

        public static void SetButtonActive(UIButton bt, bool isActive)
        {
            // Unity's GetComponents also returns components derived from UIButtonColor, so this
            // walks every such component on the button's object.
            UIButtonColor[] bts = bt.GetComponents<UIButtonColor>();
            for (int i = 0; i < bts.Length; i++)
            {
                // Derived components, whose type name does not contain "UIButtonColor", are
                // toggled through isEnabled. Plain UIButtonColor components are enabled or
                // disabled as behaviours and set to the Normal or Disabled state.
                if (!bts[i].GetType().Name.Contains("UIButtonColor"))
                {
                    bts[i].isEnabled = isActive;                    
                }
                else
                {
                    bts[i].enabled = isActive;
                    bts[i].SetState(isActive ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, false);
                }
            }
        }

        public static void CheckFriendErrorCode(eErrorCode err, string nickname)
        {
            if (err == eErrorCode.SUCCESS)
            {
                return;
            }

            // The nickname is colored once and used only by the cases that format it with
            // GetIntLanguageTable. Codes without a case keep text 79.
            string colornick = UIUtil.BBColor(nickname, "e3a51a");
            string message = Util.GetStringLanguageTable(79);
            switch (err)
            {
                case eErrorCode.ERR_NOT_SEND_MEDAL: message = Util.GetStringLanguageTable(68); break;
                case eErrorCode.ERR_OVER_REQUEST_FRIEND: message = Util.GetIntLanguageTable(69, colornick); break;
                case eErrorCode.ERR_EXIST_ACCEPT_FRIEND: message = Util.GetStringLanguageTable(70); break;
                case eErrorCode.ERR_EXIST_FRIEND_LIST: message = Util.GetIntLanguageTable(71, colornick); break;
                case eErrorCode.ERR_EXIST_REQUEST_FRIEND: message = Util.GetStringLanguageTable(72); break;
                case eErrorCode.ERR_OVER_MY_REQUEST_FRIEND: message = Util.GetStringLanguageTable(73); break;
                case eErrorCode.ERR_OVER_USER_FRIEND_LIST: message = Util.GetIntLanguageTable(74, colornick); break;
                case eErrorCode.ERR_OVER_MY_FRIEND_LIST: message = Util.GetStringLanguageTable(75); break;
                case eErrorCode.ERR_EMPTY_MY_FRIEND_LIST: message = Util.GetIntLanguageTable(76, colornick); break;
                case eErrorCode.ERR_NOT_RECIVE_FRIEND_REQUEST: message = Util.GetStringLanguageTable(79); break;
                case eErrorCode.ERR_NOTSEND_GIVE_FRIEND_HONER: message = Util.GetStringLanguageTable(77); break;
                case eErrorCode.ERR_OVER_DELETE_FRIEND: message = Util.GetStringLanguageTable(78); break;
            }

            GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, message);
        }

        public static bool IsPossibleNick(string _nick)
        {
            // Allows ASCII letters, digits and Hangul syllables only. The * quantifier lets an
            // empty string pass, and Regex.IsMatch throws on null.
            string sNRULE = "^[a-zA-Z0-9가-힣]*$";
            return Regex.IsMatch(_nick, sNRULE);
        }

        public static bool IsPossibleNickEx(string _nick)
        {
            // Allows the same characters plus any whitespace, including tabs and line breaks.
            string sNRULE = "^[a-zA-Z0-9가-힣\\s]*$";
            return Regex.IsMatch(_nick, sNRULE);
        }

        public static bool IsFriendStateForUser(long usn, bool bCheckReq = true, bool bCheckAnswer = true)
        {
            // Searches AllFriendList first, then the request and answer lists if their flags are
            // set, and stops at the first hit. With both flags false only AllFriendList is
            // searched. A missing tab key makes the dictionary indexer throw.
            User.User user = Core.Singleton.Get<GameRegistry>().User;
            stFriendInfo finfo = user.friendData[FriendTab.AllFriendList].Find(x => x.usn == usn);
            bool bExist = finfo != null;

            if (bCheckReq && !bExist)
            {
                finfo = user.friendData[FriendTab.RequestList].Find(x => x.usn == usn);
                bExist = finfo != null;
            }

            if (bCheckAnswer && !bExist)
            {
                finfo = user.friendData[FriendTab.AnswerList].Find(x => x.usn == usn);
                bExist = finfo != null;
            }

            return bExist;
        }

        public static System.DateTime StringToDateTime(string str)
        {
            // Null or empty input gives a default DateTime (DateTime.MinValue) instead of an
            // exception.
            if (string.IsNullOrEmpty(str))
            {
                return new System.DateTime();
            }

            string _str = str;
            // Replaces the Korean morning and afternoon markers with AM and PM so that
            // Convert.ToDateTime, which parses with the current culture, can read the time of day.
            // A string it still cannot parse throws FormatException.
            _str = Regex.Replace(_str, "오전", "AM");
            _str = Regex.Replace(_str, "오후", "PM");

            if (string.IsNullOrEmpty(_str))
            {
                return new System.DateTime();
            }

            System.DateTime date = System.Convert.ToDateTime(_str);
            return date;
        }


        public static Vector3 ConvertLocalPosToLocalPos(GameObject obj, UIRoot rootBase)
        {
            // Projects the object through the lobby camera when a lobby UI exists and otherwise
            // through the game camera. The result is then moved from a bottom-left origin to a
            // screen-center origin and scaled to the UI root's manual width.
            Vector3 new_pos = Vector3.zero;
            if (LobbyUI.instance != null)
            {
                new_pos = LobbyUI.instance.LobbyCam.GetComponent<Camera>().WorldToScreenPoint(obj.transform.position);
            }
            else
            {
                new_pos = GameUI.instance.GameCam.GetComponent<Camera>().WorldToScreenPoint(obj.transform.position);
            }

            //// Convert UI OffSet Postion
            var pos = new Vector3();
            float width = UnityEngine.Screen.width;
            float height = UnityEngine.Screen.height;

            // One width-based ratio scales x, y and z alike. On a 1920×1080 screen with
            // manualWidth 1280 the ratio is about 0.667, so screen point (1160, 540) becomes (200,
            // 0) before scaling and about (133.3, 0) after.
            var ratio = rootBase.manualWidth / width;

            pos.x = (-width / 2) + new_pos.x;
            pos.y = (-height / 2) + new_pos.y;
            pos.z = new_pos.z;
            return pos * ratio;
        }


        public static bool IsExistFriendData(Dictionary<FriendTab, List<stFriendInfo>> fdata, long usn)
        {
            // Uses the same search order as IsFriendStateForUser but always checks all three tabs
            // of the given data. Each tab key must be present, or the indexer throws.
            int find_idx = -1;

            find_idx = fdata[FriendTab.AllFriendList].FindIndex(_info => _info.usn == usn);
            if (find_idx < 0)
            {
                find_idx = fdata[FriendTab.RequestList].FindIndex(_info => _info.usn == usn);
            }

            if (find_idx < 0)
            {
                find_idx = fdata[FriendTab.AnswerList].FindIndex(_info => _info.usn == usn);
            }

            return find_idx >= 0;
        }

        /// <summary>
        /// Records in GameRegistry which tab holds the user and the user's index within that tab's
        /// list, searching AllFriendList, then RequestList, then AnswerList. If the user is not
        /// found, both fields are reset to None and -1.
        /// </summary>
        public static void SetVisitData(Dictionary<FriendTab, List<stFriendInfo>> fdata, long usn)
        {
            int find_idx = -1;

            FriendTab listtab = FriendTab.None;
            listtab = FriendTab.AllFriendList;
            find_idx = fdata[listtab].FindIndex(_info => _info.usn == usn);
            if (find_idx < 0)
            {
                listtab = FriendTab.RequestList;
                find_idx = fdata[listtab].FindIndex(_info => _info.usn == usn);
            }

            if (find_idx < 0)
            {
                listtab = FriendTab.AnswerList;
                find_idx = fdata[listtab].FindIndex(_info => _info.usn == usn);
            }

            GameRegistry registry = Core.Singleton.Get<GameRegistry>();
            if (find_idx < 0)
            {
                registry.selectTab = FriendTab.None;
                registry.selectIndex = -1;
            }
            else
            {
                registry.selectTab = listtab;
                registry.selectIndex = find_idx;
            }
        }

        public static Vector3 ConvertPosToUI(Vector3 screenPos)
        {
            // A missing game UI or root returns Vector3.zero, which is the same value as the UI
            // center.
            if (GameUI.instance == null || GameUI.UiRoot == null)
            {
                return Vector3.zero;
            }

            Vector3 uiPos = Vector3.zero;

            float width = UnityEngine.Screen.width;
            float height = UnityEngine.Screen.height;
            // Unlike ConvertLocalPosToLocalPos, each axis has its own ratio. A 1920×1080 screen
            // with a 1280×720 root gives 2/3 on both axes, so screen point (1920, 1080) maps to
            // (640, 360).
            float rateWidth = GameUI.UiRoot.manualWidth / width;
            float rateHeight = GameUI.UiRoot.manualHeight / height;

            uiPos.x = -(width * 0.5f) + screenPos.x;
            uiPos.x *= rateWidth;
            uiPos.y = -(height * 0.5f) + screenPos.y;
            uiPos.y *= rateHeight;
            uiPos.z = 0.0f;

            return uiPos;
        }

        // 타겟의 위치가 UI 해상도 안에 있는지 반환.
        public static bool ConvertPosToUIEx(out Vector3 resultPos, Vector3 screenPos, float offset_x, float offset_y)
        {
            float fx = Screen.width;
            float fy = Screen.height;

            float fWidth = GameUI.UiRoot.manualWidth / fx;
            float fHeight = GameUI.UiRoot.manualHeight / fy;
            
            Vector3 uiPos = Vector3.zero;
            // Uses the same center-origin conversion as ConvertPosToUI.
            uiPos.x = (-fx * 0.5f + screenPos.x) * fWidth;
            uiPos.y = (-fy * 0.5f + screenPos.y) * fHeight;
            uiPos.z = 0.0f;

            // A target inside the screen, edges excluded, and in front of the camera (z > 0) gets
            // the converted point and true.
            if (screenPos.x > 0.0f && screenPos.x < fx && screenPos.y > 0.0f && screenPos.y < fy && screenPos.z > 0.0f)
            {
                resultPos = uiPos;
                return true;
            }

            // Otherwise the target is pinned to the border of a rectangle around the UI center,
            // inset by the offsets. With half-sizes 640 and 360 and offsets 40 and 30, the edges
            // lie at x = ±600 and y = ±330.
            float fCameraWidthHalf = fx * 0.5f * fWidth - offset_x;
            float fCameraHeightHalf = fy * 0.5f * fHeight - offset_y;
            Vector3 directionNormal = uiPos.normalized;

            if (screenPos.z < 0.0f)
            {
                // For a target behind the camera the projected point is mirrored, so the direction
                // is reversed before it is projected to the border.
                directionNormal = -directionNormal;
            }

            if (directionNormal != Vector3.zero)
            {
                // The unit direction is stretched to 10000 units so the segment from the center
                // reaches past any edge. It is then tested against the top, left, bottom and right
                // edges in that order, and the first hit is returned with false.
                directionNormal *= 10000.0f;
                Vector2[] lines = new Vector2[5];
                lines[0] =  new Vector2(fCameraWidthHalf, fCameraHeightHalf);
                lines[1] = new Vector2(-fCameraWidthHalf, fCameraHeightHalf);
                lines[2] = new Vector2(-fCameraWidthHalf, -fCameraHeightHalf);
                lines[3] = new Vector2(fCameraWidthHalf, -fCameraHeightHalf);
                lines[4] = lines[0];

                for (int i = 0; i < 4; ++i)
                {
                    Vector2 vResult = Vector2.zero;
                    bool bCross = LineSegmentsIntersection.Math2d.LineSegmentsIntersection(Vector2.zero, directionNormal, lines[i], lines[i + 1], out vResult);
                    // A hit exactly at the center is ignored. The Vector2 hit is widened to a
                    // Vector3 with z set to 0.
                    if (bCross && vResult != Vector2.zero)
                    {
                        resultPos = vResult;
                        return false;
                    }
                }
            }
            
            // A zero direction, which occurs when the converted point is exactly the center, or a
            // direction with no edge hit returns GLOBAL.INVALID_VECTOR3.
            resultPos = GLOBAL.INVALID_VECTOR3;
            return false;
        }

        // 타겟의 스크린 위치가 인자로 받은 오프셋 이내로 유효한 범위에 존재하면 true 반환.
        public static bool IsTargetInView(Vector3 screenPos, float offset_x = 0.0f, float offset_y = 0.0f)
        {
            if (screenPos.z < 0.0f) // Camera보다 target이 뒤에 존재.
            {
                return false;
            }

            // The bounds are inclusive: with offset 50 on a 1920-wide screen, x from 50 to 1870
            // passes. A z of exactly 0 also passes.
            if (screenPos.x < offset_x || screenPos.x > (UnityEngine.Screen.width - offset_x))
            {
                return false;
            }

            if (screenPos.y < offset_y || screenPos.y > (UnityEngine.Screen.height - offset_y))
            {
                return false;
            }

            return true;
        }

        public static string GetWeaponTypeToString(string itemcode)
        {
            // Maps the type from GetWeaponType to its language-table text. Codes that are not one
            // of the four types give an empty string.
            string result = string.Empty;
            int type = GetWeaponType(itemcode);

            if (type == 1) { result = Util.GetStringLanguageTable(461); }            // 돌격형
            else if (type == 2) { result = Util.GetStringLanguageTable(462); }       // 정밀형
            else if (type == 3) { result = Util.GetStringLanguageTable(463); }       // 저격형
            else if (type == 4) { result = Util.GetStringLanguageTable(464); }       // 강습형

            return result;
        }
        public static string GetWeaponTypeToString(WeaponEnumType weaponType)
        {
            // Only one of the four enum checks can match. Any other value gives an empty string.
            string result = string.Empty;

            if (weaponType == WeaponEnumType.AR) { result = Util.GetStringLanguageTable(461); }            // 돌격형
            if (weaponType == WeaponEnumType.AM) { result = Util.GetStringLanguageTable(462); }       // 정밀형
            if (weaponType == WeaponEnumType.AS) { result = Util.GetStringLanguageTable(463); }       // 저격형
            if (weaponType == WeaponEnumType.AK) { result = Util.GetStringLanguageTable(464); }       // 강습형

            return result;
        }
        public static string GetWeaponTypeToString(int itemIndex)
        {
            string result = string.Empty;
            // Resolves the factory item and reuses the item-code overload. A null item gives an
            // empty string.
            dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemIndex);
            if (itemInfo == null)
            {
                return string.Empty;
            }
            string itemcode = itemInfo.itemcode;

            result = GetWeaponTypeToString(itemcode);

            return result;
        }
        public static string GetWeaponTypeIconName(string itemcode)
        {
            string result = string.Empty;
            // Type numbers 1 to 4 become icon numbers 00 to 03, so an "AS" code, which is type 3,
            // gives "GunClassICON_C_02".
            int type = GetWeaponType(itemcode) - 1;
            string sType = type.ToString("D2");
            result = "GunClassICON_C_" + sType;
            return result;
        }
        public static string GetWeaponTypeIconName(WeaponEnumType weaponType)
        {
            string result = string.Empty;
            int weapontype = -1;

            // Starting from -1 and adding 1 to 4 gives the same 00 to 03 numbering as the
            // item-code overload.
            if (weaponType == WeaponEnumType.AR) { weapontype += 1; }            // 돌격형
            if (weaponType == WeaponEnumType.AM) { weapontype += 2; }       // 정밀형
            if (weaponType == WeaponEnumType.AS) { weapontype += 3; }       // 저격형
            if (weaponType == WeaponEnumType.AK) { weapontype += 4; }       // 강습형

            result = "GunClassICON_C_" + weapontype.ToString("D2");
            return result;
        }
        public static string GetWeaponTypeIconName(int itemIndex)
        {
            string result = string.Empty;
            // Resolves the factory item and reuses the item-code overload. A null item gives an
            // empty string.
            dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemIndex);
            if (itemInfo == null)
            {
                return string.Empty;
            }
            string itemcode = itemInfo.itemcode;

            result = GetWeaponTypeIconName(itemcode);

            return result;
        }

        public static int GetWeaponType(string itemcode)
        {
            // Null or empty codes are type 0, the same result as an unrecognized prefix.
            if (string.IsNullOrEmpty(itemcode))
            {
                return 0;
            }

            int result = 0;
            // Only the first two characters decide the type, so "AR0101" is 1. A one-character
            // code makes Substring throw.
            string subcode = itemcode.Substring(0, 2);

            if (subcode.Contains("AR")) { result = 1; }         // 돌격형
            else if (subcode.Contains("AM")) { result = 2; }    // 정밀형
            else if (subcode.Contains("AS")) { result = 3; }    // 저격형
            else if (subcode.Contains("AK")) { result = 4; }    // 강습형

            return result;
        }

        public static int GetWeaponType(int itemIndex)
        {
            // A missing factory item gives type 0.
            dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemIndex);
            if (itemInfo == null)
            {
                return 0;
            }

            return GetWeaponType(itemInfo.itemcode);
        }

        public static int GetDispatchSlotForWeapon(string itemcode)
        {
            // Returns the position in sendTroopData of the first dispatch entry whose weapon isn
            // matches an owned weapon whose code contains itemcode, or -1 if there is none. This
            // is the list position, whereas the isn overload returns slotNum.
            int index = -1;

            User.User user = Core.Singleton.Get<GameRegistry>().User;
            for (int i = 0; i < user.sendTroopData.Count; i++)
            {
                int findidx = user.WeaponInvenData.FindIndex(
                    _weapon => _weapon.itemcode.Contains(itemcode) && _weapon.isn == user.sendTroopData[i].g_isn);
                if (findidx < 0)
                {
                    continue;
                }

                index = i;
                break;
            }

            return index;
        }

        public static int GetDispatchSlotForWeapon(long isn)
        {
            // Returns the slotNum of the first dispatch entry holding this weapon isn, or -1 if
            // none matches.
            int index = -1;

            List<stSendTroopInfo> troopInfos = Core.Singleton.Get<GameRegistry>().User.sendTroopData;
            for (int i = 0; i < troopInfos.Count; i++)
            {
                if (troopInfos[i].g_isn != isn) continue;
                index = troopInfos[i].slotNum;
                break;
            }

            return index;
        }

        public static int GetDispatchSlotForCharacter(string itemcode)
        {
            // Walks every lobby player whose character code contains itemcode and returns the
            // sendTroopData position of the first one that is dispatched, or -1. Dictionary
            // enumeration order decides which one wins when several match.
            int index = -1;

            User.User user = Core.Singleton.Get<GameRegistry>().User;
            Dictionary<long, LobbyPlayer> lPlayers = Core.Singleton.Get<GameRegistry>().GetAllLobbyPlayers();
            foreach (KeyValuePair<long, LobbyPlayer> lPlayer in lPlayers)
            {
                if (!lPlayer.Value.CharacterInvenData.itemcode.Contains(itemcode))
                {
                    continue;
                }

                int findidx = user.sendTroopData.FindIndex(item => item.c_isn == lPlayer.Value.CharacterInvenData.isn);
                if (findidx < 0)
                {
                    continue;
                }

                index = findidx;
                break;

            }

            return index;
        }

        public static int GetDispatchSlotForCharacter(long isn)
        {
            // Character form of the weapon isn lookup: matches c_isn and returns the entry's
            // slotNum, or -1 if none matches.
            int index = -1;

            List<stSendTroopInfo> troopInfos = Core.Singleton.Get<GameRegistry>().User.sendTroopData;
            for (int i = 0; i < troopInfos.Count; i++)
            {
                if (troopInfos[i].c_isn != isn) continue;
                index = troopInfos[i].slotNum;
                break;
            }

            return index;
        }

    }

}
