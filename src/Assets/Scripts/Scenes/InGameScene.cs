/*
 * Runs the in-game scene of a match: it builds the scene's managers, waits for loading, picks the
 * game mode and starts play locally or on a server's signal. Each frame, Update drains queued TCP
 * packets and routes each command ID to a handler that updates players, actors, triggers and
 * timers. The spawn methods create actors through a factory interface and register them in the
 * shared game info. When a match ends, the result coroutine saves play data, requests rewards and
 * shows the result page after a fixed delay. Registry.IsMultiGamePlayStart is the shared flag that
 * gates packet handling.
 */
namespace Assets.Scripts.Scenes
{
    using Assets.Scripts.Cores;
    using Assets.Scripts.Cores.Apps;
    using Assets.Scripts.Cores.Commands;
    using Assets.Scripts.Cores.Networks;
    using Assets.Scripts.Cores.Scenes;
    using Assets.Scripts.Cores.Sounds;
    using Assets.Scripts.Sound;
    using Assets.Scripts.GameNetwork;
    using Assets.Scripts.InGame;
    using Assets.Scripts.InGame.Mode;
    using Assets.Scripts.User;
    using Assets.Scripts.Utility;
    using CodeStage.AntiCheat.ObscuredTypes;
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Scene controller for a match. Initialize must run before Update does any work, because it
    /// resumes Core.Process and starts the coroutine that sets the game mode.
    /// </summary>
    public class InGameScene : BaseScene
    {
        /// <summary>
        /// Single handler registered by RegistEventListener for the GameEnd, PauseRemainTime and
        /// ResumeRemainTime actor events.
        /// </summary>
        private GameActorEventHandler _actorEventHandler;
        /// <summary>
        /// Active game mode, chosen in _SetMode after loading completes; it stays null until then,
        /// so packet handlers that use it depend on loading having finished.
        /// </summary>
        private Assets.Scripts.InGame.Mode.Mode _mode;
        private Assets.Scripts.InGame.InGameManager _ingameManager;
        /// <summary>
        /// Game info of the InGameManager, cached in Initialize; it holds the actor map and the
        /// team table used when spawning.
        /// </summary>
        private GameInfo _gameinfo;
        private SoundManager _sm;
        public AmbienceSound _AmbSound;
        private UserTokenChecker _UserTokenChecker;
        /// <summary>
        /// Actor ID of the trigger polled by _OnUpdateCoopGameTriggerCheck; values of zero or below
        /// turn the poll off.
        /// </summary>
        public int CoopTriggerCheckActorID;
        /// <summary>
        /// Seconds gathered toward the next trigger poll; it resets to zero each time it passes 15.
        /// </summary>
        public float CoopTriggerCheckAccumTime;

        /// <summary>
        /// Makes sure _GameEndNotice builds the reward data and starts the result coroutine once,
        /// even if the end notice arrives more than once.
        /// </summary>
        private bool isReceiveGameEndNotice;

        // Methods
        public override void Release()
        {
            // Base cleanup runs first, and then the shared registry is cleared so the next scene
            // starts from empty registry state.
            base.Release();
            Registry.Reset();
        }

        public override void Initialize()
        {
            // Order matters here: the InGameManager is added and the presenter initialized before
            // InGameInfo is read, and LoadingInGame must exist before _StartGame begins polling
            // it.
            base.Initialize();
            this._ingameManager = Element.Presenter.Add<Assets.Scripts.InGame.InGameManager>(base.gameObject);
            Element.Presenter.Initialize();
            this._gameinfo = Element.Presenter.Get<Assets.Scripts.InGame.InGameManager>().InGameInfo;
            this.IngameEffect = Element.Presenter.Add<GameEffect>(base.transform);
            this.isReceiveGameEndNotice = false;
            Element.Presenter.Add<LoadingInGame>(base.transform);
            Element.Presenter.Initialize();
            // The coroutine waits until LoadingInGame reports completion, so the mode is not set
            // up during this call.
            base.StartCoroutine(this._StartGame());
            this._sm = Core.Presenter.Get<SoundManager>();
            if (this._sm != null)
            {
                this._sm.ObjectSoundMgr.Load();
            }
            if (this._sm != null)
            {
                // Effect sounds stay muted while loading; _StartGame turns them back on together
                // with BGM once loading finishes.
                this._sm.OnEffectSound(false);
            }
            this._AmbSound = Element.Presenter.Add<AmbienceSound>(base.transform);
            this.UISound = Element.Presenter.Add<UISound>(base.transform);
            this._UserTokenChecker = base.gameObject.AddComponent<UserTokenChecker>();
            // The token check coroutine runs on this scene's MonoBehaviour, so it stops when the
            // scene object goes away.
            base.StartCoroutine(this._UserTokenChecker.Start_UserTokenChecker());
            // Update only processes packets while Core.Process is enabled, so this resume is what
            // turns on message handling.
            Core.Process.Resume();
            Core.Singleton.Get<Option>().ResetGraphic();
            Core.Presenter.Get<UI_BeforeLoadBundle>().End_LoadWaitUI();
            Core.Singleton.Get<Option>().SetSceneFog(RenderSettings.fog);
            Registry.prevGuestNick = string.Empty;
            // The disconnect watcher starts only for real server play: multiplay that is neither
            // the engine dev mode nor the not-connected mode.
            if ((Util.IsMultiPlay() && !Util.IsGameEngineDev()) && !Util.IsNotConnectPlay())
            {
                base.StartCoroutine(this.OnNetworkDisconnected());
            }
        }

        protected override void Update()
        {
            // When Core.Process is paused, packets stay queued until a later frame.
            if (Core.Process.Enable)
            {
                this._ProcessTCPMessage();
            }
        }

        /// <summary>
        /// Reads a whisper's sender name, message, type and net ID, then replies with command
        /// 0x7d5, writing back the sender name and a fixed marker string. The type and net ID are
        /// read only to move past them.
        /// </summary>
        private void _ChatWhisperAct_InGame(Packet packet)
        {
            string name = string.Empty;
            string str2 = string.Empty;
            ushort msgType = 0;
            uint netID = 0;
            packet.Read(ref name);
            packet.Read(ref str2);
            packet.Read(ref msgType);
            packet.Read(ref netID);
            Packet packetForSend = Net.TCP.GetPacketForSend();
            packetForSend.Write(name);
            string msg = "_INGAME_WHISPER_";
            packetForSend.Write(msg);
            Net.TCP.SendPacket(0x7d5);
        }

