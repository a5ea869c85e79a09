/*
 * A placeable actor that waits for an attached condition component to fire and then forwards one
 * shared actor event to a configured list of receivers. The static constructor scans every loaded
 * assembly once for concrete TriggerCondition subclasses tagged with TriggerConditionName,
 * building a name-to-type table and a matching string array. StartActor subscribes OnCondition to
 * the condition component. StartTrigger and EndTrigger start and stop its checking, and incoming
 * Activate, ActionControl and DeActivate events call them. In co-op play the host broadcasts each
 * firing over TCP, while other clients only record a pending check until
 * OnCondition_NetworkReceive replays the firing. Triggers named as item boxes pick one random
 * receiver, which outside engine-dev mode is delivered later through OnNoticeSpawnGameItemBox.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Scenes;

[GameActorUsage(ActorPlacable.Placable)]
public class GameTrigger : GameActor {

    /// <summary>
    /// Decides who gets the event: specific and bornFromSpawner use Receiver.receiverActor, players
    /// uses Receiver.teamID, and monsters and boss query the game info each time the trigger fires.
    /// </summary>
    [Serializable]
    public enum ETriggerEventReceiverType
    {
        specific,       //특정 Actor
        players,        //Teamstatus
        monsters,       //All Monsters
        boss,           //All Bosses
        bornFromSpawner
    }
  
    /// <summary>
    /// One routing entry of the receivers array; teamID is read only for the players type, where it
    /// is handed to BattleRoom.GetPlayers.
    /// </summary>
    [Serializable]
  public class Receiver{
        public ETriggerEventReceiverType eReceiverType;
        public GameActor receiverActor;
        public int teamID = -1;
    }

    /// <summary>
    /// Pairs a condition's display name with its Type so a name picked from ConditionStrings can be
    /// turned back into a component type.
    /// </summary>
    public class TriggerConditionComponet
    {
        public string compName;
        public System.Type compType;
    }

    public static List<TriggerConditionComponet> ConditionTypes;
    public static string[] ConditionStrings;
    /// <summary>
    /// Entry order follows assembly and type enumeration, and "none" is inserted first, so
    /// ConditionStrings[i + 1] is the name of ConditionTypes[i]; classes without the attribute are
    /// left out of both.
    /// </summary>
    static GameTrigger(){
	 ConditionTypes = new List<TriggerConditionComponet>(); 
	    
		List<string> condList = new List<string>();
		condList.Add("none");
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
    
        foreach(Assembly assembly in assemblies){ 
            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                if (type.IsSubclassOf(typeof(TriggerCondition)) && ! type.IsAbstract)
                {
                    // Passing false means only an attribute declared on the class itself counts,
                    // so a subclass of a tagged condition needs its own TriggerConditionName to be
                    // listed.
                    object[] attributes = type.GetCustomAttributes(typeof(TriggerConditionName), false);
                    if (attributes == null || attributes.Length == 0)
                        continue;

                    TriggerConditionName atts = (TriggerConditionName)attributes[0];
    			
                    TriggerConditionComponet newTup = new TriggerConditionComponet();
                    newTup.compName = atts.Name;
                    newTup.compType = type;

                    ConditionTypes.Add(newTup);
				
					condList.Add(newTup.compName);
                }
            }
        } 

		ConditionStrings = condList.ToArray();
	}

    /// <summary>
    /// Linear search by display name; the first registered match wins on duplicates, and "none" or
    /// any unknown name gives null because "none" is never added to ConditionTypes.
    /// </summary>
    public static Type GetConditionComponentType(string typestring)
    {
        foreach (var tup in ConditionTypes)
        {
            if (tup.compName == typestring)
                return tup.compType;
        }

        return null;
    }

    /// <summary>
    /// Reads conditionname from the TriggerCondition on the same GameObject at call time, not the
    /// attribute name, and gives an empty string when there is no such component.
    /// </summary>
    public string currentConditionComponentString
    {
        get
        {
            var tc = GetComponent<TriggerCondition>();
            if (tc != null)
                return tc.conditionname;
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// One event object reused for every firing: senderActor is set on each firing, and instigator
    /// is filled only around each specific or bornFromSpawner dispatch, then cleared.
    /// </summary>
    public ActorEvent eventTriggerOn = new ActorEvent();

    /// <summary>
    /// Raised on every firing that passes the multiplayer and receiver checks, before any network
    /// handling or dispatch.
    /// </summary>
    public event NotifyOnCondtion notificationCondtion;

	public bool bActiveOnStart;
	/// <summary>
	/// When set, a firing whose condition reports isCompleted ends the trigger, which may
	/// deactivate the GameObject.
	/// </summary>
	public bool bInActiveTriggered;
    [HideInInspector]
    public TriggerCondition conditionComp;

    public Receiver[] receivers;

	[NonSerialized]
	public float fLastTriggeredTime;

	/// <summary>
	/// Only resets the timestamp and restarts checking; it does not reactivate a GameObject that
	/// EndTrigger turned off.
	/// </summary>
	public override void Restart()
	{
		fLastTriggeredTime = 0f;
		if(bActiveOnStart){
			StartTrigger();
		}
	}
   
    /// <summary>
    /// Set by OnCondition_NetworkReceive so the next OnCondition on a non-host co-op client
    /// dispatches instead of sending a new request; cleared once consumed.
    /// </summary>
    private bool _isNetworkReceiveOnCondition;

	public override void AwakeActor ()
	{
		base.AwakeActor();
	}

	protected override void StartActor()
	{
		base.StartActor();
		
		// Until this runs conditionComp is null, so StartTrigger and EndTrigger skip the condition
		// calls.
		conditionComp = GetComponent< TriggerCondition >();
		if(conditionComp != null)
		{
			conditionComp.OnCondition += OnCondition;
		}
		
		if(bActiveOnStart){
			StartTrigger();
		}
	}
    
	public void StartTrigger()
	{    if (conditionComp != null)
		    conditionComp.StartChecking();
	}
	/// <summary>
	/// The condition's StopChecking result decides whether the GameObject is deactivated; with no
	/// condition component it is always deactivated.
	/// </summary>
	public void EndTrigger()
	{
      
       bool done = true;
        if (conditionComp != null)
               done = conditionComp.StopChecking();

        if(done)
		   gameObject.SetActive(false);
    }
     
    //조건이 Awake가 됐다. Trigger가 작동한다.
    void OnCondition(GameActor Instigator){
       
        // In multiplayer, firings before the match has started are dropped entirely, including the
        // notification.
        if (Util.IsMultiPlay())
        {
            if (!Core.Singleton.Get<GameRegistry>().IsMultiGamePlayStart)
                return;
        }
         
        //리시버 null check
        if (receivers == null)
            return;

		// Receivers can read senderActor to learn which trigger sent the event.
		eventTriggerOn.senderActor = this;
		fLastTriggeredTime = Time.time;
		
		if (notificationCondtion != null)
			notificationCondtion(this);
        
        //아이템박스
        int sIdx = -1;
        // Random.Range with ints excludes the upper bound, so with 3 receivers sIdx is 0, 1 or 2;
        // with 0 receivers it returns 0, which fails the bound check below.
        if(name.Contains("GameItemBox")) {
            sIdx = UnityEngine.Random.Range(0, receivers.Length);
        }

        // Outside engine-dev mode the chosen index goes to the host as a packet and local dispatch
        // stops; in engine-dev mode the loop below delivers only to receiver sIdx.
        if (!Util.IsGameEngineDev() && sIdx >= 0 && sIdx < receivers.Length) {
            _SendSpawnGameItemBox((UInt32)sIdx);
            return;
        }

        // The host sends the trigger and instigator IDs (0 when there is no instigator) and then
        // dispatches locally as well.
        if (Util.IsCoopModePlay()) {//코옵모드 Trigger 발동
            if (Util.IsHost()) {
                int instigatorActorID = 0;
                if (Instigator != null)
                    instigatorActorID = Instigator.iActorID;
                _SendTriggerCondition(this.iActorID, instigatorActorID);
            } else {
                // A client's own firing only stores this trigger's ID and zeroes the accumulated
                // time on the scene, then returns without dispatching.
                if (_isNetworkReceiveOnCondition == false) {    //클라 요청
                    InGameScene inGameScene = Core.ScenePresenter as InGameScene;
                    if (inGameScene != null) {
                        inGameScene.CoopTriggerCheckActorID = this.iActorID;
                        inGameScene.CoopTriggerCheckAccumTime = 0;
                    }
                    return;
                } else                                          //서버의 답변
                    _isNetworkReceiveOnCondition = false;
            }
        }

        for (int i = 0; i < receivers.Length; i++)
        {
            // When an item box index was chosen, every other receiver is skipped.
            if (0 <= sIdx && i != sIdx)
                continue;

            Receiver recv = receivers[i];

            switch (recv.eReceiverType)
            {
                case ETriggerEventReceiverType.specific:
                    if (recv.receiverActor != null)
                    {
                        // An inactive receiver is switched on even when it is this trigger itself;
                        // the self check that follows stops a trigger from sending the event to
                        // itself.
                        if (recv.receiverActor.gameObject.activeSelf == false)
                            recv.receiverActor.gameObject.SetActive(true);

                        if (recv.receiverActor == this)
                            break;
						
						eventTriggerOn.instigator = Instigator;
                        recv.receiverActor.OnActorEvent(eventTriggerOn);
						eventTriggerOn.instigator = null;

                    }
                    break;
                case ETriggerEventReceiverType.players:
                    Player[] players = null;
                    // Every returned player's GameCharacter receives the event; recv.teamID is
                    // passed through as configured.
                    players = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayers(recv.teamID, true);
                    for (int pidx = 0; pidx < players.Length; pidx++)
                    {
                        players[pidx].GameCharacter.OnActorEvent(eventTriggerOn);
                    }
                    break;
                case ETriggerEventReceiverType.monsters:
                     GameActor[] monsters = GetGameInfo().AllMonsters();
                     if (monsters != null)
                     {
                         for(int midx = 0; midx < monsters.Length; midx ++)
                             monsters[midx].OnActorEvent(eventTriggerOn);
                     }
                    break;
                case ETriggerEventReceiverType.boss:
                    GameActor[] bosses = GetGameInfo().AllBoss();
                    if (bosses != null)
                    {
                        for (int midx = 0; midx < bosses.Length; midx++)
                            bosses[midx].OnActorEvent(eventTriggerOn);
                    }
                    break;
                case ETriggerEventReceiverType.bornFromSpawner:
                    if (recv.receiverActor != null)
                    {
                        if (recv.receiverActor.gameObject.activeSelf == false)
                            recv.receiverActor.gameObject.SetActive(true);

                        if (recv.receiverActor == this)
                            break;

                        // The cast goes through object, so receiverActor must actually be an
                        // ActorSpawner or the cast throws at run time.
                        ActorSpawner spawner = (ActorSpawner)(object)recv.receiverActor;
                        eventTriggerOn.instigator = Instigator;
                        SendEventToSpawner(spawner, eventTriggerOn);
						eventTriggerOn.instigator = null;
                    }
                    break;
            }
        }

        if (Util.IsStoryModePlay() && null != inGameScene) {
            (Core.ScenePresenter as InGameScene).UISound.TrigerWarning(this.ToString());
        }
		
		// Runs after all receivers were served, so ending the trigger never cuts a dispatch short.
		if(bInActiveTriggered && conditionComp.isCompleted())
			EndTrigger();
    }

    /// <summary>
    /// Delivers only to entries of spawnedList that are non-null and not dead.
    /// </summary>
    void SendEventToSpawner(ActorSpawner spawner, ActorEvent eventTriggerOn)
	{
        for (int spawnedidx = 0; spawnedidx < spawner.spawnedList.Count; spawnedidx ++)
        {
            if (spawner.spawnedList[spawnedidx] != null)
            {
                if (spawner.spawnedList[spawnedidx].IsDead() == false)
                    spawner.spawnedList[spawnedidx].OnActorEvent(eventTriggerOn);
            }
        }
	}
	
    /// <summary>
    /// The base handler runs first; Activate and ActionControl both resume condition checking, and
    /// DeActivate goes through EndTrigger.
    /// </summary>
    public override void OnActorEvent(ActorEvent eventfromactor)
    {
        base.OnActorEvent(eventfromactor);

        switch (eventfromactor.eEventID)
        {
            case EActorEvent.Activate:
            case EActorEvent.ActionControl:
				StartTrigger();
                break;
            case EActorEvent.DeActivate:
				EndTrigger();
                break;
        }
    }

	/// <summary>
	/// Resolves the instigator from the host's actor ID, sets the flag, then runs the normal firing
	/// path.
	/// </summary>
	public void OnCondition_NetworkReceive(int InstigatorActorID) {
        _isNetworkReceiveOnCondition = true;
        InGameScene inGameScene = Core.ScenePresenter as InGameScene;
        GameActor instigator = inGameScene.IngameManager.InGameInfo.GetActor(InstigatorActorID);
       
        OnCondition(instigator);
    }
    /// <summary>
    /// Packet layout: host ID, message ID as UInt16, trigger actor ID, instigator actor ID, sent as
    /// CoopGameData; non-hosts send nothing.
    /// </summary>
    void _SendTriggerCondition( int triggerActorID, int InstigatorActorID) {
        if (!Core.Singleton.Get<GameRegistry>().IsHost())
            return;

        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(Core.Singleton.Get<GameRegistry>().HostID);
        packet.Write((UInt16)MessageID.TriggerOnCondition);
        packet.Write(triggerActorID);
        packet.Write(InstigatorActorID);
        gameNet.TCP.SendPacket(PacketID.CoopGameData);
    }
    /// <summary>
    /// Packet layout: receiver index then this trigger's actor ID, sent as SpawnGameItemBox; only
    /// the host sends it.
    /// </summary>
    void _SendSpawnGameItemBox(UInt32 SpawnerIndex) {
        if (!Core.Singleton.Get<GameRegistry>().IsHost())
            return;

        GameNet gameNet = Core.Singleton.Get<GameNet>();
        Packet packet = gameNet.TCP.GetPacketForSend();
        packet.Write(SpawnerIndex);
        packet.Write(this.iActorID);
        gameNet.TCP.SendPacket(PacketID.SpawnGameItemBox);
    }
    /// <summary>
    /// The index is unsigned, so one upper-bound check covers every invalid value; only specific
    /// receivers are served here, without the self check or instigator used in OnCondition.
    /// </summary>
    public void OnNoticeSpawnGameItemBox(UInt32 SpawnerIndex) {
        if (receivers == null || SpawnerIndex >= (UInt32)receivers.Length)
            return;

        Receiver recv = receivers[SpawnerIndex];
        if (recv == null)
            return;
        switch (recv.eReceiverType) {
            case ETriggerEventReceiverType.specific:
                if (recv.receiverActor != null) {
                    if (recv.receiverActor.gameObject.activeSelf == false)
                        recv.receiverActor.gameObject.SetActive(true);

                    recv.receiverActor.OnActorEvent(eventTriggerOn);
                }
                break;
        }
    }
}
