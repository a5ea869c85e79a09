/*
 * Loads a battle scene as a chain of coroutines, one per eLoadState value, where each stage ends
 * by starting the next one through _UpdateProgress. The collect stages walk scene spawners, placed
 * objects and room players, adding asset bundle names to a set and factory items to a queue.
 * LoadBundles loads those bundles, LoadUI instantiates the game UI hidden, and LoadResources runs
 * OnLoad on every queued item before spawning each player's character, weapons, skills and
 * controller. Initialize must run first, because it resolves the managers every stage uses and
 * starts the first stage. Prepares locks Core.Process, Complete unlocks it, and Destroy stops the
 * chain and shows the UI again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Interfaces;
using Assets.Scripts.Scenes;
using Assets.Scripts.Utility;
using Assets.Scripts.User;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.InGame;

public class LoadingInGame : Presenter, IInitializer
{
    #region [ FIELDS ]
    /// <summary>
    /// Filled with Enum.GetValues(typeof(eLoadState)), which returns the values sorted by their
    /// numbers, so stages run from Prepares (50) to Complete (101); _stateIndex is the index of the
    /// next stage to start.
    /// </summary>
    private Array _enumerates;
    private int _stateIndex;

    /// <summary>
    /// Bundle names gathered by the collect stages; because it is a set, a bundle shared by several
    /// items is loaded only once in LoadBundles.
    /// </summary>
    private HashSet<string> _bundleInfos = new HashSet<string>();
    /// <summary>
    /// Factory items whose OnLoad runs in LoadResources, in the order they were collected. No
    /// duplicate check is made here, so OnLoad runs once per enqueue.
    /// </summary>
    private Queue<dfFactoryItemBase> _scripts = new Queue<dfFactoryItemBase>();
    #endregion

    #region [ CONSTRUCTOR ]
    public LoadingInGame() { }
    #endregion

    #region [ PROPERTIES ]
    /// <summary>
    /// _UpdateProgress sets _state to Complete just before the Complete coroutine starts, so this
    /// is already true in the frame where Core.Process is unlocked.
    /// </summary>
    public bool LoadCompleted { get { return _state.Equals(eLoadState.Complete); } }

    /// <summary>
    /// Initialize overwrites this with the first enum value before any stage runs.
    /// </summary>
    private eLoadState _state = eLoadState.Prepares;
    private GameRegistry Registry { get; set; }
    private InGameScene IngameScene { get; set; }
    private ResourceManager ResourceManager { get; set; }
    private GameFactory GameFactory { get; set; }
    private SFManager SfManager { get; set; }
    private InGameManager IngameManager { get; set; }
    private GameInfo GameInfo { get; set; }
    private GameEffect GameEffect { get; set; }
    #endregion


    #region [ METHODS ]
    /// <summary>
    /// Shows the GameUI again, since LoadUI leaves it inactive. It then stops every stage coroutine
    /// and destroys this object. Unity's Destroy takes effect at the end of the frame, so the calls
    /// after it still run.
    /// </summary>
    public void Destroy()
    {
        if (null != GameInfo && null != GameInfo.currentUI)
        {
            GameInfo.currentUI.gameObject.SetActive(true);
        }

        StopAllCoroutines();
        UnityEngine.Object.Destroy(gameObject);
        if (false == Util.IsGameEngineDev())
        {
            GlobalUI.instance.CompulsionDeActivePopup();
        }
        UIUtil.ShowLoadingUI(false);
    }

    /// <summary>
    /// Resolves every manager the stages use and starts the first stage. Core.ScenePresenter must
    /// be an InGameScene: otherwise the as-cast yields null and reading IngameManager throws.
    /// </summary>
    public void Initialize()
    {
        Registry = Core.Singleton.Get<GameRegistry>();
        IngameScene = Core.ScenePresenter as InGameScene;
        ResourceManager = Core.Presenter.Get<ResourceManager>();
        GameFactory = Core.Presenter.Get<GameFactory>();
        SfManager = Core.Presenter.Get<SFManager>();
        IngameManager = IngameScene.IngameManager;
        GameEffect = IngameScene.IngameEffect;
        GameInfo = IngameManager.InGameInfo;

        _enumerates = Enum.GetValues(typeof(eLoadState));
        // Takes index 0 (Prepares) and leaves _stateIndex at 1. StartCoroutine by string looks up
        // a method with that exact name on this class, so each eLoadState name must match one of
        // the coroutines below.
        _state = (eLoadState)_enumerates.GetValue(_stateIndex++);
        StartCoroutine(_state.ToString());
    }
    #endregion  

    #region [[ {[ ~ LOAD ~ ]} ]]


    /// <summary>
    /// Sends the current state's number to the loading UI as progress (for example, 80 after
    /// LoadBundles), waits one frame, then starts the next stage and waits for it. Each stage is
    /// therefore nested inside the previous one, and the first coroutine finishes only after
    /// Complete. Once Complete is running, _stateIndex equals the 8 enum values, so the break ends
    /// the chain and Complete's own 101 is never sent.
    /// </summary>
    private IEnumerator _UpdateProgress()
    {
        if (_stateIndex >= _enumerates.Length)
        {
            yield break;
        }

        UIUtil.ProgressLoadingUI((int)_state);
        yield return null;

        _state = (eLoadState)_enumerates.GetValue(_stateIndex++);
        yield return StartCoroutine(_state.ToString());
    }

    private IEnumerator Prepares()
    {
        // The lock is held through every stage and released only in Complete.
        Core.Process.Lock();

        // Runs before the collect stages because they use FindObjectsOfType, which returns only
        // active objects. DestroyImmediate removes the other modes' level branches at once, so
        // their spawners and objects contribute nothing.
        Set_Initial_Level();
        yield return StartCoroutine(_UpdateProgress());
    }
    
    /// <summary>
    /// For every ActorSpawner in the scene, an item box entry contributes only itself. A monster
    /// entry contributes itself, the net package weapon of each weapon in its default inventory,
    /// and each skill in SkillIndices. An entry with a null factoryItem leaves actorInfo null and
    /// is skipped.
    /// </summary>
    private IEnumerator CollectMonsters()
    {
        var spawners = UnityEngine.Object.FindObjectsOfType<ActorSpawner>();

        foreach (ActorSpawner gameactorspawner in spawners)
        {
            if(gameactorspawner == null)
            {
                continue;
            }

            for(int i=0; i<gameactorspawner.spawninfos.Length; i++)
            {
                dfMonsterInfo actorInfo = null;

                if (gameactorspawner.spawninfos[i].factoryItem != null)
                {
                    // Exact type comparison: a subclass of dfGameItemBoxInfo is not treated as a
                    // box and falls through to the dfMonsterInfo cast.
                    if (typeof(dfGameItemBoxInfo) == gameactorspawner.spawninfos[i].factoryItem.GetType())
                    {
                        dfGameItemBoxInfo boxInfo = null;
                        if (gameactorspawner.spawninfos[i].factoryItem != null)
                        {
                            boxInfo = (dfGameItemBoxInfo)gameactorspawner.spawninfos[i].factoryItem;
                            boxInfo.CollectBundleInfos(ref _bundleInfos);
                            _scripts.Enqueue(boxInfo);
                        }
                        continue;
                    }
                    else
                    {
                        actorInfo = gameactorspawner.spawninfos[i].factoryItem as dfMonsterInfo;
                    }
                }

                // A spawn entry that is neither an item box nor a monster is skipped, and the
                // remaining entries are still collected.
                if (actorInfo == null)
                {
                    continue;
                }

                actorInfo.CollectBundleInfos(ref _bundleInfos);
                _scripts.Enqueue(actorInfo);

                ActorInventoryInfo[] invenInfos = actorInfo.GetDefaultInventory();
                if(invenInfos != null)
                {
                    for(int j=0; j<invenInfos.Length; j++)
                    {
                        // Fills factoryItemBase when it has not been set up yet, so the weapon
                        // type test below can see it.
                        if(invenInfos[j].factoryItemBase == null)
                        {
                            invenInfos[j].SetupFactoryItem();
                        }

                        if(invenInfos[j].factoryItemBase is dfWeaponInfo)
                        {
                            dfWeaponInfo weaponInfo = invenInfos[j].factoryItemBase as dfWeaponInfo;
                            // A direct cast, so an item found for netPackageID that is not a
                            // dfWeaponInfo throws, while a missing item gives null and is skipped.
                            dfWeaponInfo packageWeaponInfo = (dfWeaponInfo)GameFactory.GetNetPackageItem( weaponInfo.netPackageID );
                            if( packageWeaponInfo != null)
                            {
                                packageWeaponInfo.CollectBundleInfos( ref _bundleInfos);
                                _scripts.Enqueue( packageWeaponInfo );
                            }
                        }
                    }
                }
                
                for(int j=0; j<actorInfo.SkillIndices.Length; j++)
                {
                    int skillIndex = actorInfo.SkillIndices[j];
                    // Skill indices without a factory item are skipped.
                    dfSkillInfo defaultSkillInfo = GameFactory.GetFactoryItem<dfSkillInfo>(skillIndex);
                    if( defaultSkillInfo == null )
                    {
                        continue;
                    }

                    defaultSkillInfo.CollectBundleInfos( ref _bundleInfos );
                    _scripts.Enqueue( defaultSkillInfo );
                }

            } 
        }//foreach (ActorSpawner gameactorspawner in spawners)

        yield return StartCoroutine(_UpdateProgress());
    }

    /// <summary>
    /// Collects data from every active InteractiveObject and from each GameActor that carries a
    /// FactoryLinkerForPlaced. SetInfo is called before Info is read. _LoadLevel later finds the
    /// same objects again to call Setup.
    /// </summary>
    private IEnumerator CollectLevels()
    {
        InteractiveObject[] objects = UnityEngine.Object.FindObjectsOfType<InteractiveObject>();
        for (int i = 0; i != objects.Length; ++i)
        {
            if (objects[i] != null)
            {
                objects[i].SetInfo();
                objects[i].Info.CollectBundleInfos(ref _bundleInfos);
                _scripts.Enqueue(objects[i].Info);
            }
        }

        GameActor[] actors = UnityEngine.Object.FindObjectsOfType( typeof(GameActor) ) as GameActor[];
        for (int i = 0; i < actors.Length; ++i)
        {
            FactoryLinkerForPlaced GLR = actors[i].gameObject.GetComponent<FactoryLinkerForPlaced>();
            if(GLR != null)
            {
                // The linker receives both collections by ref and adds its own bundle names and
                // items.
                GLR.CollectBundleInfos( ref _bundleInfos , ref _scripts);
            }
        }

        yield return StartCoroutine(_UpdateProgress());
    }

    /// <summary>
    /// For each room player with a character item code, collects the character, each equipped
    /// weapon with its gun skill, and the item skills in equip slot 0. EquippedWeapon is read
    /// without a null check for every player that passes the first test.
    /// </summary>
    private IEnumerator CollectCharacters()
    {
        for (int i = 0; i != Registry.BattleRoom.Players.Count; ++i)
        {
            Player player = Registry.BattleRoom.Players[i];
            if (player == null || player.CharInven == null || player.CharInven.itemcode == null)
            {
                continue;
            }

            dfCharacterInfo factory = Util.ItemCodeToFactoryItem<dfCharacterInfo>(player.CharInven.itemcode);
            if (factory == null)
            {
                continue;
            }

            factory.CollectBundleInfos( ref _bundleInfos);
            _scripts.Enqueue( factory );

            for (int j = 0; j != player.EquippedWeapon.Length; ++j)
            {
                dfWeaponInfo weaponInfo = Util.ItemCodeToFactoryItem<dfWeaponInfo>( player.EquippedWeapon[j].itemcode);
                if (weaponInfo != null)
                {
                    weaponInfo.CollectBundleInfos( ref _bundleInfos);
                    _scripts.Enqueue( weaponInfo );

                    if(weaponInfo.gunSkillInfo != null)
                    {
                        dfSkillInfo skillInfo = GameFactory.GetFactoryItem<dfSkillInfo>(weaponInfo.gunSkillInfo.skillFactoryIndex);
                        if( skillInfo != null )
                        {
                            skillInfo.CollectBundleInfos( ref _bundleInfos );
                            _scripts.Enqueue( skillInfo );
                        }
                    }
                }
            }

            EquipItemSkill skillInfoList = player.EquipData.GetItemSkillData(0);
            if (skillInfoList != null)
            {
                //널이 아닌경우 Bundle 리스트에 추가
                if (skillInfoList.skill_index_01 != 0)
                {
                    dfSkillInfo skillInfo = GameFactory.GetFactoryItem<dfSkillInfo>(skillInfoList.skill_index_01);
                    if (skillInfo != null)
                    {
                        skillInfo.CollectBundleInfos( ref _bundleInfos );
                        _scripts.Enqueue( skillInfo );
                    }
                }
                if (skillInfoList.skill_index_02 != 0)
                {
                    dfSkillInfo skillInfo = GameFactory.GetFactoryItem<dfSkillInfo>(skillInfoList.skill_index_02);
                    if (skillInfo != null)
                    {
                        skillInfo.CollectBundleInfos( ref _bundleInfos );
                        _scripts.Enqueue( skillInfo );
                    }
                }
                if (skillInfoList.skill_index_03 != 0)
                {
                    dfSkillInfo skillInfo = GameFactory.GetFactoryItem<dfSkillInfo>(skillInfoList.skill_index_03);
                    if (skillInfo != null)
                    {
                        skillInfo.CollectBundleInfos( ref _bundleInfos );
                        _scripts.Enqueue( skillInfo );
                    }
                }
            }
        }

        yield return StartCoroutine(_UpdateProgress());
    }

    /// <summary>
    /// Runs only when asset bundles are in use; otherwise the stage just advances. The three fixed
    /// bundles are loaded first because LoadUI and _LoadLevel later read "InGame", "SND_Effect" and
    /// "FX_MaterialImpact" by name. The collected bundles then load one at a time, in the set's
    /// enumeration order.
    /// </summary>
    private IEnumerator LoadBundles()
    {
        if (ResourceManager.UseAssetBundle)
        {
            yield return StartCoroutine(ResourceManager.LoadAssetBundle("InGame"));
            yield return StartCoroutine(ResourceManager.LoadAssetBundle(eSoundCategory.SND_Effect.ToString()));
            yield return StartCoroutine(ResourceManager.LoadAssetBundle("FX_MaterialImpact"));

            foreach (string name in _bundleInfos)
            {
                yield return StartCoroutine(ResourceManager.LoadAssetBundle(name));
            }
        }

        yield return StartCoroutine(_UpdateProgress());
    }

    /// <summary>
    /// Must run before LoadResources: _SpawnPlayerActor writes to GameUI.instance for the local
    /// player.
    /// </summary>
    private IEnumerator LoadUI()
    {
        GameObject clone = null;
        // Gets the GameUI prefab from the "InGame" resources; Instantiate makes the scene copy
        // that GameInfo keeps.
        GameObject ui = ResourceManager.Get("InGame", "GameUI", ResourceManager.ResourceCategory.UI, typeof(GameObject)) as GameObject;

        clone = UnityEngine.MonoBehaviour.Instantiate(ui) as GameObject;
        GameInfo.currentUI = clone.GetComponent<GameUI>();

        //ingame에서 강퇴된 경우를 위해 UI는 나중에 다시 활성화 할 수 있도록 한다.
        GameInfo.currentUI.gameObject.SetActive(false);

        yield return StartCoroutine(_UpdateProgress());
    }

    /// <summary>
    /// Level objects are prepared for the host first. Every queued item then gets OnLoad in enqueue
    /// order, which leaves the queue empty. Only after that are the level set up and the characters
    /// spawned, which use those loaded items.
    /// </summary>
    private IEnumerator LoadResources()
    {
        GameInfo.PrepareLevelObjects(Registry.HostID);

        while (_scripts.Count != 0)
        {
            dfFactoryItemBase item = _scripts.Dequeue();
            item.OnLoad();
        }

        _LoadLevel();
        _LoadCharacters();

        yield return StartCoroutine(_UpdateProgress());
    }
    
    /// <summary>
    /// Releasing the lock is the last work of the load; the _UpdateProgress call only ends the
    /// chain.
    /// </summary>
    private IEnumerator Complete()
    {
        Core.Process.Unlock();
        yield return StartCoroutine(_UpdateProgress());
    }

    /// <summary>
    /// Calls Setup on every active InteractiveObject with the room's average level, then gives
    /// GameEffect the hit effect and hit sound prefabs from the fixed bundles loaded first in
    /// LoadBundles.
    /// </summary>
    private void _LoadLevel()
    {
        InteractiveObject[] objects = UnityEngine.Object.FindObjectsOfType<InteractiveObject>();
        for (int i = 0; i != objects.Length; ++i)
        {
            if (objects[i] != null)
            {
                objects[i].Setup(Registry.BattleRoom.AverageLevel);
            }
        }

        GameObject hitEffects = ResourceManager.Get("FX_MaterialImpact", "FX_HitEffects", ResourceManager.ResourceCategory.Effects, typeof(GameObject)) as GameObject;
        GameObject hitSounds = ResourceManager.Get("SND_Effect", "SND_HitSounds", ResourceManager.ResourceCategory.Sounds, typeof(GameObject)) as GameObject;

        GameEffect.Setup(hitEffects, hitSounds);
    }

    /// <summary>
    /// The local player is created first and, through the reference comparison, only once, even
    /// though it also appears in Players.
    /// </summary>
    private void _LoadCharacters()
    {
        _LoadCharacter(Registry.MyPlayer);

        for (int i = 0; i != Registry.BattleRoom.Players.Count; ++i)
        {
            if (Registry.MyPlayer != Registry.BattleRoom.Players[i])
            {
                _LoadCharacter(Registry.BattleRoom.Players[i]);
            }
        }
    }

    /// <summary>
    /// Spawns the player's character, then picks a controller. Single play: an AI player gets
    /// MercenaryInput and is flagged as mercenary controlled, and any other player gets
    /// PlayerInput. Multi play: AI gives AIInput, the local player gives PlayerInput, and everyone
    /// else gives NetInput. If no CharacterHuman was produced, including when the spawn failed, no
    /// controller is attached.
    /// </summary>
    private void _LoadCharacter(Player player)
    {
        uint hostid = Registry.BattleRoom.HostID;
        _CreateGameCharacter(player, hostid);

        CharacterHuman characterHuman = player.GameCharacter as CharacterHuman;
        if (characterHuman == null)
        {
            return;
        }
        characterHuman.userSlotType = player.SlotType;
        characterHuman.playerSeatIndex = player.SeatIndex;

        InGameScene.ControllerType type;
        if (Util.IsSinglePlay())
        {
            if (player.IsAI) // AI mode
            {
                type = InGameScene.ControllerType.MercenaryInput;
                characterHuman.bMercenaryAIControlled = true;
            }
            else // single mode
            {
                type = InGameScene.ControllerType.PlayerInput;
            }
        }
        else // multi mode
        {
            if (player.IsAI) // AI mode
            {
                type = InGameScene.ControllerType.AIInput;
            }
            else if (Registry.MyPlayer == player)
            {
                type = InGameScene.ControllerType.PlayerInput;
            }
            else
            {
                type = InGameScene.ControllerType.NetInput;
            }
        }

        _SetController(player, type);
    }

    /// <summary>
    /// Spawns the character, then looks it up in the actor map by iActorID and accepts it only if
    /// the registered actor is a GameCharacter or subclass; otherwise player.GameCharacter is not
    /// assigned. The local player gets Mine status, becomes Registry.MyCharacter, and gets a follow
    /// camera and a vibration component when their prefabs exist. Other players get an HP bar, AI
    /// or Opponent status, and in PVP their starting HP from CharInven.hp.
    /// </summary>
    private void _CreateGameCharacter(Player player, uint hostid)
    {
        bool ismyplayer = Registry.MyPlayer == player;
        GameCharacter GC = _SpawnPlayerActor(player, hostid, ismyplayer);
        if (GC != null)
        {
            GameActor gameActor = GameInfo.GetActor(GC.iActorID);
            if (gameActor == null || gameActor.IsSameOrSubClass(typeof( GameCharacter), gameActor.GetType()) == false)
            {
                Debug.LogWarning("invalid actor [PlayerPossessActor]" + GC.iActorID);
                return;
            }

            player.GameCharacter = (GameCharacter)gameActor;

            if (ismyplayer)
            {
                GC.GamePlayerStatus = ePlayerStatus.Mine;
                Registry.MyCharacter = GC;

                if (null != GameInfo.gameCameraPrefab)
                {
                    GameObject camerapref = (GameObject)MonoBehaviour.Instantiate(GameInfo.gameCameraPrefab, GC.position, GC.rotation);
                    if (camerapref != null)
                    {
                        GameInfo.currentGameCamera = camerapref.GetComponent<GameCamera>();
                        if (null != GameInfo.currentGameCamera)
                        {
                            GameInfo.currentGameCamera.SetViewTarget(GC.transform);
                        }
                    }
                }

                if (null != GameInfo.vibrationPrefab)
                {
                    GameObject vibrationObj = (GameObject)MonoBehaviour.Instantiate(GameInfo.vibrationPrefab);
                    if (vibrationObj != null)
                    {
                        GameInfo.vibrationComp = vibrationObj.GetComponent<SF_Vibration>();
                        if (null != GameInfo.vibrationComp)
                        {
                            GameInfo.vibrationComp.InitialVibration();
                        }
                    }
                }
            }
            else
            {
                string nickname = player.NickName;

                if( player.IsMercenary)
                {
                    // Mercenaries show their character name from the factory instead of the player
                    // nickname, looked up through the GameCharacter assigned above.
                    dfCharacterInfo charInfo = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfCharacterInfo>(player.GameCharacter.iFactoryIndex);
				    nickname = charInfo.strCharacterName;
                }

                bool isMyTeam = GC.IsMyPlayerTeam();
                GC.InitHpUI(nickname, isMyTeam);
                if (player.IsAI)
                {
                    GC.GamePlayerStatus = ePlayerStatus.AI;
                }
                else
                {
                    GC.GamePlayerStatus = ePlayerStatus.Opponent;
                }

                // 시작 체력 세팅
                if (Util.IsPVPModePlay())
                {
                    GC.InitHealth(player.CharInven.hp);
                }
            }
        }
        else
        {
            Debug.LogError("Failed Spawn player character actor ");
        }
    }

    /// <summary>
    /// 여러개의 액터(캐릭터, 무기 등)를 생성하여, 플레이어 캐릭터 액터가 조종하도록 제어권을 변경한다.
    /// </summary>
    /// <returns> 플레이어가 조종하는 최상위 액터를 반환</returns>
    public GameCharacter _SpawnPlayerActor(Player player, uint hostUID, bool bOwnerIsMyPlayer)
    {
        if (player == null || player.CharInven == null || player.CharInven.itemcode == null)
        {
            Debug.LogError("Invalid charater item code [can't find factory]");
            return null;
        }

        dfCharacterInfo factory = Util.ItemCodeToFactoryItem<dfCharacterInfo>(player.CharInven.itemcode);
        if (factory == null)
        {
            Debug.LogError("Invalid charater item code [can't find factory] " + player.CharInven.itemcode);
            return null;
        }
        
        int teamID = player.TeamID;

        //4인 플레이에서 시작 위치 결정.
        Transform t = null;
        Vector3 spawnPos = Vector3.zero;
        Quaternion spawnRot = Quaternion.identity;

        PlayerStart spawnPoint = null;

        // In multi play, the start point is chosen by team and seat, with team 0 used for
        // individual play. If that finds nothing, it falls back to FindPlayerStart by team and
        // slot type. With no start point at all, the actor spawns at the origin with identity
        // rotation.
        if (Util.IsMultiPlay())
        {
            int spawnTeamID = teamID;
            if (Util.IsIndividualPlay())
            {
                // 개인전일 경우에는 등록되어 있는 0번팀의 스타트 포인트 사용
                spawnTeamID = 0;
            }
            spawnPoint = GameInfo.FindPlayerStart_MultiPlayGameStart(spawnTeamID, player.SeatIndex);
        }

        if (null == spawnPoint)
        {
            spawnPoint = GameInfo.FindPlayerStart(teamID , player.SlotType);
        }

        if (spawnPoint != null)
        {
            t = spawnPoint.transform;
            spawnPos = t.position;
            spawnRot = t.rotation;
        }

        // A direct cast, so a factory that creates an actor that is not a GameCharacter throws
        // rather than returning null.
        GameCharacter gameCharacter = (GameCharacter)_SpawnActor(player.SeatInfo.PlayerActorID, -1, player.NetID, teamID, player.CharInven.level, player.Level, factory, spawnPos, spawnRot);
        if (gameCharacter == null)
        {
            Debug.LogError("Can't Instatiate player controlled actor " + player.CharInven.itemcode);
            return null;
        }

        int characterLevel = player.CharInven.level;
        // With helper_f set to 'Y', only the character's own skills are added. Item skills, weapon
        // level recalculation, gun skills, the skill start calls and the nickname apply only in
        // the else branch.
        if (player.EquipData.helper_f == 'Y')
        {
            gameCharacter.AddSkills(factory.SkillIndices, characterLevel);
            gameCharacter.InitSkill();
        }
        else
        {
            List<int> itemskillIndexlist = new List<int>();
            List<int> itemskillCountlist = new List<int>();
            List<long> itemskillIsnlist = new List<long>();
            if (bOwnerIsMyPlayer)
            {
                GameUI.instance.SkillSlotInit();
            }

            //ItemSlot에 저장된 아이템 스킬 정보를 준비
            EquipItemSkill skillInfo = player.EquipData.GetItemSkillData(0);
            if (skillInfo != null)
            {
                if (bOwnerIsMyPlayer)
                {
                    GameUI.instance.SetSkillSlot(skillInfo);
                }

                // Only the first two item-skill slots become character skills here. Index, count
                // and ISN are added together, so the three lists stay aligned by position.
                itemskillIndexlist.Add(skillInfo.skill_index_01);
                itemskillCountlist.Add((int)skillInfo.skill_count_01);
                itemskillIsnlist.Add(skillInfo.skill_isn_01);

                itemskillIndexlist.Add(skillInfo.skill_index_02);
                itemskillCountlist.Add((int)skillInfo.skill_count_02);
                itemskillIsnlist.Add(skillInfo.skill_isn_02);

                //인벤토리에서 아이템을 사용 확정
                if (bOwnerIsMyPlayer)
                {
                    // Consumes one use of each item skill with a count above 0, only for the local
                    // player.
                    if (skillInfo.skill_count_01 > 0)
                    {
                        Core.Presenter.Get<SFManager>().UseItem(skillInfo.skill_isn_01, 1);
                    }

                    if (skillInfo.skill_count_02 > 0)
                    {
                        Core.Presenter.Get<SFManager>().UseItem(skillInfo.skill_isn_02, 1);
                    }
                }

            }

            //레벨 변환
            for(int i=0;i<player.EquippedWeapon.Length; ++i)
            {
                dfWeaponInfo weaponInfo = Util.ItemCodeToFactoryItem<dfWeaponInfo>(player.EquippedWeapon[i].itemcode);

                if( weaponInfo == null )
                {
                    Debug.LogError( "Invalid weapon item code [can't find factory] " + player.EquippedWeapon[i].itemcode );
                    continue;
                }

                // Writes the level derived from the weapon's exp and exp type back into
                // EquippedWeapon, so the weapon spawn below uses it as inv.level. In the helper
                // branch the stored level is used unchanged.
                player.EquippedWeapon[i].level = SfManager.GetLevelFromExp( weaponInfo.eExpType, player.EquippedWeapon[i].exp ) ;
            }
            
            // Item skills are added before the character's own skills, with their counts and ISNs.
            gameCharacter.AddSkills(itemskillIndexlist.ToArray(), characterLevel, itemskillCountlist.ToArray(), itemskillIsnlist.ToArray());
            gameCharacter.AddSkills( factory.SkillIndices, characterLevel );

            gameCharacter.AddGunSkills( player.EquippedWeapon );

            //AddSkills후에 InitSkills
            gameCharacter.InitSkill();
            // Each of the character's own factory skills is then started by its index with true.
            for( int i=0; i<factory.SkillIndices.Length; ++i )
            {
                gameCharacter.skillManager.StartSkillbySkillFactoryIndex( factory.SkillIndices[i], true);
            }

            gameCharacter.Nickname = player.NickName;
        }

        //Weapon는 임시데이터 추가하지 않음. 실제 무기 생성할 때 추가.
        Weapon firstWeapon = null;
        for (int slotIndex = 0; slotIndex < player.EquippedWeapon.Length; ++slotIndex)
        {
            WeaponInven inv = player.EquippedWeapon[slotIndex];
            dfWeaponInfo weaponInfo = Util.ItemCodeToFactoryItem<dfWeaponInfo>(inv.itemcode);
            if (weaponInfo == null)
            {
                Debug.LogError("Invalid weapon item code [can't find factory] " + inv.itemcode);
                continue;
            }

            if (bOwnerIsMyPlayer)
            {
                // The UI slot comes from the loop index, and weapon slot 0 becomes the current
                // weapon index.
                GameUI.instance.SetWeaponSlot((EWeaponSlot)slotIndex, weaponInfo.WeaponName, slotIndex, weaponInfo.iFactoryIndex);
                if (slotIndex == 0)
                {
                    GameUI.instance.iCurrentWeaponIndex = int.Parse(weaponInfo.iFactoryIndex.ToString());
                }
            }

            // Each slot gets its own actor ID from the seat, and starPoint is 0. A null result or
            // a non-Weapon actor is not added to the inventory.
            GameActor actor = _SpawnActor
                (
                    player.SeatInfo.EquipActorID(slotIndex), 
                    player.SeatInfo.PlayerActorID, 
                    player.NetID, 
                    teamID, 
                    inv.level, 
                    0, 
                    weaponInfo,
                    spawnPos, 
                    spawnRot
                );

            //Equiping Weapon
            if (actor != null && actor.IsSameOrSubClass(typeof(Weapon)))
            {
                Weapon weapon = actor as Weapon;
                if (weapon && actor)
                {
                    // Every spawned weapon is given eWeaponSlot Primary; its position in the UI
                    // comes from slotIndex above.
                    weapon.eWeaponSlot = EWeaponSlot.Primary;
                    weapon.bMyWeapon = bOwnerIsMyPlayer;

                    gameCharacter.InventoryManager.AddToInventory(weapon);

                    int i = 0;
                    // Pairs partsInfo entries with the part levels a to e by position. A null part
                    // still uses up a level, so later parts keep their own level. For example,
                    // parts [P0, null, P2] with levels {3,1,4,…} give P0 at 3, null, then P2 at 4.
                    // Once the five levels run out, further parts get null.
                    int[] partLevel = {inv.part.a_level,inv.part.b_level,inv.part.c_level,inv.part.d_level,inv.part.e_level};
                    IEnumerator partLevelIt = partLevel.GetEnumerator();
                    WeaponPart[] parts = new WeaponPart[5];
                    foreach (dfWeaponPartInfo part in weaponInfo.partsInfo)
                    {
                        if(part == null)
                        {
                            parts[i] = null;
                            partLevelIt.MoveNext();
                            ++i;
                            continue;
                        }

                        if(!partLevelIt.MoveNext())
                        {
                            parts[i] = null;
                            ++i;
                            continue;
                        }

                        parts[i] = new WeaponPart(part, (int)partLevelIt.Current) ;
                        ++i;
                    }

                    // The first weapon that spawns successfully is put into use; every later one
                    // is only equipped.
                    if (firstWeapon == null)
                    {
                        firstWeapon = weapon;

                        // 기본 무기 장착
                        firstWeapon.Equip(EEquipState.Use);
                    }
                    else
                    {
                        weapon.Equip(EEquipState.Equip);
                    }
                }
            }
        }

        // Health is initialised after all skills and weapons are attached. For a non-local PVP
        // player, _CreateGameCharacter then sets it again from CharInven.hp.
        gameCharacter.InitHealth();

        return gameCharacter;
    }

    /// <summary>
    /// An actorID of -1 is replaced with a new unique ID from the local player's seat. The actor is
    /// registered in the map before the owner lookup, so an owner must have been spawned earlier,
    /// as the character is before its weapons. If the owner is missing, iOwnerActorID is reset to
    /// -1. A team is set only when teamID indexes teamInfos: with 2 teams, a teamID of 2 leaves the
    /// actor without a team. The default inventory is applied when the actor has an
    /// InventoryManager, and PostSpawned runs last.
    /// </summary>
    private GameActor _SpawnActor(int actorID, int ownerID, uint netID, int teamID, int Level, int starPoint, IActorSpawnInterface actorSpawnInterface, Vector3 spawnPos, Quaternion spawnRot)
    {
        if (actorSpawnInterface.Equals(null))
        {
            return null;
        }

        if (actorID == -1)
        {
            actorID = Registry.MyPlayer.SeatInfo.MakeUniqueID();
        }

        GameActor gameActor = actorSpawnInterface.Create(actorID, ownerID, netID, Level, starPoint, spawnPos, spawnRot);
        if (gameActor != null)
        {
            GameInfo.AddToActosMap(actorID, gameActor);

            if (ownerID != -1)
            {
                GameActor ownerActor = GameInfo.GetActor(ownerID);
                if (ownerActor != null)
                {
                    gameActor.OwnerActor = ownerActor;
                }
                else
                {
                    gameActor.iOwnerActorID = -1;
                    gameActor.OwnerActor = null;
                }
            }

            gameActor.RecalcStatus();

            if (teamID >= 0 && teamID < GameInfo.teamInfos.Length)
            {
                // 전체 팀 중 특정 팀 번호를 찾아서 액터에 넣어주는 구조임.
                gameActor.SetTeam(GameInfo.teamInfos[teamID]);
            }

            ActorInventoryInfo[] defaultInventory = actorSpawnInterface.GetDefaultInventory();
            if (defaultInventory != null)
            {
                InventoryManager inventory = gameActor.GetComponent<InventoryManager>();
                if (inventory != null)
                {
                    inventory.ApplyActorInventory(defaultInventory);
                }
            }

            gameActor.PostSpawned();
        }

        return gameActor;
    }

    /// <summary>
    /// Creates a new GameObject holding the controller for the given type, sets it as the
    /// character's Controller, parents it under the character, possesses the character, and creates
    /// its GameInput, which is flagged for the AI types. type must be one of the four handled
    /// cases, or controller stays null and the following lines throw. Returns false only when the
    /// player has no GameCharacter.
    /// </summary>
    private bool _SetController(Player player, InGameScene.ControllerType type)
    {
        if (player.GameCharacter == null)
        {
            Debug.LogError("GameCharacter 미생성");
            return false;
        }

        Controller controller = null;
        bool bIsAIController = false;

        switch (type)
        {
            case InGameScene.ControllerType.PlayerInput:
                {
                    GameObject GO = new GameObject("PlayerInputController");
                    controller = (PlayerController)GO.AddComponent<PlayerController>();
                }
                break;

            case InGameScene.ControllerType.AIInput:
                {
                    GameObject GO = new GameObject("AIInputController");
                    controller = (MercenaryAIController)GO.AddComponent<MercenaryAIController>();
                    bIsAIController = true;
                }
                break;

            // Uses the same controller class as AIInput but marks it MERCENARY_AI and sets Hold.
            case InGameScene.ControllerType.MercenaryInput:
                {
                    GameObject GO = new GameObject("AIInputController");
                    MercenaryAIController MAC = (MercenaryAIController)GO.AddComponent<MercenaryAIController>();
                    MAC.aiControllerType = AIControllerType.MERCENARY_AI;
                    MAC.Hold = true;
                    controller = MAC;
                    bIsAIController = true;
                }
                break;

            case InGameScene.ControllerType.NetInput:
                {
                    GameObject GO = new GameObject("NetInputController");
                    controller = (NetController)GO.AddComponent<NetController>();
                }
                break;
        }

        player.GameCharacter.Controller = controller;
        controller.enabled = true;
        controller.transform.parent = player.GameCharacter.transform;
        controller.Possess(player.GameCharacter);
        player.GameCharacter.GameInput = GameEngine.instance.CreateGameInput(controller.gameObject, bIsAIController);

        switch (type)
        {
            case InGameScene.ControllerType.AIInput:
            case InGameScene.ControllerType.MercenaryInput:
                {
                    // This cast holds because both AI cases above attach a MercenaryAIController.
                    MercenaryAIController aicontroller = (MercenaryAIController)player.GameCharacter.Controller;
                    aicontroller.InitialCommandControl();
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Finds the level root under either name, then for every mode from Training to Result looks
    /// for a child with either prefix. It activates the current mode's child and destroys the
    /// others at once. The empty catch swallows any exception, such as a missing root, so loading
    /// continues with the level as it was.
    /// </summary>
    private void Set_Initial_Level()
    {
        try
        {
            //초기 레벨 설정. 레벨은 기본으로 펼쳐놓고 관리하기 때문에 이렇게 한다.
            eModeType currModeType = Util.GetCurrModeInfo().modeType;
            GameObject InitialLevel = GameObject.Find("Initial_Level");
            if(InitialLevel == null)
            {
                InitialLevel = GameObject.Find("_Initial_Level");
            }

            for(eModeType i = eModeType.Training; i<= eModeType.Result; ++i)
            {
                Transform childModelType = InitialLevel.transform.Find("_Initial_Level_" + i.ToString());
                if(childModelType == null)
                {
                    childModelType = InitialLevel.transform.Find("Initial_Level_" + i.ToString());
                }

                if(childModelType != null)
                {
                    if(i == currModeType)
                    {
                        childModelType.gameObject.SetActive(true);
                    }
                    else
                    {
                        DestroyImmediate(childModelType.gameObject);
                    }
                }
            }
        }
        catch
        {

        }
    }
    #endregion


    /// <summary>
    /// Each number is also the progress value sent to the loading UI, and each name must match a
    /// coroutine method in this class. Enum.GetValues sorts by number, so these numbers also fix
    /// the stage order.
    /// </summary>
    public enum eLoadState
    {
        Prepares = 50,
        CollectMonsters = 55,
        CollectLevels = 60,
        CollectCharacters = 70,
        LoadBundles = 80,
        LoadUI = 90,
        LoadResources = 100,
        Complete = 101
    }
}