        /// <summary>
        /// Reads an on/off flag and a user name, in that order, and passes them to the game UI if
        /// it exists.
        /// </summary>
        private void _NG_PLAY_VOICE_ON_OFF_NOTICE(Packet packet)
        {
            Debug.Log("____________________ Ingame Voiec Recv _____________________");
            bool isOn = false;
            packet.Read(ref isOn);
            string name = string.Empty;
            packet.Read(ref name);
            if (GameUI.instance != null)
            {
                GameUI.instance.VoiecOnOff(isOn, name);
            }
        }

        /// <summary>
        /// Routes a relayed message from one player. The packet starts with the sender's net ID and
        /// a sub-command. Sub-commands of 0x2710 (10000) or more go to the peer-to-peer broadcast
        /// handler; lower ones go to the sender character's NetController.
        /// </summary>
        private void _GameBroadcastNotice(Packet packet)
        {
            uint netID = 0;
            packet.Read(ref netID);
            Player player = Registry.BattleRoom.GetPlayer(netID);
            ushort num2 = 0;
            packet.Read(ref num2);
            // For example, sub-command 10005 goes to NetUtil.ProcessRecv_P2P_Broadcast, while
            // sub-command 12 falls through to controller processing.
            if (num2 >= 0x2710)
            {
                if (player != null)
                {
                    NetUtil.ProcessRecv_P2P_Broadcast(player, num2, packet);
                }
            }
            else
            {
                // Messages whose net ID matches the master lobby slot are dropped before any
                // controller sees them.
                if (Registry.GetLobbyPlayer(UserSlotType.Master).NetID == netID)
                {
                    return;
                }
                if (player != null)
                {
                    // Escaped characters or players without a character ignore further movement or
                    // state data.
                    if ((player.GameCharacter == null) || player.GameCharacter.IsEscaped)
                    {
                        return;
                    }
                    ((NetController)player.GameCharacter.Controller).ProcessData(num2, packet);
                }
                else
                {
                    // When no room player has this net ID, the net ID is tried as an actor ID in
                    // the game info, which covers actors that are not player characters; the cast
                    // to NetController assumes such an actor is network-driven.
                    GameCharacter actor = this.IngameManager.InGameInfo.GetActor((int)netID) as GameCharacter;
                    if (actor != null)
                    {
                        ((NetController)actor.Controller).ProcessData(num2, packet);
                    }
                }
            }
        }

        /// <summary>
        /// Shared spawn path for the SpawnActor overloads. It creates the actor through the spawn
        /// interface, registers it, resolves its owner, recalculates its status, assigns its team,
        /// applies the default inventory and finally calls PostSpawned. It returns null when
        /// creation fails.
        /// </summary>
        private GameActor _SpawnActor(int actorID, int ownerID, uint netID, int teamID, int Level, int starPoint, IActorSpawnInterface actorSpawnInterface, Vector3 spawnpos, Quaternion spawnrot)
        {
            if (actorSpawnInterface.Equals(null))
            {
                return null;
            }
            // An ID of -1 asks for a fresh ID from the local player's seat, so callers can spawn
            // without choosing an ID.
            if (actorID == -1)
            {
                actorID = Registry.MyPlayer.SeatInfo.MakeUniqueID();
            }
            GameActor actor = actorSpawnInterface.Create(actorID, ownerID, netID, Level, starPoint, spawnpos, spawnrot);
            if (actor != null)
            {
                // The actor is added to the map before the owner lookup, so later spawns can name
                // it as their owner.
                this._gameinfo.AddToActosMap(actorID, actor);
                if (ownerID != -1)
                {
                    GameActor actor2 = this._gameinfo.GetActor(ownerID);
                    if (actor2 != null)
                    {
                        actor.OwnerActor = actor2;
                    }
                    else
                    {
                        // An owner ID that does not resolve is cleared on the actor, so it never
                        // keeps a dangling owner reference.
                        actor.iOwnerActorID = -1;
                        actor.OwnerActor = null;
                    }
                }
                actor.RecalcStatus();
                // In PVP, summoned drones take their owner's team and are then detached from the
                // owner. For example, a drone owned by a team 1 character gets team 1 and has no
                // owner afterward.
                if (Util.IsPVPModePlay() && (actor is GameCharacter))
                {
                    GameCharacter character = (GameCharacter)actor;
                    if ((character.Controller != null) && (character.Controller is SummonDroneAIController))
                    {
                        if (actor.OwnerActor != null)
                        {
                            teamID = actor.OwnerActor.GetTeamID();
                        }
                        actor.OwnerActor = null;
                        actor.iOwnerActorID = -1;
                    }
                }
                // Team IDs outside the team table, including -1, leave the actor without a team.
                if ((teamID >= 0) && (teamID < this._gameinfo.teamInfos.Length))
                {
                    actor.SetTeam(this._gameinfo.teamInfos[teamID]);
                }
                ActorInventoryInfo[] defaultInventory = actorSpawnInterface.GetDefaultInventory();
                if (defaultInventory != null)
                {
                    InventoryManager component = actor.GetComponent<InventoryManager>();
                    if (component != null)
                    {
                        component.ApplyActorInventory(defaultInventory);
                    }
                }
                // PostSpawned runs last, after the team and inventory are set.
                actor.PostSpawned();
                return actor;
            }
            return actor;
        }

        /// <summary>
        /// Answers the server's alive check (0x33) by sending the local player's net ID with
        /// command 0x32; nothing is sent outside multiplay or before the local player exists.
        /// </summary>
        private void _ProcessAliveCheckAck(Packet packet)
        {
            if (Util.IsMultiPlay())
            {
                Packet packetForSend = Net.TCP.GetPacketForSend();
                Player myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
                if (myPlayer != null)
                {
                    packetForSend.Write((uint)myPlayer.NetID);
                    Net.TCP.SendPacket(0x32);
                }
            }
        }

        private void _ProcessAliveExceptReq()
        {
        }

