/*
 * Static helpers shared by lobby and in-game code: component and child lookup in Unity
 * hierarchies, queries on the current match mode, team and party checks, store purchase gating,
 * equipment and expiry checks, language-table text lookup and formatting, and timing logs. Most
 * methods read shared state on each call through Core.Singleton.Get<GameRegistry>() or
 * Core.Presenter.Get<...>() and keep none of their own. The only static state is the stopwatch and
 * two flags used by LogWrite_ProcessTime_Start and LogWrite_ProcessTime_End, which must be called
 * in that order. Purchase checks flow from IsCanBuyItem through CheckCanBuyItem into the date and
 * count checks, and ProcessCheckBuyError turns negative codes into popups. Many helpers swallow
 * exceptions and return a fallback such as null, 0 or false.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;


using Assets.Scripts.Clan;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Scenes;
using Assets.Scripts.Sound;
using Assets.Scripts.InGame.Mode;
using Assets.Scripts.Network;
using Assets.Scripts.User;
using Assets.Scripts.UI;
using Protocol;

namespace Assets.Scripts.Utility
{
	/// <summary>
	/// Bit flags that choose which checks CheckEnablePlay_RankMatch runs; values can be OR-ed
	/// together, and All sets every low bit, including Time.
	/// </summary>
	public enum CEP_TYPE
	{
		None	= 0x0000,
		Rank	= 0x0001,
		Grade	= 0x0002,
		Time	= 0x0004,

		All		= 0xfff,
	}
	
	/// <summary>
	/// Result of CheckEnablePlay_RankMatch. SUCCESS is 0, FAILED_Not_Rank takes the next implicit
	/// value, 1, and FAILED_Not_SeasonTime is set explicitly to 1 &lt;&lt; 30.
	/// </summary>
	public enum CEP_RESULT
	{
		SUCCESS = 0,
		
		FAILED_Not_Rank,
		FAILED_Not_SeasonTime = 1 << 30,
	}
	
    public static class Util
    {
        /// <summary>
        /// Shared by the process-time logging pair. Only one measurement can run at a time because
        /// every caller resets and reads this single instance.
        /// </summary>
        private static System.Diagnostics.Stopwatch _stopwatch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Master switch for process-time logging. When false, both LogWrite_ProcessTime_Start and
        /// LogWrite_ProcessTime_End return before touching the stopwatch.
        /// </summary>
        private static bool isLogwrite_loadtime = true;
        /// <summary>
        /// True between a successful Start and its matching End. It is what lets those two methods
        /// detect a double start or an end without a start.
        /// </summary>
        private static bool isLogwrite_start = false;

        /// <summary>
        /// Returns the component on the transform itself if present, otherwise the first match
        /// found under it. A null transform yields null instead of throwing.
        /// </summary>
        public static T FindComponent<T>(Transform transform) where T : Component
        {
            if (null == transform)
            {
                return default(T);
            }

            T result = transform.GetComponent<T>();
            if (null != result)
            {
                return result;
            }

            return transform.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Collects the component from the transform itself, then appends everything
        /// GetComponentsInChildren finds. A null transform returns null rather than an empty array.
        /// </summary>
        public static T[] FindAllComponent<T>(Transform transform) where T : Component
        {
            if (null == transform)
            {
                return null;
            }

            List<T> result = new List<T>();
            T comp = transform.GetComponent<T>();
            if (null != comp)
            {
                result.Add(comp);
            }

            result.AddRange(transform.GetComponentsInChildren<T>());

            return result.ToArray();
        }

        // from 나무위키, FindGameObject()에서 이런 기능있긴한데 맘에안들어서 작성
        public static GameObject FindChild(GameObject fromGameObject, string withName)
        {
            // The parameterless GetComponentsInChildren includes the root and skips inactive
            // objects, so an inactive descendant with the name is never found. The first name
            // match in traversal order is returned, and null is returned when nothing matches.
            Transform[] ts = fromGameObject.transform.GetComponentsInChildren<Transform>();
            foreach (Transform t in ts)
            {
                if (t.gameObject.name == withName)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public static bool IsEnableNetwork()
        {
            // Any state other than Not_Connected, Wifi or Mobile included, counts as a usable
            // network.
            return GLOBAL.networkState != GLOBAL.NetworkState.Not_Connected;
        }
        /// <summary>
        /// Stores the new network state and flags the current scene so it can react to the change.
        /// Values outside the three known states are ignored entirely, and any exception thrown by
        /// the scene or UI lookups is swallowed.
        /// </summary>
        public static void OnChangeNetworkState(int networkState)
        {
            try
            {
                switch ((GLOBAL.NetworkState)networkState)
                {
                case GLOBAL.NetworkState.Not_Connected:
                case GLOBAL.NetworkState.Wifi:
                case GLOBAL.NetworkState.Mobile:
                    GLOBAL.networkState = (GLOBAL.NetworkState)networkState;

                    // In the lobby only one reaction runs, chosen in priority order: an open
                    // matchmaking popup is closed and a reconnect prompt shown; otherwise, during
                    // multiplayer loading, the in-game disconnect flag is set; otherwise, for a
                    // connected state, the lobby server is marked as not connected.
                    LobbyScene lobbyScene = Cores.Core.ScenePresenter as LobbyScene;
                    if (lobbyScene != null)
                    {
                        //로비 매치 매이킹 화면
                        if (PopMatchMaking.instance != null && PopMatchMaking.instance.IsShow())
                        {
                            PopMatchMaking.instance.ClosePopUp();
                            Cores.Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_RetryConnect_LobbyServer();
                        }
                        //인게임 로딩중
                        else if (IsMultiPlay() && LoadingUI.IsShow())
                        {
                            InGameScene.IsServerDisconnected = true;
                        }
                        else if (GLOBAL.networkState == GLOBAL.NetworkState.Wifi || GLOBAL.networkState == GLOBAL.NetworkState.Mobile)
                        {

                            LobbyScene.IsLobbyServerConnected = false;
                        }
                    }
                    else
                    {
						// Outside the lobby a change marks the match as disconnected only in
						// multiplayer, and only while the result window is not shown, so a change
						// on the result screen does not trigger it.
						if (IsMultiPlay() && !GameUI.IsShowResultWnd())
                        {
                            InGameScene.IsServerDisconnected = true;
                        }
                    }

                    break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recurses through every descendant at any depth, setting the layer on each. applyRoot
        /// controls only the object passed in, and every recursive call passes true.
        /// </summary>
        public static void ChangeLayer(GameObject obj, int layer, bool applyChild, bool applyRoot = true)
        {
            if ( applyRoot )
                obj.layer = layer;

            for (int i = 0; i < obj.transform.childCount; ++i)
            {
                GameObject child = obj.transform.GetChild(i).gameObject;
                child.layer = layer;

                ChangeLayer(child, layer, applyChild, true);
            }
        }

        /// <summary>
        /// Tests a single bit. For example, value 5 (binary 101) with shift 2 gives 5 &amp; 4 = 4,
        /// so the result is true; shift 1 gives 0, so the result is false.
        /// </summary>
        public static bool IsSetBit(int value, int shift)
        {
            return ((value & (1 << shift)) > 0) ? true : false;
        }

        /// <summary>
        /// Begins a timing measurement for LogWrite_ProcessTime_End. It does nothing in Release
        /// builds or when logging is switched off. A second Start before End writes a failure line
        /// and keeps the running measurement.
        /// </summary>
        public static void LogWrite_ProcessTime_Start()
        {
            if (Util.IsRelease())
            {
                return;
            }

            if (isLogwrite_loadtime == false)
            {
                return;
            }

            if (isLogwrite_start)
            {
                SimpleLogWrite.LogTextWriteFile("/../LogWrite_ProcessTime.txt", "Fail Logwrite Start - Already Logwrite Start.");
                return;
            }
            	
            _stopwatch.Reset();
            _stopwatch.Start();

            isLogwrite_start = true;
        }
        /// <summary>
        /// Writes the time since the matching Start in seconds with three decimals, then stops the
        /// stopwatch and clears the flag so the next Start is accepted. For example, 1234 ms
        /// becomes "[name] : 1.234" followed by the unit suffix.
        /// </summary>
        public static void LogWrite_ProcessTime_End(string loadname)
        {
            if (Util.IsRelease())
            {
                return;
            }

            if (isLogwrite_loadtime == false)
            {
                return;
            }

            if (isLogwrite_start == false)
            {
                SimpleLogWrite.LogTextWriteFile("/../LogWrite_ProcessTime.txt", "Fail Logwrite End - Don't Logwrite Start.");
                return;
            }

            // Elapsed time is read before Stop, and Start calls Reset, so each measurement covers
            // exactly one Start/End pair.
            float ms = _stopwatch.ElapsedMilliseconds;
            float s = ms * 0.001f;
            string str = "[" + loadname + "] : " + s.ToString("N3") + "초";
            SimpleLogWrite.LogTextWriteFile("/../LogWrite_ProcessTime.txt", str);

            _stopwatch.Stop();

            isLogwrite_start = false;
        }

        /// <summary>
        /// Returns null when there is no battle room; otherwise the lookup by network id is left to
        /// the room.
        /// </summary>
        public static Player GetPlayer(uint uNetID)
        {
            if (Core.Singleton.Get<GameRegistry>().BattleRoom == null)
            {
                return null;
            }
            return Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayer(uNetID);
        }

        public static bool IsHost()
        {
            return Core.Singleton.Get<GameRegistry>().IsHost();
        }

        /// <summary>
        /// Single play means all three mode fields are Single/Individual, or the mode type is
        /// Training. With no mode info this returns false, so IsPVPModePlay returns true in that
        /// case.
        /// </summary>
        public static bool IsSinglePlay()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            if (modeInfo.matchType == eMatchType.Single &&
                modeInfo.playType == ePlayType.Individual &&
                modeInfo.modeType == eModeType.Single)
                return true;

            return IsTrainingModePlay();
        }
        /// <summary>
        /// True for deathmatch, demolition or sniper modes, or for the local bot modes that
        /// IsNotConnectPlay recognizes.
        /// </summary>
        public static bool IsMultiPlay()
        {
            return(	IsDeathMatchModePlay() ||
					IsDemolitionModePlay() ||
					IsSniperModePlay() ||
					IsNotConnectPlay());
        }

        //PvP Match
        public static bool IsNormalMatchPlay() 
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            
            return modeInfo.matchType == eMatchType.NormalMatch;
        }
        public static bool IsRankMatchPlay() 
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            
            return modeInfo.matchType == eMatchType.RankMatch;
        }
        
        //PvP Play Type
        public static bool IsIndividualPlay() 
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            
            return modeInfo.playType == ePlayType.Individual;
        }
        public static bool IsTeamPlay() 
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            
            return modeInfo.playType == ePlayType.Team;
        }

        //PvP Mode Type
        public static bool IsDeathMatchModePlay()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            return modeInfo.modeType == eModeType.DeathMatch;
        }
        public static bool IsDemolitionModePlay()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            return modeInfo.modeType == eModeType.Demolition;
        }
		public static bool IsSniperModePlay()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            return modeInfo.modeType == eModeType.Sniper;
        }
        public static bool IsTrainingModePlay()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            return modeInfo.modeType == eModeType.Training;
        }
        public static bool IsPVPModePlay()
        {
            return !IsSinglePlay();
        }

        /// <summary>
        /// Local bot matches are identified by factory index. The sniper bot mode counts only when
        /// the server reports no party, so a party sniper bot game is not treated as unconnected.
        /// </summary>
        public static bool IsNotConnectPlay()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            return modeInfo.iFactoryIndex == (int)jalvoLiaMode.LocalAgainstBot_Demolition ||
                   modeInfo.iFactoryIndex == (int)jalvoLiaMode.LocalAgainstBot_DeathMatch ||
                   (modeInfo.iFactoryIndex == (int)jalvoLiaMode.LocalAgainstBot_Sniper && !IsInParty_onServer());
        }

        /// <summary>
        /// True for the deathmatch and sniper bot factory indexes, with no party check, unlike
        /// IsNotConnectPlay.
        /// </summary>
        public static bool IsBotDeathMatch()
        {
            dfModeInfo modeInfo = Core.Singleton.Get<GameRegistry>().ModeInfo;
            if(modeInfo == null)
                return false;

            return modeInfo.iFactoryIndex == (int)jalvoLiaMode.LocalAgainstBot_DeathMatch ||
				modeInfo.iFactoryIndex == (int)jalvoLiaMode.LocalAgainstBot_Sniper;
        }

        public static bool IsCoopModePlay()
        {
            return false;
        }
        public static bool IsStoryModePlay()
        {
            return false;
        }

        /// <summary>
        /// Returns null when the registry or battle room is missing, because the resulting
        /// exception is caught.
        /// </summary>
        public static dfBattleInfo GetCurrBattleInfo()
        {
            try
            {
                return Core.Singleton.Get<GameRegistry>().BattleRoom.DFBattleInfo;
            }
            catch
            {
                return null;
            }
        }

        public static dfModeInfo GetCurrModeInfo()
        {
            try
            {
                return Core.Singleton.Get<GameRegistry>().ModeInfo;
            }
            catch
            {
                return null;
            }
        }
        // api.gamestart 및 로그 작성할 때 사용한다.
        public static int GetGameTypeIndex()
        {
            try
            {
                return GetGameTypeIndex((jalvoLiaMode)Core.Singleton.Get<GameRegistry>().ModeInfo.iFactoryIndex);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Offsets the mode value into a fixed numeric range; for example, a mode value of 3 gives
        /// 6003.
        /// </summary>
        public static int GetGameTypeIndex(jalvoLiaMode gameMode)
        {
            return 6000 + (int)gameMode;
        }
        // 서버에 저장한 스킬 인덱스
        public static int GetSaveSkillIndex()
        {
            try
            {
                return Core.Singleton.Get<GameRegistry>().ModeInfo.iFactoryIndex;
            }
            catch
            {
                return 0;
            }
        }
        // 무기 교체 가능 여부 체크
        public static bool IsEnableChangeWeapon()
        {
			return !IsSniperModePlay();
        }

        /// <summary>
        /// Free-for-all result from the player's ranking after UpdateScore_Individual: rankings 1
        /// to 3 are Win and anything higher is Lose; for example, ranking 4 gives Lose.
        /// </summary>
        public static eResult GetGameResult_FFA(Player player)
        { 
            eResult result = eResult.None;
            if(player.GameResultRanking <= 3)
                result = eResult.Win;
            else
                result = eResult.Lose;

            return result;
        }
        /// <summary>
        /// A winning team id of either A or B means the match had a winner, and bWin then picks Win
        /// or Lose. Any other id, such as a none value, is reported as Draw.
        /// </summary>
        public static eResult GetGameResult_Team(byte winTeamID, bool bWin)
        {
            eResult result = eResult.None;
            if(winTeamID == (byte)eTeam.A || winTeamID == (byte)eTeam.B)
            {
                if(bWin)
                    result = eResult.Win;
                else
                    result = eResult.Lose;
            }
            else
            {
                result = eResult.Draw;
            }
            return result;
        }

        /// <summary>
        /// Assigns rankings after SortPlayerByKDA. Players with equal combined values share a rank,
        /// and the next distinct value takes its position number, so values 50, 50 and 30 give
        /// ranks 1, 1 and 3.
        /// </summary>
        public static void UpdateScore_Individual()
        {
            try
            {
                GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();
                gameRegistry.BattleRoom.SortPlayerByKDA();
                int ranking = 1;
                int prevCount = 1;
                double prevKDAValue = -1;
                
                for(int i=0;i<gameRegistry.BattleRoom.Players.Count;i++)
                {
                    Player player = gameRegistry.BattleRoom.Players[i];
                    CharacterHuman character = player.GameCharacter as CharacterHuman;
                    // Non-human characters keep their previous ranking, but they still occupy a
                    // position, so they still shift the rank numbers given to later players.
                    if(character == null)
                        continue;
                    // Combines kills, deaths and assists into one number so that a single
                    // comparison detects ties: kills dominate, then deaths, then assists. For
                    // example, 2 kills, 1 death and 3 assists give 20010003.
                    double currKDAValue = (character.kill*10000000) + (character.death*10000) + (character.assist);
                    if(currKDAValue == prevKDAValue)
                    {
                        ranking = prevCount;
                    }
                    else
                    {
                        ranking = i+1;
                        prevCount = ranking;
                    }
                    player.GameResultRanking = ranking;
                    prevKDAValue = currKDAValue;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Team scoring only reorders the players; no ranking is assigned here.
        /// </summary>
        public static void UpdateScore_Team()
        {
            GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();
            gameRegistry.BattleRoom.SortPlayerByKDA();
        }

        public static bool IsGmAccount()
        {
            return Core.Singleton.Get<GameRegistry>().User.is_admin;
        }
        /// <summary>
        /// Selects one toggle in a group. Every toggle is first allowed to be empty so that all can
        /// be switched off, then emptiness is disallowed again before the chosen toggle is set. An
        /// empty array returns early, and index must be within the array. With else_close, every
        /// other toggle is disabled.
        /// </summary>
        public static void InitRadioBtnControl(UIToggle[] tg, int index = 0, bool else_close = false)
        {
            if(tg.Length == 0)
                return;

            for(int nCntr=0;nCntr < tg.Length;nCntr++)
                tg[nCntr].optionCanBeNone = true;

            for(int nCntr=0;nCntr < tg.Length;nCntr++)
                tg[nCntr].value = false;

            for(int nCntr=0;nCntr < tg.Length;nCntr++)
            {
                tg[nCntr].optionCanBeNone = false;
                if(else_close)
                {
                    if(nCntr != index)
                        tg[nCntr].enabled = false;
                }
            }

            tg[index].value = true;
            tg[index].enabled = true;
        }

        /// <summary>
        /// Returns false without raising the event when there is no engine or no current game info.
        /// Otherwise it broadcasts AI_Resume to listeners and returns true.
        /// </summary>
        public static bool ResumeAllAI()
        {
            if(GameEngine.instance == null)
                return false;

            GameInfo gameInfo = GameEngine.instance.currentGameinfo;
            if(gameInfo == null)
                return false;

            ActorEventListener.OnActorEvent(EActorEvent.AI_Resume);

            return true;
        }

        /// <summary>
        /// Mirrors ResumeAllAI with the AI_Pause event, under the same engine and game-info
        /// preconditions.
        /// </summary>
        public static bool PauseAllAI()
        {
            if(GameEngine.instance == null)
                return false;

            GameInfo gameInfo = GameEngine.instance.currentGameinfo;
            if(gameInfo == null)
                return false;

            ActorEventListener.OnActorEvent(EActorEvent.AI_Pause);

            return true;
        }

        /// <summary>
        /// Item codes are a two-character prefix followed by a number. "AB123" gives 123, null or a
        /// single character gives 0, and a bare prefix or a non-numeric tail gives -1.
        /// </summary>
        public static int GetFactoryIndexFromItemCode(this string itemCode)
        {
			if(string.IsNullOrEmpty(itemCode) || itemCode.Length < 2)
                return 0;

			try
			{
                string indexStr = itemCode.Substring(2);
                int nIndex = 0;
                if(int.TryParse(indexStr, out nIndex))
                    return nIndex;
				
				return -1;
			}
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// Only -1 is treated as a failed parse. A result of 0 from a short or null code is still
        /// passed to the factory lookup.
        /// </summary>
        public static T ItemCodeToFactoryItem<T>(this string itemCode)
        {
            int index = GetFactoryIndexFromItemCode(itemCode);
            
            if(index == -1)
                return default(T);
            
            return Core.Presenter.Get<GameFactory>().GetFactoryItem<T>(index);
        }

		/// <summary>
		/// Sets the local player's input lock to the opposite of bEnable. It returns true only when
		/// game info exists and the lock was applied; a missing engine or character makes it return
		/// false through the caught exception.
		/// </summary>
		public static bool EnableMyPlayerInput(bool bEnable)
		{
            try
            {
				GameInfo gameInfo = GameEngine.instance.currentGameinfo;
				if(gameInfo)
				{
					Player player = Core.Singleton.Get<GameRegistry>().MyPlayer;
					player.GameCharacter.bLockInput = !bEnable;

					return true;
				}
			}
            catch
            {
            }

			return false;
		}

		/// <summary>
		/// Reads the combo counter from the in-game UI, or returns 0 when any part of that chain is
		/// missing.
		/// </summary>
		public static int GetComboCount()
		{
            try
            {
                return GameUI.instance.objCombo.GetComponent<ComboUI>().ComboCount;
            }
            catch
            {
            }
			
			return 0;
		}

		public static bool IsGameEngineDev()
		{
            return false;
		}
		
		/// <summary>
		/// The three patch-type checks compare for equality, so at most one of them is true at a
		/// time.
		/// </summary>
		public static bool IsDevelop()
        {
            return Core.Presenter.Get<ResourceManager>().PATCH_TYPE == ResourceManager.PATCHType.Develop;
        }

        public static bool IsRelease()
        {
            return Core.Presenter.Get<ResourceManager>().PATCH_TYPE == ResourceManager.PATCHType.Release;
        }

        public static bool IsFinalRelease()
        {
            return Core.Presenter.Get<ResourceManager>().PATCH_TYPE == ResourceManager.PATCHType.FinalRelease;
        }

		/// <summary>
		/// Enables or disables every particle renderer under obj, including obj itself. Inactive
		/// children are skipped by the parameterless GetComponentsInChildren.
		/// </summary>
		public static void ControlFXRenderer(GameObject obj, bool set)
		{
        	UnityEngine.ParticleSystemRenderer[] fxRenderers = obj.GetComponentsInChildren<ParticleSystemRenderer>();
        	for(int i = 0; i < fxRenderers.Length; ++i)
        		fxRenderers[i].enabled = set;
		}
		
		/// <summary>
		/// Scans the config file in persistent data line by line and returns true as soon as a line
		/// contains the keyword as a case-sensitive substring. A missing or unreadable file gives
		/// false.
		/// </summary>
		public static bool IsMobileConfig(string keyword)
		{
			string configPath = Application.persistentDataPath + "/sf_config.txt";
			try
        	{
	         	using(StreamReader sr = new StreamReader(configPath))
	         	{
					string line;
		 	 		while((line = sr.ReadLine()) != null)
		 	 		{
						if(line.Contains(keyword))
						{
							return true;
						}
					}
				}
			}
			catch(System.Exception)
			{}
			
			return false;
		}

        #region Team Utility
        /// <summary>
        /// The parameterless, Player and GameActor overloads all reduce to a team id and share the
        /// int overload's comparison.
        /// </summary>
        public static bool IsOffenceTeam()
        {
            Player player = Core.Singleton.Get<GameRegistry>().MyPlayer;
            return IsOffenceTeam(player);
        }
        public static bool IsOffenceTeam(Player player)
        {
            return IsOffenceTeam(player.TeamID);
        }
        public static bool IsOffenceTeam(GameActor actor)
        {
            return IsOffenceTeam(actor.GetTeamID());
        }
        ///<summary>
        /// 공격팀인지 체크
        /// Param1 : 캐릭터가 속한 팀의 ID값
        ///</summary>
        public static bool IsOffenceTeam(int teamID)
        {
            return teamID == (int)eTeam.A;
        }

        public static bool IsDefenceTeam()
        {
            Player player = Core.Singleton.Get<GameRegistry>().MyPlayer;
            return IsDefenceTeam(player);
        }
        public static bool IsDefenceTeam(Player player)
        {
            return IsDefenceTeam(player.TeamID);
        }
        public static bool IsDefenceTeam(GameActor actor)
        {
            return IsDefenceTeam(actor.GetTeamID());
        }
        ///<summary>
        /// 방어팀인지 체크
        /// Param1 : 캐릭터가 속한 팀의 ID값
        ///</summary>
        public static bool IsDefenceTeam(int teamID)
        {
            return teamID == (int)eTeam.B;
        }

        /// <summary>
        /// Compares the local player's team with the team given. IsLoseTeam performs the same
        /// comparison with its own argument.
        /// </summary>
        public static bool IsWinTeam(ETeam winTeam)
        {
            Player player = Core.Singleton.Get<GameRegistry>().MyPlayer;
            return player.TeamID == (int)winTeam;
        }

        public static bool IsLoseTeam(ETeam loseTeam)
        {
            Player player = Core.Singleton.Get<GameRegistry>().MyPlayer;
            return player.TeamID == (int)loseTeam;
        }
        #endregion Team Utility

        #region New User
        /// <summary>
        /// The tutorial step is read as an int. When the user cannot be read, 99999 is returned,
        /// which IsAllTutorialCompleted treats as completed.
        /// </summary>
        public static int GetTutorialStepIndex()
        {
            try
            {
                Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
                return (int)user.TutorialScene;
            }
            catch
            {
                return 99999;
            }
        }
        public static bool IsAllTutorialCompleted()
        {
            return (GetTutorialStepIndex() >= 99999);
        }
        public static bool IsNewUser()
        {
            return (GetTutorialStepIndex() <= 0);
        }
        #endregion New User
		
		//UnixTime->LocalDateTime
        public static System.DateTime FromUnixTime(long unixTime)
        {
		    // Adds the seconds to the 1970 UTC epoch and then converts to the device's local time;
		    // for example, 0 gives midnight of 1 January 1970 UTC, shown in local time.
		    return new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
        }

        // 사용하지 않는 에셋번들 파일 찾기
        public static void OnCheck_UseableAssetBundle()
        {

            	string strVersionFile1 = "D:/Work/USF/USF/AssetBundles/android/usf_versions.abr";
            	System.IO.StreamReader file1 = new System.IO.StreamReader(strVersionFile1);

            	string readDatas = file1.ReadToEnd();
            	int nCount = 0;

                string strFilePath = "D:/Work/USF/USF/AssetBundles/android/";

                string[] infos = System.IO.Directory.GetFiles(strFilePath, "*.*", System.IO.SearchOption.AllDirectories);

                // Paths are cut to bare file names because the version text is searched for names,
                // not full paths.
                for (int i = 0; i < infos.Length; i++)
                {
                    infos[i] = System.IO.Path.GetFileName(infos[i]);
                }

            	for(int i=0;i<infos.Length;i++)
            	{
                	if(!readDatas.Contains(infos[i]))
                	{
    					nCount++;
    					string strSave = "[" + nCount.ToString() + "] " + infos[i];
    					SimpleLogWrite.LogTextWriteFile("CheckUseableAssetBundle.txt", strSave);
                	}
            	}
        }

        public static void LogFileGameInfo()
        {
        }

        #region String
        /// <summary>
        /// Percent-encodes every UTF-8 byte as uppercase hex, including plain ASCII; for example,
        /// "Ab" becomes "%41%62". Null or empty input returns an empty string.
        /// </summary>
        public static string encodeUTF_8(string str)
        {
            if(string.IsNullOrEmpty(str))
                return string.Empty;

            byte[] _bytes = Encoding.UTF8.GetBytes(str);
            StringBuilder sb = new StringBuilder();
            foreach(byte _byte in _bytes)
                sb.Append("%" + string.Format("{0:X}", (int)_byte));
            return sb.ToString();
        }
       
        /// <summary>
        /// Each newline, carriage return or tab becomes one space, so "a\r\nb" becomes "a  b" with
        /// two spaces. bCheckFirstSpace additionally trims both ends.
        /// </summary>
        public static string ConvertWhitespaceToSpaces(string value, bool bCheckFirstSpace)
        {
            if(string.IsNullOrEmpty(value))
            {
                value = string.Empty;
                return value;
            }
            
            value = Regex.Replace(value, @"[\n\r\t]", " ");
            
            if(bCheckFirstSpace)
            {    
                value = value.Trim();
            }
            
            return value;
        }
        #endregion String

        #region Party Utility
        /// <summary>
        /// The server flag and the client member list are separate sources, so the two party checks
        /// can disagree.
        /// </summary>
        public static bool IsInParty_onServer()
        {
            return Core.Singleton.Get<GameRegistry>().PartyInviteInfo.bInParty_onServer;
        }
        public static bool IsInParty_onClient()
        {
            return (Core.Singleton.Get<GameRegistry>().PartyInviteInfo.partyMemberList.Count > 0);
        }

        /// <summary>
        /// Resets party data, marks the local user as room master and adds the user's own entry.
        /// Afterwards the member list holds at least that entry, so IsInParty_onClient returns
        /// true.
        /// </summary>
        public static void InitPartyInfo()
        {
            PartyInviteInfo partyInviteInfo = Core.Singleton.Get<GameRegistry>().PartyInviteInfo;
            partyInviteInfo.Init();
            partyInviteInfo.SetRoomMaster(true);
            PartyMemberInfo memberInfo = GetMyPartyMemberInfo();
            partyInviteInfo.partyMemberList.Add(memberInfo);
        }

        /// <summary>
        /// Builds the local user's party entry field by field. If any lookup throws, the remaining
        /// fields keep their defaults and the partly filled entry is still returned.
        /// </summary>
        public static PartyMemberInfo GetMyPartyMemberInfo()
        {
            PartyMemberInfo memberInfo = new PartyMemberInfo();
            
            try
            {
                GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();
                memberInfo.usn = gameRegistry.User.USN;
                memberInfo.nickname = gameRegistry.User.NickName;
                LobbyPlayer myLobbyPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
                Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
                LobbyPlayer selectedPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(user.lSelectedCharacterISN);
                memberInfo.charItemCode = selectedPlayer.GetCharacterItemCode();
                memberInfo.exp = (uint)(int)user.UserEXP;
                memberInfo.level = user.Level;
                memberInfo.elo_point = (uint)(int)user.EloPointPVP;
                memberInfo.elo_ranking = (uint)PopPvPUserInfo.PvP_MyInfo.EloRankingPVP;
                memberInfo.gunItemCode = myLobbyPlayer.GetEquippedWeaponItemCode(EUIWeaponSlot.SlotA);
                long weaponISN = myLobbyPlayer.GetEquippedWeaponISN(EUIWeaponSlot.SlotA);
                WeaponSpec spec = Cores.Core.Presenter.Get<SFManager>().GetWeaponSpec(weaponISN);
                // The weapon level is stored as text in the spec and parsed here, so a non-numeric
                // level ends the filling through the catch.
                memberInfo.gunLevel = (byte)System.Int32.Parse(spec.weaponLevel);
                memberInfo.vip_Level = (byte)gameRegistry.User.VIP_Level;

                if(ClanUtil.HasClan())
                {
                    memberInfo.clanName = ClanUtil.myClan.clanName;
                    memberInfo.clanMark = ClanUtil.myClan.clanMarkInfo.ConvertToString();
                }

				memberInfo.os = (uint)PluginUtils.GetOS_Code();
            }
            catch
            {
            }
            
            return memberInfo;
        }
		#endregion Party Utility

		/// <summary>
		/// Runs the eligibility steps in order and keeps the first failure. The rank step fails
		/// when the rank index derived from the user's level is below 2. The season step runs only
		/// when checkType includes the Time flag and fails once the season end has passed.
		/// </summary>
		public static CEP_RESULT CheckEnablePlay_RankMatch(CEP_TYPE checkType = CEP_TYPE.All)
		{
			CEP_RESULT result = CEP_RESULT.SUCCESS;
			
			#region 계급 체크
			{
				Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
				if(result == CEP_RESULT.SUCCESS)
				{
					int rankIdx = UIUtil.GetCurrRankIndex(user.Level);
					if(rankIdx < 2)	// 하사 이상은 다 가능
					{
						result = CEP_RESULT.FAILED_Not_Rank;
					}
				}
			}
			#endregion 계급 체크
			
			#region 시즌 시간 체크
			if(result == CEP_RESULT.SUCCESS)
			{
				if((checkType & CEP_TYPE.Time) != 0)
				{
					int remain_D, remain_H, remian_M;
					bool bIn = GetPvPSeasonRemainTime(out remain_D, out remain_H, out remian_M);
					if(bIn == false)
					{
						result = CEP_RESULT.FAILED_Not_SeasonTime;
					}
				}
			}
			#endregion 시즌 시간 체크
			
			return result;
		}

		/// <summary>
		/// Splits the time left until season end into days, hours and minutes, and returns true
		/// while any time remains. After the end, the components come out zero or negative and the
		/// result is false.
		/// </summary>
		public static bool GetPvPSeasonRemainTime(out int day, out int hour, out int minute)
		{
			DateTime endDate = Core.Presenter.Get<SFManager>().SeasonInfo.endDate;
            TimeSpan ts = endDate - DateTime.Now;
			day = ts.Days;
			hour = ts.Hours;
			minute = ts.Minutes;
			
			return (ts.TotalSeconds > 0);
		}
        /// <summary>
        /// In the ten-minutes-left step, a message is shown unless suppressed and the result stays
        /// false. In the in-progress step, the reset window is shown, the lobby switches to the
        /// multiplayer page and the result is true. Any other step returns false.
        /// </summary>
        public static bool CheckSeasonResetTime(bool bSkipMessage)
        {
            SFManager factory = Core.Presenter.Get<SFManager>();
            if (factory.SeasonResetProgress == ESeasonResetStep.Ten_Minutes_Left)
            {
                if (bSkipMessage == false)
                {
                    TimeSpan ts = factory.SeasonInfo.endDate - DateTime.Now;
                    string str = string.Empty;
                    // The value shown is the minutes to season end minus 60; for example, 75
                    // minutes remaining shows 15. When that is zero or less, a different message
                    // without a number is used.
                    double leftMin = ts.TotalMinutes - 60.0F;
                    int intValue = (int)leftMin;
                    if (intValue > 0)
                    {
                        str = Util.GetIntLanguageTable(9154, intValue);
                    }
                    else
                    {
                        str = Util.GetStringLanguageTable(9155);
                    }

                    Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(str);
                }

            }
            else if (factory.SeasonResetProgress == ESeasonResetStep.InProgress)
            {
                // The reset window shown runs from one hour (3600 seconds) before the season end
                // to the end itself.
                DateTime stDate = factory.SeasonInfo.endDate - new TimeSpan(0, 0, 3600);
                string str = Util.GetStringLanguageTable(9156);

                str += "[sup](" + stDate.ToString("HH:mm") + " ~ " + factory.SeasonInfo.endDate.ToString("HH:mm") + ")[/sup]";
                str = UIUtil.BBColor(str, "a4d2fc");
                Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_Messagebox(str);
                LobbyUI.instance.ChangeTargetPage(ELobbyPage.MultiMode, 0);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns a constant that is converted implicitly to the obscured long type.
        /// </summary>
        public static CodeStage.AntiCheat.ObscuredTypes.ObscuredLong GetResurrectPrice()
        {
            return 100;
        }

        /// <summary>
        /// An item counts as equipped if another user's data in the registry has it, or if the
        /// master or either mercenary slot has it. Missing slots are skipped.
        /// </summary>
        public static bool IsEquip(long isn)
        {
			if(Core.Singleton.Get<GameRegistry>().IsEquip_InEtcUser(isn))
			{
				return true;
			}
			
            LobbyPlayer lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);
            if(lPlayer != null && lPlayer.IsEquip(isn))
                return true;

            lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary1);
            if(lPlayer != null && lPlayer.IsEquip(isn))
                return true;

            lPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Mercenary2);
            if(lPlayer != null && lPlayer.IsEquip(isn))
                return true;

            return false;
        }

        // 채팅창 글자 숫자 제한
        public static string ModifyMaxChatMsg(int maxLength, string msg)
        {
            float length = (float)maxLength;
            float currLength = 0.0F;
            string retVal = msg;
            int pos = 0;
            bool isCut = false;
            for (int i = 0; i < msg.Length; ++i )
            {
                char c = msg[i];
                if (char.GetUnicodeCategory(c) == UnicodeCategory.OtherLetter)
                {
                    // 한글인경우 +1
                    currLength += 1.0F;
                    ++pos;
                    if (currLength >= length)
                    {
                        isCut = true;
                        break;
                    }
                }
                else if (char.GetUnicodeCategory(c) == UnicodeCategory.UppercaseLetter)
                {
                    // 영문 대문자인경우 +1
                    currLength += 1.0F;
                    ++pos;
                    if (currLength >= length)
                    {
                        isCut = true;
                        break;
                    }
                }
                else if (char.GetUnicodeCategory(c) == UnicodeCategory.LowercaseLetter)
                {
                    // 영문 소문자인경우 +0.6
                    currLength += 0.6F;
                    ++pos;
                    if (currLength >= length)
                    {
                        isCut = true;
                        break;
                    }
                }
                else 
                {
                    // 그외 특수문자 +0.7
                    currLength += 0.7F;
                    ++pos;
                    if (currLength >= length)
                    {
                        isCut = true;
                        break;
                    }
                }
            }
            if (isCut == true)
            {
                // 커팅
                msg = msg.Substring(0, pos);
                msg += "...";
            }
            retVal = msg;
            return retVal;
        }


        /// <summary>
        /// Looks up the store entry for the code and count, then applies the same checks as the
        /// overload below.
        /// </summary>
        public static bool IsCanBuyItem(string itemcode, int itemcount)
        {
            stStoreInfo storeinfo = Core.Presenter.Get<SFManager>().GetStoreInfo(itemcode, itemcount);

            return IsCanBuyItem(storeinfo);
        }

        /// <summary>
        /// Shows the matching error popup for a negative result and returns true only when the
        /// result is not negative. A null store entry returns false with no popup.
        /// </summary>
        public static bool IsCanBuyItem(stStoreInfo storeinfo)
        {
            if (storeinfo == null)
            {
                return false;
            }

            int checkResult = CheckCanBuyItem(storeinfo);
            ProcessCheckBuyError(checkResult);

            return (checkResult >= 0);
        }

        /// <summary>
        /// The date check runs first and the count check second; the first result below 1 is
        /// returned, and 1 means both passed.
        /// </summary>
        public static int CheckCanBuyItem(stStoreInfo storeinfo)
        {
            int checkResult = 1;

            checkResult = CheckBuyitemDate(storeinfo);
            if (checkResult < 1)
            {
                return checkResult;
            }

            checkResult = CheckBuyItemCount(storeinfo);
            if (checkResult < 1)
            {
                return checkResult;
            }

            return checkResult;
        }

        /// <summary>
        /// A start date after the 1989 sentinel means that window is configured. The between-buy
        /// window takes precedence over the sell window, and being outside it gives -4, while being
        /// outside the sell window gives -3. With neither window configured the check passes.
        /// </summary>
        public static int CheckBuyitemDate(stStoreInfo storeinfo)
        {
            int checkResult = 1;

            DateTime temTime = new DateTime(1989, 1, 1, 0, 0, 0, 0);
            DateTime nowTime = Core.Singleton.Get<GameRegistry>().nowTime;

            if (storeinfo.between_buy_start > temTime)
            {
                checkResult = (nowTime >= storeinfo.between_buy_start && nowTime <= storeinfo.between_buy_end) ? 1 : -4;
            }
            else if (storeinfo.sell_start_date > temTime)
            {
                checkResult = (nowTime >= storeinfo.sell_start_date && nowTime <= storeinfo.sell_end_date) ? 1 : -3;
            }

            return checkResult;
        }

        /// <summary>
        /// The between-buy limit takes precedence over the daily limit. With a limit of 3 and 3
        /// already bought, the remaining count is 0, which gives -2. The daily path gives -1 when
        /// the limit is used up or the sell end date has passed. With no limit configured the check
        /// passes.
        /// </summary>
        public static int CheckBuyItemCount(stStoreInfo storeinfo)
        {
            int checkResult = 1;

            GameRegistry registry = Core.Singleton.Get<GameRegistry>();
            int itembuycount = 0;
            int itempossiblecount = 0;

            if (storeinfo.between_buy_limit > 0)
            {
                itembuycount = storeinfo.between_buy_limit;
                itempossiblecount = itembuycount - (int)registry.GetBetweenBuyingItemCount(storeinfo.itemid, storeinfo.between_buy_end);
                checkResult = (itempossiblecount > 0) ? 1 : -2;
            }
            else if (storeinfo.day_buy_limit > 0)
            {
                itembuycount = storeinfo.day_buy_limit;
                itempossiblecount = itembuycount - (int)registry.GetDailyBuyingItemCount(storeinfo.itemid);
                DateTime nowDate = Core.Singleton.Get<GameRegistry>().nowTime;
                checkResult = (nowDate <= storeinfo.sell_end_date && itempossiblecount > 0) ? 1 : -1;
            }

            return checkResult;
        }

        /// <summary>
        /// Maps the negative codes from the buy checks to message popups. -3 and -4 share one text,
        /// and other codes show nothing.
        /// </summary>
        public static void ProcessCheckBuyError(int errorCode)
        {
            switch (errorCode)
            {
                case -1:
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7090));
                    break;
                case -2:
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7091));
                    break;
                case -3:
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7092));
                    break;
                case -4:
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7092));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Outside Release builds penalties are never enforced. Otherwise a positive remaining
        /// penalty returns true and can show its seconds rounded up by one; for example, 4.2
        /// seconds remaining shows 5.
        /// </summary>
        public static bool IsEscapePenaltyTime(bool bShowMessage)
        {
            if (IsRelease() == false)
                return false;

            Assets.Scripts.User.User user = Core.Singleton.Get<GameRegistry>().User;
            TimeSpan tsEscapePenaltyTime = user.GetEscapePenaltyTime();
            if (tsEscapePenaltyTime.Ticks > 0)
            {
                if (bShowMessage)
                {
                    string msg = Util.GetStringLanguageTable(8016) + "(" + (((int)tsEscapePenaltyTime.TotalSeconds) + 1).ToString() + " second)";
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, msg);
                }
                return true;
            }
            return false;
        }

		/// <summary>
		/// Compares against one fixed factory index. The string overload first extracts the index
		/// with GetFactoryIndexFromItemCode, so unparsable codes yield 0 or -1 and never match.
		/// </summary>
		public static bool IsPracticeSkill(int index)
		{
			return index == 200002;
		}

		public static bool IsPracticeSkill(string itemCode)
		{
			if(string.IsNullOrEmpty(itemCode)) return false;

			int factoryIndex = GetFactoryIndexFromItemCode(itemCode);
			return IsPracticeSkill(factoryIndex);
		}

        #region Seasonal Item
        /// <summary>
        /// Formats a duration given in hours as days and hours using language-table units. For
        /// example, 50 gives day 2, hour 2 and "(2&lt;day&gt; 2&lt;hour&gt;)", 24 gives
        /// "(1&lt;day&gt;)", and 0 gives "()".
        /// </summary>
        public static string GetSeasonalItemTime(int effect)
        {
			StringBuilder repText = new StringBuilder();
            int day = effect / 24;
			int hour = effect % 24;
			repText.Append("(");
			if(day > 0)
			{
				repText.Append(day + GetStringLanguageTable(9060)); //"일");
			}
			if(hour > 0)
			{
				// The separator is added only when a day part was already written after the
				// opening parenthesis.
				if(repText.Length > 1)
				{
					repText.Append(" "); // 일 시간 사이에 띄어쓰기
				}
				repText.Append(hour + GetStringLanguageTable(9061)); //"시간");
			}
			repText.Append(")");
			return repText.ToString();
        }
		#endregion Seasonal Item
		
		#region Expiry Item
		/// <summary>
		/// The code must have a numeric tail after its two-character prefix, because int.Parse is
		/// used here rather than TryParse. An empty code returns false.
		/// </summary>
		public static bool IsExpiryItem(string itemCode)
		{
			if(string.IsNullOrEmpty(itemCode))return false;
			return IsExpiryItem(int.Parse(itemCode.Substring(2)));
		}
		
		/// <summary>
		/// A factory index with no item info counts as not expiring.
		/// </summary>
		public static bool IsExpiryItem(int itemIndex)
		{
			dfItemInfo info = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfItemInfo>(itemIndex);
			return info != null ? IsExpiryItem(info) : false;
		}
		
		public static bool IsExpiryItem(dfItemInfo item)
		{
			return item.usetype == dfItemInfo.EDurationType.P;
		}
		#endregion Expiry Item
		
		/// <summary>
		/// An end time that is not after the start returns the expired text; otherwise the
		/// remaining span is formatted by GetTimeToString.
		/// </summary>
		public static string NowRemainDate(System.DateTime st, System.DateTime ed, int viewNumber = 2, int viewType = 1)
		{
			if(st >= ed)
				return GetStringLanguageTable(7156); //"사용기간 만료";
			
			TimeSpan tsRemain = ed - st;
			return GetTimeToString(tsRemain, viewNumber, viewType);
		}
        /// <summary>
        /// Leading zero units are skipped, then up to viewNumber units are taken in the order days,
        /// hours, minutes, seconds, zeros included once output has started. viewType 1 joins
        /// two-digit values with ':', so 5 hours 3 minutes gives "05:03". viewType 2 appends the
        /// unit text at 9060 plus the unit position and joins with spaces. An all-zero span gives
        /// an empty string.
        /// </summary>
        public static string GetTimeToString(TimeSpan time, int viewNumber, int viewType)
        {
            TimeSpan tsRemain = new TimeSpan(time.Ticks);
            
			List<int> targetList = new List<int>();
			targetList.Add(tsRemain.Days);	// day
			targetList.Add(tsRemain.Hours);	// hour
			targetList.Add(tsRemain.Minutes);	// min
			targetList.Add(tsRemain.Seconds);	// sec
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int nCntr = 0, loopCount = 0; nCntr < targetList.Count && loopCount < viewNumber; ++nCntr)
			{
                if (targetList[nCntr] <= 0 && loopCount <= 0)
				{
				}
                else
                {
					if(loopCount > 0)
					{
						if(viewType == 1)
						{
							sb.Append(":");
						}
						else if(viewType == 2)
						{
							sb.Append(" ");
						}
					}
					
					if (viewType == 1)
					{
						sb.Append(string.Format("{0:D2}", targetList[nCntr]));
					}
					if (viewType == 2)
					{
						sb.Append(string.Format("{0}{1}", targetList[nCntr], Util.GetStringLanguageTable(9060 + nCntr)));
					}
					
					++loopCount;
                }
            }

            return sb.ToString();
        }
		
		// 현재 장착 상태 체크.
        public static ECEquipState Check_MyEquipState()
        {
            GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();
            LobbyPlayer lPlayer = gameRegistry.GetLobbyPlayer(UserSlotType.Master);
            WeaponInven[] weaponSlot = lPlayer != null ? lPlayer.GetEquippedWeapon(gameRegistry.User) : null;
            return Check_EquipState(lPlayer, weaponSlot);
        }

        /// <summary>
        /// The first failing check decides the state: no character, expired character, then for
        /// each weapon slot in order, an empty slot or an expired item. weaponSlot must be non-null
        /// whenever lPlayer is not null.
        /// </summary>
        public static ECEquipState Check_EquipState(LobbyPlayer lPlayer, WeaponInven[] weaponSlot)
        {
            GameRegistry gameRegistry = Core.Singleton.Get<GameRegistry>();

            if(lPlayer == null)
                return (ECEquipState.Not_Equip_Character);

            if(lPlayer.IsExpiry)
            {
                bool bExpiry = lPlayer.CharacterInvenData.enddate <= gameRegistry.nowTime;

                if(bExpiry)
                    return (ECEquipState.Expiry_Character);
            }

            for(int i = 0; i < weaponSlot.Length; i++)
            {
                if(string.IsNullOrEmpty(weaponSlot[i].itemcode))
                    return (ECEquipState.Not_Equip_Weapon);

                if(IsExpiryItem(weaponSlot[i].itemcode))
                {
                    bool bExpiry = weaponSlot[i].enddate <= gameRegistry.nowTime;

                    if(bExpiry)
                        return (ECEquipState.Expiry_Character);
                }
            }

            return (ECEquipState.Clear);
        }

        /// <summary>
        /// Both not-equipped states share one message and both expiry states share another; Clear
        /// shows nothing.
        /// </summary>
        public static void ShowEquipStateErrorMessage(ECEquipState type)
        {
            switch(type)
            {
                case ECEquipState.Not_Equip_Weapon:
                case ECEquipState.Not_Equip_Character:
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7159));
                    break;
                case ECEquipState.Expiry_Weapon:
                case ECEquipState.Expiry_Character:
                    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, Util.GetStringLanguageTable(7160));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// True only when the code's two-character prefix is "FZ" and the factory index is above
        /// 20000. The code must be at least two characters long and resolve to item info.
        /// </summary>
        public static bool IsBuffItem(string itemcode)
        {
            bool bRet = false;
            dfItemInfo itemInfo = Core.Presenter.Get<GameFactory>().GetItemInfo(itemcode);
            bRet = itemcode.Substring(0, 2).Contains("FZ") && itemInfo.iFactoryIndex > 20000;
            return bRet;
        }

        /// <summary>
        /// For each expiring equipped slot, records its label and the other slot's code, so index i
        /// in errorItemType pairs with index i in changeableInvenItems. When nothing expires, the
        /// change is allowed. Otherwise CheckExtraItems looks for spare weapons, and each invalid
        /// index is reported by its slot label.
        /// </summary>
        public static bool Check_ImpossibleChangeWeapon(Assets.Scripts.User.User user, bool showMessage, params long[] selectedItems)
        {
			LobbyPlayer myPlayer = Core.Singleton.Get<GameRegistry>().GetLobbyPlayer(UserSlotType.Master);

			List<string> errorItemType = new List<string>();
			List<string> changeableInvenItems = new List<string>();
			changeableInvenItems.Clear();
			if(Util.IsExpiryItem(myPlayer.EquipData.a_itemcode))
			{
			    errorItemType.Add("A");
			    changeableInvenItems.Add(myPlayer.EquipData.b_itemcode);
			}
			if(Util.IsExpiryItem(myPlayer.EquipData.b_itemcode))
			{
			    errorItemType.Add("B");
			    changeableInvenItems.Add(myPlayer.EquipData.a_itemcode);
			}

			if (changeableInvenItems.Count <= 0)
			    return true;

			List<int> invalidChangeList = Util.CheckExtraItems(user, changeableInvenItems.Count, changeableInvenItems, selectedItems);
			if(invalidChangeList.Count > 0)
			{
			    if(!showMessage)
			    {
			        return false;
			    }
			    //유료아이템기간이 끝났을 때 무기교체가 불가할 경우 메시지 처리
			    System.Text.StringBuilder sbMessage = new System.Text.StringBuilder();
			    sbMessage.Append(Util.GetStringLanguageTable(7164));
			    for(int i = 0; i < invalidChangeList.Count; i++)
			    {
			        int invalidIndex = invalidChangeList[i];
			        string errType = errorItemType[invalidIndex];
			        sbMessage.Append("\n");
			        sbMessage.Append(Util.GetIntLanguageTable(7163, errType, UIUtil.GetWeaponTypeToString(changeableInvenItems[invalidIndex])));
			    }
			    GlobalUI.instance.PopUpClick(EPopUpMenu.POP_Message, sbMessage.ToString());
			    return false;
			}
			return true;
        }

        /// <summary>
        /// Groups the user's spare weapons by their two-character type prefix. For each required
        /// replacement it skips up to equipNum - 1 groups whose prefix matches the types to
        /// exclude, then takes the first weapon from the next non-empty group and removes it so it
        /// cannot be reused. A replacement that finds no weapon has its index added to the result.
        /// </summary>
        public static List<int> CheckExtraItems(Assets.Scripts.User.User user, int equipNum, List<string> nonIncludeItemType, params long[] selectedItems)
        {
            List<int> nonSelectList = Util.GetNonSelectList(user, selectedItems);
            Dictionary<string, List<int>> itemTypeDict = new Dictionary<string, List<int>>();
            for(int i = 0; i < nonSelectList.Count; i++)
            {
                int index = nonSelectList[i];
                string itemType = user.WeaponInvenData[index].itemcode.Substring(0, 2);
                if(!itemTypeDict.ContainsKey(itemType))
                    itemTypeDict.Add(itemType, new List<int>());

                itemTypeDict[itemType].Add(nonSelectList[i]);
            }

            List<int> invalid = new List<int>();
            for(int i = 0, nonIncludeIndex = 0; i < equipNum; i++)
            {
                int loopCount = equipNum - 1;
                // Each replacement reads its own run of excluded types, starting at i times
                // (equipNum - 1); with equipNum 1 no group is skipped and any non-empty group
                // supplies a weapon.
                nonIncludeIndex = i * loopCount;
                string nonIncludeType = nonIncludeItemType[nonIncludeIndex].Substring(0, 2);

                int validIndex = -1;
                int arrangeCount = 0;
                foreach(KeyValuePair<string, List<int>> pair in itemTypeDict)
                {
                    if(pair.Value.Count <= 0)
                        continue;

                    if(arrangeCount < loopCount && pair.Key.CompareTo(nonIncludeType) == 0)
                    {
                        nonIncludeIndex++;
                        if(nonIncludeIndex >= nonIncludeItemType.Count)
                        {
                            nonIncludeType = string.Empty;
                        }
                        else
                        {
                            nonIncludeType = nonIncludeItemType[nonIncludeIndex].Substring(0, 2);
                        }

                        arrangeCount++;
                        continue;
                    }
                    validIndex = pair.Value[0];
                    itemTypeDict[pair.Key].RemoveAt(0);
                    break;
                }

                if(validIndex < 0)
                {
                    invalid.Add(i);
                }
            }
            return invalid;
        }

        /// <summary>
        /// Starts from every inventory index keyed by isn and removes the selected isns, then drops
        /// entries that are expiring or equipped. Entries with an isn of zero or less are kept
        /// without those checks. Duplicate isns in the inventory make Add throw.
        /// </summary>
        public static List<int> GetNonSelectList(Assets.Scripts.User.User user, params long[] selectIsn)
        {
            Dictionary<long, int> nonSelectDict = new Dictionary<long, int>();
            for(int i = 0; i < user.WeaponInvenData.Count; i++)
            {
                nonSelectDict.Add(user.WeaponInvenData[i].isn, i);
            }
            for(int i = 0, loopCount = selectIsn.Length; i < loopCount; i++)
            {
                if(nonSelectDict.ContainsKey(selectIsn[i]))
                    nonSelectDict.Remove(selectIsn[i]);
            }

            List<int> nonSelectList = new List<int>(nonSelectDict.Values);
            for(int i = 0; i < nonSelectList.Count; i++)
            {
                WeaponInven weapon = user.WeaponInvenData[nonSelectList[i]];
				if(weapon.isn <= 0)
				{
					continue;
				}
                bool bExpiry = Util.IsExpiryItem(weapon.itemcode);
                if(bExpiry || Util.IsEquip(weapon.isn))
                    nonSelectList.RemoveAt(i--);
            }
            return nonSelectList;
        }

        /// <summary>
        /// Returns null when the current scene is not in-game or the mode is not of type T; a null
        /// scene is covered by the catch.
        /// </summary>
        public static T GetGameMode<T>() where T : Mode
        {
            try
            {
                InGameScene scene = Core.ScenePresenter as InGameScene;
                return scene.GameMode as T;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Turning grayscale off also resets the low-pass filter to 0. Missing engine, game info or
        /// camera is silently ignored.
        /// </summary>
        public static void SetGrayScale(bool bOn)
        {
            try
            {
                GameCamera gameCamera = GameEngine.instance.currentGameinfo.currentGameCamera;
                if(bOn)
                {
                    gameCamera.SetOnGrayScale(true);
                }
                else
                {
                    gameCamera.SetOnGrayScale(false);
                    gameCamera.SetLowPassFilter(0.0F);
                }
            }
            catch
            {
            }
        }

        public static void ForcedKillPlayer(GameCharacter killer, GameCharacter victim)
        {
        }
        /// <summary>
        /// The lobby scene is preferred, then the in-game scene. In any other scene the request is
        /// dropped. StopSound resolves the scene the same way.
        /// </summary>
        public static void PlaySound(string tag, UISound.Trigger trigger = UISound.Trigger.Custom)
        {
            BaseScene scene = Core.ScenePresenter as LobbyScene; // 씬을 체크해서 어떤 씬으로 재생할지 확인하자.
            if(scene == null)
            {
                scene = Core.ScenePresenter as InGameScene;
            }
            if(scene != null)
            {
                scene.UISound.Play(tag, trigger);
            }
        }
        public static void StopSound(string tag)
        {
            BaseScene scene = Core.ScenePresenter as LobbyScene; // 씬을 체크해서 어떤 씬으로 재생할지 확인하자.
            if(scene == null)
            {
                scene = Core.ScenePresenter as InGameScene;
            }
            if(scene != null)
            {
                scene.UISound.Stop(tag);
            }
        }

        /// <summary>
        /// Accepts "index" or "index,arg1,arg2": the first number picks the entry and the rest
        /// become int format arguments. For example, "123,4,5" formats entry 123 with 4 and 5. The
        /// args array is one slot longer than the argument count, leaving a trailing null. Any
        /// non-integer part makes the result an empty string.
        /// </summary>
        public static string GetStringLanguageTable(string strFactoryIndex)
        {
            try
            {
                if(string.IsNullOrEmpty(strFactoryIndex))
                    return string.Empty;

                string strResult = string.Empty;
                int nFactoryIndex = 0;
                string[] strArray = strFactoryIndex.Split(',');
                object[] args = new object[strArray.Length];

                int nCntr = 0;
                foreach(string str in strArray)
                {
                    if(nCntr == 0)
                        nFactoryIndex = Convert.ToInt32(str);
                    else
                        args[nCntr - 1] = Convert.ToInt32(str);

                    nCntr++;
                }

                if(strArray.Length > 1)
                {
                    strResult = Util.GetIntLanguageTable(nFactoryIndex, args);
                }
                else
                {
                    strResult = Util.GetStringLanguageTable(nFactoryIndex);
                }

                return strResult;
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when no language manager instance exists.
        /// </summary>
        public static string GetStringLanguageTable(int ifactoryIndex)
        {
            String strResult = string.Empty;
            if(null != LanguageManager.GetInstance())
            {
                strResult = LanguageManager.GetInstance().GetTextLanguageTable(ifactoryIndex);
            }

            return strResult;
        }

        /// <summary>
        /// Looks up the template and applies string.Format with args. A template that does not
        /// match args raises FormatException, and the unformatted template is returned instead. A
        /// missing entry stays empty.
        /// </summary>
        public static string GetIntLanguageTable(int ifactoryIndex, params object[] args)
        {
            String strResult = string.Empty;
            strResult = Util.GetStringLanguageTable(ifactoryIndex);

            try
            {
                if(!string.IsNullOrEmpty(strResult))
                {
                    string text = string.Format(strResult, args);
                    return text;
                }
            }
            catch(FormatException)
            {
            }

            return strResult;
        }
    }
}