        /// <summary>
        /// Forwards server-sourced state for a player to that player's NetController; the data
        /// after the net ID is left for ProcessDataFromServer to read.
        /// </summary>
        private void _ProcessDataFromServer(Packet packet)
        {
            uint netID = 0;
            packet.Read(ref netID);
            Player player = Registry.BattleRoom.GetPlayer(netID);
            if (player != null)
            {
                NetController controller = (NetController)player.GameCharacter.Controller;
                controller.ProcessDataFromServer(packet);
            }
        }

        /// <summary>
        /// Reads an object unique ID, a trigger ID and a third value, and calls Explosion on every
        /// interactive object in the scene whose uniqueID matches.
        /// </summary>
        private void _ProcessExplosionInteractiveObjectNotice(Packet packet)
        {
            uint num = 0;
            packet.Read(ref num);
            uint triggerID = 0;
            packet.Read(ref triggerID);
            uint num3 = 0;
            packet.Read(ref num3);
            // FindObjectsOfType searches the whole scene on each notice, so the cost grows with
            // the number of objects.
            Assets.Scripts.InGame.InteractiveObject[] objArray = (Assets.Scripts.InGame.InteractiveObject[])UnityEngine.Object.FindObjectsOfType(typeof(Assets.Scripts.InGame.InteractiveObject));
            for (int i = 0; i != objArray.Length; i++)
            {
                if ((objArray[i] != null) && (objArray[i].uniqueID == ((int)num)))
                {
                    objArray[i].Explosion((int)triggerID, num3);
                }
            }
        }

        /// <summary>
        /// Only reads the one-byte result; the acknowledgement has no other effect here.
        /// </summary>
        private void _ProcessGameItemBoxGetAck(Packet packet)
        {
            byte num = 0;
            packet.Read(ref num);
        }

        /// <summary>
        /// Reads a value and an actor ID, then passes the value to every GameTrigger whose iActorID
        /// matches, so several triggers can share one actor ID.
        /// </summary>
        private void _ProcessGameItemBoxSpawnNotice(Packet packet)
        {
            uint num = 0;
            int actorID = 0;
            packet.Read(ref num);
            packet.Read(ref actorID);
            GameTrigger[] triggerArray = (GameTrigger[])UnityEngine.Object.FindObjectsOfType(typeof(GameTrigger));
            foreach (GameTrigger trigger in triggerArray)
            {
                if (trigger.iActorID == actorID)
                {
                    trigger.OnNoticeSpawnGameItemBox(num);
                }
            }
        }

        private void _ProcessHpRecoverAck(Packet packet)
        {
            byte num = 0;
            packet.Read(ref num);
        }

        /// <summary>
        /// Ends the latency measurement started elsewhere on GameNet and stores the measured
        /// latency on the local character.
        /// </summary>
        private void _ProcessLatencyAck()
        {
            GameNet net = Core.Singleton.Get<GameNet>();
            net.CheckLatency_End();
            Player myPlayer = Core.Singleton.Get<GameRegistry>().MyPlayer;
            if (myPlayer != null)
            {
                myPlayer.GameCharacter.InGameNetworkLatency = net.Latency;
            }
        }

        /// <summary>
        /// The server sends the remaining time in milliseconds and it is converted to seconds, so
        /// 90500 becomes 90.5. Notices that arrive before play starts are ignored.
        /// </summary>
        private void _ProcessPlayRemainTimeNotice(Packet packet)
        {
            if (Util.IsMultiPlay() && Registry.IsMultiGamePlayStart)
            {
                uint num = 0;
                packet.Read(ref num);
                this._mode.Time.SyncTime(((float)num) / 1000f);
            }
        }

        /// <summary>
        /// Both IDs default to uint.MaxValue, and the game mode decides how the respawn is applied.
        /// </summary>
        private void _ProcessRespawnNotice(Packet packet)
        {
            uint netID = uint.MaxValue;
            uint num2 = uint.MaxValue;
            packet.Read(ref netID);
            packet.Read(ref num2);
            Debug.Log("리스폰 유저 " + netID + " " + num2);
            this._mode.RespawnCharacter(netID, num2);
        }

        /// <summary>
        /// Creates a child "Mode" object under the scene and adds the mode component matching the
        /// play type. The checks run in order: demolition, training, individual, then team.
        /// </summary>
        private void _SetMode()
        {
            GameObject target = new GameObject("Mode");
            target.transform.parent = base.transform;
            if (Util.IsDemolitionModePlay())
            {
                this._mode = target.AddComponent<DemolitionMode>();
            }
            else if (Util.IsTrainingModePlay())
            {
                this._mode = target.AddComponent<TrainingMode>();
            }
            else if (Util.IsIndividualPlay())
            {
                this._mode = target.AddComponent<Versus1on1Mode>();
            }
            else if (Util.IsTeamPlay())
            {
                this._mode = target.AddComponent<Versus3on3Mode>();
            }
            // Registers a time condition set to the configured play time; when it expires, the
            // mode's CallbackTimeover runs.
            this._mode.AddTimeCondition<Assets.Scripts.InGame.Mode.Mode.TimeCondition>(new Assets.Scripts.InGame.Mode.Mode.TimeCondition(Registry.ModeInfo.GamePlayTime, new Assets.Scripts.InGame.Mode.Mode.TimeCondition.EventTimeOver(this._mode.CallbackTimeover)));
            // The mode's Initialize is called only after the time condition is attached.
            this._InitGameUI();
        }

        /// <summary>
        /// Starts the delayed quit coroutine by name, so the coroutine's name must stay in sync
        /// with this string.
        /// </summary>
        public void SpeedHackDetectedApplicationQuit()
        {
            this.StartCoroutine("_SpeedHackDetectedApplicationQuit");
        }

        private IEnumerator _SpeedHackDetectedApplicationQuit()
        {
            // The two-second wait comes before the error log and Application.Quit.
            yield return new WaitForSeconds(2f);
            Debug.LogError("InGameScene._SpeedHackDetectedApplicationQuit()");
            Application.Quit();
        }

        /// <summary>
        /// Loading sequence: it waits frame by frame for LoadingInGame, destroys it, sets the mode,
        /// marks the scene loaded and turns sound back on, then starts play in a way that depends
        /// on the play type.
        /// </summary>
        private IEnumerator _StartGame()
        {
            LoadingInGame loading = Element.Presenter.Get<LoadingInGame>();
            while (loading.LoadCompleted.Equals(false))
            {
                yield return null;
            }
            loading.Destroy();
            this._SetMode();
            base.LoadComplete();
            if (this._sm != null)
            {
                this._sm.OnEffectSound(true);
                this._sm.OnBGMSound(true);
            }
            // Engine dev and training modes start play after a one-second delay; connected
            // multiplay instead waits for the server's start packet (0x12).
            if (Util.IsGameEngineDev())
            {
                yield return new WaitForSeconds(1f);
                Registry.IsMultiGamePlayStart = true;
                this._mode.GameStart();
            }
            else if (Util.IsMultiPlay())
            {
                // Not-connected multiplay starts locally. Except in bot deathmatch, the local
                // character gets 500 health and all others get 160.
                if (Util.IsNotConnectPlay())
                {
                    yield return new WaitForSeconds(1f);
                    BattleRoom battleRoom = Core.Singleton.Get<GameRegistry>().BattleRoom;
                    if (!Util.IsBotDeathMatch())
                    {
                        for (int i = 0; i < battleRoom.Players.Count; i++)
                        {
                            if ((battleRoom.Players[i] != null) && (battleRoom.Players[i].GameCharacter != null))
                            {
                                if (battleRoom.Players[i].GameCharacter.IsMyPlayerActor())
                                {
                                    battleRoom.Players[i].GameCharacter.InitHealth(500f);
                                }
                                else
                                {
                                    battleRoom.Players[i].GameCharacter.InitHealth(160f);
                                }
                            }
                        }
                    }
                    Registry.IsMultiGamePlayStart = true;
                    this._mode.GameStart();
                }
                else
                {
                    // Connected multiplay keeps the start flag false, so _ProcessTCPMessage only
                    // takes the pre-start commands. After four seconds it sends the local health
                    // with command 0x10; play begins when packet 0x12 arrives.
                    Registry.IsMultiGamePlayStart = false;
                    GameUI.instance.UIWnd_ShowSimpleNotice(true, Util.GetStringLanguageTable(0x1bd0), float.MaxValue, float.MaxValue);
                    yield return new WaitForSeconds(4f);
                    Packet packet = Net.TCP.GetPacketForSend();
                    packet.Write((float)Registry.MyPlayer.GameCharacter.fHealth_s);
                    Net.TCP.SendPacket(0x10);
                }
            }
            else if (Util.IsTrainingModePlay())
            {
                yield return new WaitForSeconds(1f);
                Registry.IsMultiGamePlayStart = true;
                GameUI.instance.UIWnd_ShowSimpleNotice(false, string.Empty, float.MaxValue, float.MaxValue);
                this._mode.GameStart();
            }
        }

        /// <summary>
        /// Builds demolition-mode rewards from local data instead of a server packet. It fills a
        /// one-element result array with the local kill, death and assist counts and starts result
        /// processing at index 0.
        /// </summary>
        public void ProcessGameResult_DemolitionMode(byte winTeam)
        {
            CharacterHuman myCharacter = Core.Singleton.Get<GameRegistry>().MyCharacter as CharacterHuman;
            SFManager mgr = Core.Presenter.Get<SFManager>();
            mgr.InGameRewardData = new GameRewardData();
            mgr.InGameRewardData.winTeamID = winTeam;
            mgr.InGameRewardData.isWin = Util.IsWinTeam((ETeam)winTeam);
            mgr.InGameRewardData.gameResult = new sGameResult[1];
            mgr.InGameRewardData.gameResult[0].kill = (byte)myCharacter.kill;
            mgr.InGameRewardData.gameResult[0].death = (byte)myCharacter.death;
            mgr.InGameRewardData.gameResult[0].assist = (byte)myCharacter.assist;
            this.StartCoroutine(this._ProcessGameResult(0, false, true));
        }

        /// <summary>
        /// Turns the outcome into the clear-rate code that is saved and sent: 0x3e6 (998) when
        /// paused, 0 for Lose, 1 for Win, 2 for Draw, and 0 for any other result.
        /// </summary>
        public int GetClearRate(bool bGamePause)
        {
            if (bGamePause)
            {
                return 0x3e6;
            }
            if (this._mode.GameResult == eResult.Lose)
            {
                return 0;
            }
            if (this._mode.GameResult == eResult.Win)
            {
                return 1;
            }
            if (this._mode.GameResult == eResult.Draw)
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Handles the server's end-of-game notice for every mode except demolition, which builds
        /// its rewards in ProcessGameResult_DemolitionMode.
        /// </summary>
        private void _GameEndNotice(Packet packet)
        {
            if (!Util.IsDemolitionModePlay())
            {
                if (!this.isReceiveGameEndNotice)
                {
                    this.isReceiveGameEndNotice = true;
                    SFManager mgr = Core.Presenter.Get<SFManager>();
                    mgr.InGameRewardData = new GameRewardData();
                    GameRewardData inGameRewardData = mgr.InGameRewardData;
                    // Packet layout: the win team ID, the user count, and then for each user a net
                    // ID, kills, deaths and one more byte that is read only to move past it.
                    packet.Read(ref inGameRewardData.winTeamID);
                    // The win flag compares the winning team directly with the local player's team
                    // ID.
                    inGameRewardData.isWin = inGameRewardData.winTeamID == Registry.MyPlayer.TeamID;
                    packet.Read(ref inGameRewardData.userCount);
                    inGameRewardData.gameResult = new sGameResult[inGameRewardData.userCount];
                    uint netID = 0;
                    int roomPosIndex = 0;
                    Player player = null;
                    for (int i = 0; i != inGameRewardData.userCount; i++)
                    {
                        packet.Read(ref netID);
                        player = Registry.BattleRoom.GetPlayer(netID);
                        if (player != null)
                        {
                            inGameRewardData.gameResult[i].nickname = player.NickName;
                            inGameRewardData.gameResult[i].teamID = player.TeamID;
                            if (player.NetID == Registry.MyPlayer.NetID)
                            {
                                // Records which row belongs to the local player; if the local
                                // player is not found, index 0 is used.
                                roomPosIndex = i;
                            }
                        }
                        packet.Read(ref inGameRewardData.gameResult[i].kill);
                        packet.Read(ref inGameRewardData.gameResult[i].death);
                        byte num3 = 0;
                        packet.Read(ref num3);
                        CharacterHuman human = (player != null) ? (player.GameCharacter as CharacterHuman) : null;
                        if (human != null)
                        {
                            // Assists come from the local CharacterHuman because the packet
                            // carries none; rows for unknown players keep zero assists.
                            inGameRewardData.gameResult[i].assist = (byte)human.assist;
                        }
                    }
                    // AI and local input are stopped before the end effect and result processing,
                    // so nothing changes the state during result submission.
                    Util.PauseAllAI();
                    Util.EnableMyPlayerInput(false);
                    GameUI.instance.OnGameEnd_PlayEffect(null, new Vector3(), 3f, true);
                    this.StartCoroutine(this._ProcessGameResult(roomPosIndex, false, true));
                }
            }
        }

        /// <summary>
        /// Marks the leaving player's human character as escaped; _GameBroadcastNotice then ignores
        /// further data for it.
        /// </summary>
        private void _GameExitNotice(Packet packet)
        {
            uint netID = 0;
            packet.Read(ref netID);
            Player player = Registry.BattleRoom.GetPlayer(netID);
            if (player != null)
            {
                CharacterHuman actor = player.GameCharacter as CharacterHuman;
                if (actor != null)
                {
                    actor.OnEscape();
                }
            }
        }

        /// <summary>
        /// Sets the new host. Outside coop mode, it then reads a count followed by one state record
        /// per player and applies each record's health and movement state.
        /// </summary>
        private void _GameHostNotice(Packet packet)
        {
            uint hostNetID = 0;
            packet.Read(ref hostNetID);
            Registry.BattleRoom.SetHost(hostNetID);
            if (!Util.IsCoopModePlay())
            {
                byte num4 = 0;
                packet.Read(ref num4);
                uint num = 0;
                float num2 = 0f;
                byte num3 = 0;
                int actorID = 0;
                Player player = null;
                EMovingState none = EMovingState.None;
                NetStateParam param = new NetStateParam();
                for (int i = 0; i != num4; i++)
                {
                    packet.Read(ref num);
                    packet.Read(ref num2);
                    packet.Read(ref num3);
                    packet.Read(ref actorID);
                    // One NetStateParam is reused for every record, so each iteration overwrites
                    // the previous record's values before applying them.
                    packet.Read(ref param.vecVar1);
                    packet.Read(ref param.rotVar1);
                    packet.Read(ref param.floatVar1);
                    // All fields are read before the player lookup, which keeps the packet
                    // position aligned even when a record's player is unknown.
                    none = (EMovingState)num3;
                    param.actorVar1 = this.IngameManager.InGameInfo.GetActor(actorID);
                    player = Registry.BattleRoom.GetPlayer(num);
                    if (player != null)
                    {
                        player.GameCharacter.fHealth_s = num2;
                        player.GameCharacter.ChangeMovingByNet(none, param);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a player's net ID and starting health and applies the health once that player's
        /// character exists.
        /// </summary>
        private void _GameLoadCompleteNotice(Packet packet)
        {
            uint num = 0;
            packet.Read(ref num);
            float health = 0f;
            packet.Read(ref health);
            BattleRoom battleRoom = Core.Singleton.Get<GameRegistry>().BattleRoom;
            Player player = battleRoom.GetPlayer(num);
            if ((player != null) && (player.GameCharacter != null))
            {
                player.GameCharacter.InitHealth(health);
            }
        }

        /// <summary>
        /// A byte of 0x63 (99) means a draw; otherwise the local team wins when the byte equals its
        /// team ID. For example, with team ID 1, a byte of 1 gives Win and a byte of 0 gives Lose.
        /// </summary>
        private void _GameRoundEndNotice(Packet packet)
        {
            byte num = 0xff;
            packet.Read(ref num);
            this._mode._GameEnd(num.Equals(0x63) ? eResult.Draw : (Registry.MyPlayer.TeamID.Equals((int)num) ? eResult.Win : eResult.Lose));
        }

        private void _InitGameUI()
        {
            if (this._mode != null)
            {
                this._mode.Initialize();
            }
        }

        /// <summary>
        /// Returns the character inventory serial number for a lobby slot, or 0 when the slot has
        /// no player.
        /// </summary>
        private long _GetMercenaryISN(UserSlotType type)
        {
            LobbyPlayer lobbyPlayer = Registry.GetLobbyPlayer(type);
            return ((lobbyPlayer == null) ? 0 : lobbyPlayer.CharacterInvenData.isn);
        }

        private ObscuredInt GetAddGold_forGameResult()
        {
            return Registry.MyPlayer.Report.GetAddGolds();
        }

        /// <summary>
        /// Aid points: in team play, a win gives 50, a draw 0x26 (38) and a loss 0x19 (25).
        /// Otherwise the ranking sets the points, from 60 for first down by 5 per place to 15 for
        /// tenth; any other ranking gives 0.
        /// </summary>
        private ObscuredInt GetAidPoint_forGameResult(eResult gameResult, int ranking)
        {
            ObscuredInt num = 0;
            if (Util.IsTeamPlay())
            {
                if (gameResult == eResult.Win)
                {
                    return 50;
                }
                if (gameResult == eResult.Draw)
                {
                    return 0x26;
                }
                if (gameResult == eResult.Lose)
                {
                    return 0x19;
                }
                return num;
            }
            if (ranking == 1)
            {
                return 60;
            }
            if (ranking == 2)
            {
                return 0x37;
            }
            if (ranking == 3)
            {
                return 50;
            }
            if (ranking == 4)
            {
                return 0x2d;
            }
            if (ranking == 5)
            {
                return 40;
            }
            if (ranking == 6)
            {
                return 0x23;
            }
            if (ranking == 7)
            {
                return 30;
            }
            if (ranking == 8)
            {
                return 0x19;
            }
            if (ranking == 9)
            {
                return 20;
            }
            if (ranking == 10)
            {
                return 15;
            }
            return num;
        }

        /// <summary>
        /// Clears the start flag, which stops most packet handling, and stops coroutines on all
        /// boss and monster controllers. A paused PVP game also runs the result coroutine, which
        /// returns at once when paused.
        /// </summary>
        public void EndBattle(bool bGamePause, bool bTimeOver, bool bAllDeath)
        {
            Registry.IsMultiGamePlayStart = false;
            GameActor[] actorArray = this._gameinfo.AllBoss();
            GameActor[] actorArray2 = this._gameinfo.AllMonsters();
            for (int i = 0; i < actorArray.Length; i++)
            {
                GameCharacter character = actorArray[i] as GameCharacter;
                if ((character != null) && (character.Controller != null))
                {
                    character.Controller.StopAllCoroutines();
                }
            }
            for (int j = 0; j < actorArray2.Length; j++)
            {
                GameCharacter character2 = actorArray2[j] as GameCharacter;
                if ((character2 != null) && (character2.Controller != null))
                {
                    character2.Controller.StopAllCoroutines();
                }
            }
            if (Util.IsPVPModePlay() && bGamePause)
            {
                this.StartCoroutine(this._ProcessGameResult(0, true, true));
            }
        }

        public void OnTestAllPlayerKill()
        {
        }

        /// <summary>
        /// Creates a new handler on each call and registers it for three events; calling this again
        /// registers another handler.
        /// </summary>
        public void RegistEventListener()
        {
            this._actorEventHandler = new GameActorEventHandler();
            ActorEventListener.RegisterListener(EActorEvent.GameEnd, this._actorEventHandler);
            ActorEventListener.RegisterListener(EActorEvent.PauseRemainTime, this._actorEventHandler);
            ActorEventListener.RegisterListener(EActorEvent.ResumeRemainTime, this._actorEventHandler);
        }

        /// <summary>
        /// Overload taking a factory item. Null items and items that do not implement
        /// IActorSpawnInterface return null before any ID is generated.
        /// </summary>
        public GameActor SpawnActor(int actorID, int ownerID, uint netID, int teamID, int Level, int starPoint, dfFactoryItemBase factoryItem, Vector3 spawnpos, Quaternion spawnrot)
        {
            if (factoryItem == null)
            {
                return null;
            }
            if (!(factoryItem is IActorSpawnInterface))
            {
                return null;
            }
            if (actorID == -1)
            {
                actorID = Registry.MyPlayer.SeatInfo.MakeUniqueID();
            }
            return this._SpawnActor(actorID, ownerID, netID, teamID, Level, starPoint, (IActorSpawnInterface)factoryItem, spawnpos, spawnrot);
        }

        /// <summary>
        /// Overload that resolves the item from the game factory by package UID; unknown UIDs or
        /// items that cannot spawn return null.
        /// </summary>
        public GameActor SpawnActor(int actorID, int ownerID, uint netID, int teamID, int Level, int starPoint, NetPackageUIDType netPackageUID, Vector3 spawnpos, Quaternion spawnrot)
        {
            dfFactoryItemBase netPackageItem = Core.Presenter.Get<GameFactory>().GetNetPackageItem(netPackageUID);
            if (netPackageItem == null)
            {
                return null;
            }
            if (!(netPackageItem is IActorSpawnInterface))
            {
                return null;
            }
            return this._SpawnActor(actorID, ownerID, netID, teamID, Level, starPoint, (IActorSpawnInterface)netPackageItem, spawnpos, spawnrot);
        }

        /// <summary>
        /// Same spawn steps as _SpawnActor, plus a "Target" HP UI and an optional AI controller
        /// prefab. The prefab is instantiated at the actor's pose, takes control of the actor, is
        /// parented to it at local zero and starts its skills.
        /// </summary>
        public GameActor SpawnActorwithAI(int actorID, int ownerID, uint netID, int teamID, int Level, int starPoint, IActorSpawnInterface actorSpawnInterface, Vector3 spawnpos, Quaternion spawnrot, GameObject aiControllerPrefab)
        {
            if (actorSpawnInterface.Equals(null))
            {
                return null;
            }
            if (actorID == -1)
            {
                actorID = Registry.MyPlayer.SeatInfo.MakeUniqueID();
            }
            GameActor actor = actorSpawnInterface.Create(actorID, ownerID, netID, Level, starPoint, spawnpos, spawnrot);
            if (actor != null)
            {
                actor.InitHpUI("Target", false);
                if (aiControllerPrefab != null)
                {
                    if ((actor == null) || (aiControllerPrefab == null))
                    {
                        return null;
                    }
                    GameObject obj2 = UnityEngine.Object.Instantiate<GameObject>(aiControllerPrefab, actor.gameObject.transform.position, actor.gameObject.transform.rotation);
                    if (obj2 != null)
                    {
                        AIController component = obj2.GetComponent<AIController>();
                        if (component != null)
                        {
                            // The cast assumes actors spawned with an AI prefab are
                            // GameCharacters.
                            component.Possess((GameCharacter)actor);
                            obj2.transform.parent = actor.gameObject.transform;
                            obj2.transform.localPosition = Vector3.zero;
                            component.AISkillStart();
                        }
                    }
                }
                // The AI controller is attached before registration and status recalculation, so
                // the PVP drone check below sees the controller that was just attached.
                this._gameinfo.AddToActosMap(actorID, actor);
                if (ownerID != -1)
                {
                    GameActor actor2 = this._gameinfo.GetActor(ownerID);
                    if (actor2 != null)
                    {
                        actor.OwnerActor = actor2;
                    }
                    else
                    {
                        actor.iOwnerActorID = -1;
                        actor.OwnerActor = null;
                    }
                }
                actor.RecalcStatus();
                if (Util.IsPVPModePlay() && (actor is GameCharacter))
                {
                    GameCharacter character = (GameCharacter)actor;
                    if ((character.Controller != null) && (character.Controller is SummonDroneAIController))
                    {
                        if (actor.OwnerActor != null)
                        {
                            teamID = actor.OwnerActor.GetTeamID();
                        }
                        actor.OwnerActor = null;
                        actor.iOwnerActorID = -1;
                    }
                }
                if ((teamID >= 0) && (teamID < this._gameinfo.teamInfos.Length))
                {
                    actor.SetTeam(this._gameinfo.teamInfos[teamID]);
                }
                ActorInventoryInfo[] defaultInventory = actorSpawnInterface.GetDefaultInventory();
                if (defaultInventory != null)
                {
                    InventoryManager component = actor.GetComponent<InventoryManager>();
                    if (component != null)
                    {
                        component.ApplyActorInventory(defaultInventory);
                    }
                }
                actor.PostSpawned();
                return actor;
            }
            return actor;
        }

        /// <summary>
        /// Sends GameStart to every GameActor found in the scene and then to the global listeners.
        /// In the editor, actors that are inactive in the hierarchy are skipped.
        /// </summary>
        public void StartEvent()
        {
            ActorEvent param = new ActorEvent(EActorEvent.GameStart);
            GameActor[] actorArray = (GameActor[])UnityEngine.Object.FindObjectsOfType(typeof(GameActor));
            for (int i = 0; i < actorArray.Length; i++)
            {
                if (!(Application.isEditor && !actorArray[i].gameObject.activeInHierarchy))
                {
                    actorArray[i].OnActorEvent(param);
                }
            }
            ActorEventListener.OnActorEvent(param);
        }

        /// <summary>
        /// In training mode only, sets the training death event and then sends a Respawn actor
        /// event to scene actors and global listeners, in the same way as StartEvent.
        /// </summary>
        public void SetTrainingDeathEvent()
        {
            if (Util.IsTrainingModePlay() && (this._mode != null))
            {
                TrainingMode trainingMode = (TrainingMode)this._mode;
                if (trainingMode != null)
                {
                    trainingMode.SetTrainingDeathEvent();
                    ActorEvent param = new ActorEvent(EActorEvent.Respawn);
                    GameActor[] actorArray = (GameActor[])UnityEngine.Object.FindObjectsOfType(typeof(GameActor));
                    for (int i = 0; i < actorArray.Length; i++)
                    {
                        if (!(Application.isEditor && !actorArray[i].gameObject.activeInHierarchy))
                        {
                            actorArray[i].OnActorEvent(param);
                        }
                    }
                    ActorEventListener.OnActorEvent(param);
                }
            }
        }

        /// <summary>
        /// Shows the waiting UI, ends the battle in the InGameManager, then queues a transition to
        /// the lobby scene.
        /// </summary>
        public void Terminate()
        {
            string stringLanguageTable = Util.GetStringLanguageTable(0x273d);
            Core.Presenter.Get<UI_BeforeLoadBundle>().Start_LoadWaitUI(stringLanguageTable, false);
            Element.Presenter.Get<Assets.Scripts.InGame.InGameManager>().EndBattle();
            Core.PushCommand(new TransitionSceneCommand(Scene.Lobby.ToString()));
        }

        /// <summary>
        /// Result flow: it saves play data, reads hot time, requests the game result, updates the
        /// result window and shows the result page at least four seconds after the coroutine
        /// started. Each server call is waited on in order.
        /// </summary>
        private IEnumerator _ProcessGameResult(int myResultIndex, bool bGamePause, bool bShowResultUI = true)
        {
            Registry.IsMultiGamePlayStart = false;
            if (bGamePause)
            {
                // A paused game only clears the start flag; nothing is saved or requested.
                yield break;
            }
            // Start time of the four-second minimum; time spent in the server calls below counts
            // toward it.
            DateTime fadeoutTime = System.DateTime.Now;
            Registry.MyPlayer.Report.CheckAllAchievements();
            SFManager mgr = Core.Presenter.Get<SFManager>();
            GameRewardData result = mgr.InGameRewardData;
            GameSaveData obj = new GameSaveData();
            obj.usn = (long)Registry.User.USN;
            obj.char_itemcode = Registry.MyPlayer.CharInven.itemcode;
            obj.char_isn = Registry.MyPlayer.CharInven.isn;
            obj.arms_itemcode = Registry.MyPlayer.EquipData.a_itemcode;
            obj.arms_isn = (long)Registry.MyPlayer.EquipData.a_isn;
            obj.playtime = (int)this._mode.Time.Elapsed;
            // If the result array is missing or shorter than myResultIndex, the exception is
            // swallowed and kills, deaths and assists keep their default values.
            try
            {
                obj.kills = result.gameResult[myResultIndex].kill;
                obj.death = result.gameResult[myResultIndex].death;
                obj.assist = result.gameResult[myResultIndex].assist;
            }
            catch
            {
            }
            obj.headshot = (int)Registry.MyPlayer.Report.GetReport(dfAchievements.eType.Headshot);
            obj.head_hit = 0;
            obj.chest_hit = 0;
            obj.hit_count = 0;
            obj.game_type_index = Util.GetGameTypeIndex();
            obj.clear_rate = this.GetClearRate(bGamePause);
            obj.season_no = Core.Presenter.Get<SFManager>().iSeason_number;
            obj.pvp_team = Core.Singleton.Get<GameRegistry>().TeamID;
            obj.pvp_room_no = Core.Singleton.Get<GameRegistry>().GameRoomID;
            obj.pvp_logtype = 1;
            // The mode's result for aid points is read through the current scene presenter instead
            // of this instance's field.
            InGameScene ingame = Core.ScenePresenter as InGameScene;
            bool isSuccess = false;
            yield return this.StartCoroutine(mgr.SaveGamePlay(obj, delegate(bool bSuccess)
            {
                isSuccess = bSuccess;
            }));
            long m1_isn = this._GetMercenaryISN(UserSlotType.Mercenary1);
            long m2_isn = this._GetMercenaryISN(UserSlotType.Mercenary2);
            ObscuredInt win_lose = this.GetClearRate(bGamePause);
            ObscuredInt ranking = 1;
            ObscuredInt add_gold = this.GetAddGold_forGameResult();
            // In individual play, players are sorted by KDA and the local player's position
            // becomes the ranking; other modes keep ranking 1.
            if (Util.IsIndividualPlay())
            {
                if (Registry.BattleRoom != null)
                {
                    Registry.BattleRoom.SortPlayerByKDA();
                    ranking = Registry.MyPlayer.GameResultRanking;
                }
            }
            ObscuredInt aid_point = this.GetAidPoint_forGameResult(ingame.GameMode.GameResult, (int)ranking);
            ObscuredInt kill_count = (ObscuredInt)obj.kills;
            ObscuredInt assist_count = obj.assist;
            if (Registry.MyCharacter != null)
            {
                Registry.MyCharacter.StopSoundSF("Respawn");
            }
            mgr.SaveClearRate(obj.clear_rate);
            yield return this.StartCoroutine(mgr.Read_Hot_Time(delegate(bool bSuccess)
            {
            }));
            yield return this.StartCoroutine(mgr.RequestGameResult((long)Registry.User.USN, mgr.GamePlayID.gameplay_id, Util.GetGameTypeIndex(), Registry.User.lSelectedCharacterISN, m1_isn, m2_isn, false, (int)win_lose, (int)ranking, Registry.GameRoomID, string.Empty, string.Empty, string.Empty, string.Empty, (int)add_gold, (int)aid_point, (int)kill_count, (int)assist_count, delegate(bool bSuccess)
            {
                isSuccess = bSuccess;
            }));
            GameUI.instance.UIWnd_UpdateResultWnd(mgr.InGameRewardData);
            // Polls once per frame until four seconds have passed since fadeoutTime, then shows
            // the result page (when requested) and hides the game-over window.
            while (true)
            {
                TimeSpan ts = System.DateTime.Now - fadeoutTime;
                if (ts.TotalSeconds >= 4.0)
                {
                    if (bShowResultUI)
                    {
                        GameUI.instance.ShowResultPage(true, true);
                        GameUI.instance.UIWnd_ShowGameOver(false, eResult.None);
                    }
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Runs on non-host clients only. While a trigger ID is set, every time more than 15
        /// accumulated seconds pass, it fires that trigger's network condition with 0 and resets
        /// the timer.
        /// </summary>
        private void _OnUpdateCoopGameTriggerCheck()
        {
            if (!Util.IsHost() && (0 < this.CoopTriggerCheckActorID))
            {
                this.CoopTriggerCheckAccumTime += Time.deltaTime;
                if (this.CoopTriggerCheckAccumTime > 15f)
                {
                    GameTrigger actor = this.IngameManager.InGameInfo.GetActor(this.CoopTriggerCheckActorID) as GameTrigger;
                    if (actor != null)
                    {
                        actor.OnCondition_NetworkReceive(0);
                    }
                    this.CoopTriggerCheckAccumTime = 0f;
                }
            }
        }

        /// <summary>
        /// Drains all queued TCP packets each frame and routes each one by command ID; unknown IDs
        /// go to NetUtil.ProcessRecvPacket_Ingame.
        /// </summary>
        private void _ProcessTCPMessage()
        {
            if (base.Net != null)
            {
                Packet packet = null;
                while (base.Net.TCP.RecvPacket(out packet))
                {
                    // Before multiplay starts, only commands 0x11, 0x12, 0x17, 6 and 13 are
                    // handled; processing stops for this frame at the first packet outside that
                    // set.
                    if ((Util.IsMultiPlay() && !Registry.IsMultiGamePlayStart) && ((((packet.CommandID != 0x11) && (packet.CommandID != 0x12)) && (packet.CommandID != 0x17)) && ((packet.CommandID != 6) && (packet.CommandID != 13))))
                    {
                        return;
                    }
                    if (NetUtil.IsGameServerProtocol(packet.CommandID))
                    {
                        // Game-server protocol packets are logged by their enum name before
                        // dispatch.
                        SimpleLogWrite.GamePVPReceiveLog("PVPReceiveLog.txt", ((NGUSER_GAMESERVER_PROTOCOL)packet.CommandID).ToString());
                    }
                    switch (packet.CommandID)
                    {
                        case 6:
                            this._GameExitNotice(packet);
                            break;

                        case 7:
                            this._GameHostNotice(packet);
                            break;

                        case 13:
                            this._GameEndNotice(packet);
                            break;

                        case 0x11:
                            this._GameLoadCompleteNotice(packet);
                            break;

                        case 0x12:
                            // The server's start signal sets the shared start flag, hides the
                            // waiting notice and starts the mode, which opens packet handling for
                            // all commands.
                            Registry.IsMultiGamePlayStart = true;
                            GameUI.instance.UIWnd_ShowSimpleNotice(false, string.Empty, float.MaxValue, float.MaxValue);
                            this._mode.GameStart();
                            break;

                        case 0x15:
                            this._GameRoundEndNotice(packet);
                            break;

                        case 0x17:
                            this._GameBroadcastNotice(packet);
                            break;

                        case 0x1b:
                        case 0x1d:
                        case 30:
                        case 0x21:
                        case 0x23:
                        case 40:
                            this._ProcessDataFromServer(packet);
                            break;

                        case 0x27:
                            this._ProcessGameItemBoxGetAck(packet);
                            break;

                        case 0x2e:
                            this._ProcessHpRecoverAck(packet);
                            break;

                        case 0x30:
                            this._ProcessLatencyAck();
                            break;

                        case 0x1f:
                            this._ProcessRespawnNotice(packet);
                            break;

                        case 0x7d6:
                            this._ChatWhisperAct_InGame(packet);
                            break;

                        case 0x2a:
                            this._ProcessGameItemBoxSpawnNotice(packet);
                            break;

                        case 0x2c:
                            this._ProcessExplosionInteractiveObjectNotice(packet);
                            break;

                        case 0x31:
                            this._ProcessPlayRemainTimeNotice(packet);
                            break;

                        case 0x33:
                            this._ProcessAliveCheckAck(packet);
                            break;

                        case 0x37:
                            this._NG_PLAY_VOICE_ON_OFF_NOTICE(packet);
                            break;

                        default:
                            NetUtil.ProcessRecvPacket_Ingame(packet);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks once per second, after the scene starts, for a static server-disconnect flag or a
        /// lost TCP connection while the result window is not shown. When either holds, it clears
        /// the flag, shows the disconnect popup once and ends.
        /// </summary>
        private IEnumerator OnNetworkDisconnected()
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);
                bool disconnected = Util.IsMultiPlay() && !Net.TCP.IsConnected() && !GameUI.IsShowResultWnd();
                if (IsServerDisconnected || disconnected)
                {
                    IsServerDisconnected = false;
                    string stringLanguageTable = Util.GetStringLanguageTable(0x272b) + "\n" + Util.GetStringLanguageTable(0x272c);
                    Core.Presenter.Get<UI_BeforeLoadBundle>().Popup_NetworkDisconnected(stringLanguageTable);
                    yield break;
                }
            }
        }

        public Assets.Scripts.InGame.Mode.Mode GameMode
        {
            get
            {
                return this._mode;
            }
        }

        public Assets.Scripts.InGame.InGameManager IngameManager
        {
            get
            {
                return this._ingameManager;
            }
        }

        public GameEffect IngameEffect { get; private set; }

        /// <summary>
        /// Static flag that other code can set to make the watcher show the disconnect popup on its
        /// next check.
        /// </summary>
        public static bool IsServerDisconnected { get; set; }

        public enum ControllerType
        {
            PlayerInput,
            AIInput,
            NetInput,
            MercenaryInput
        }
    }
}
