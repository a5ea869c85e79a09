using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.InGame.Effect;
using Assets.Scripts.InGame.Sounds;

using Assets.Scripts.User;

using Assets.Scripts.GameNetwork;

[GameActorUsage(ActorPlacable.NotPlacable)]
public class GameInfo : GameActor 
{
	public LevelInfo currentLevelInfo = null;
	
	public TeamInfo[] teamInfos = new TeamInfo[3] { new TeamInfo(0), new TeamInfo(1), new TeamInfo(2) };

	// 게임의 전체 Actor들이 보관되는 container, 필요한 경우 실시간 삽입/삭제가 발생할 수 있음
	// 시간 성능이 중요한 데이터이기 때문에 Hash Map형태로 관리됨: Key - iActorID, Value - GameActor
	private Dictionary<int, GameActor> _syncActors = new Dictionary<int, GameActor>();

	private Dictionary<int, GameActor> _levelActors = new Dictionary<int, GameActor>();
	private List<int>					_destroyedlevelActors = new List<int>();


	public GameObject playerControllerPrefab = null;
	public GameObject gameCameraPrefab = null;

	public GameUI currentUI { get; set; }
	public GameCamera currentGameCamera = null;
	
	public GameObject vibrationPrefab = null;
	public SF_Vibration vibrationComp = null;

	[HideInInspector]
	public int GoalEnemyKillCount { get; set; }

	[HideInInspector]
	public int EnemyKillCount { get; set; }
	
	public GameInfo()
	{
	}
	
	protected void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		// GameInfo는 iActorID가 1번으로 항상 고정된다.
		iActorID = 1;

		if (_syncActors == null)
		{
			_syncActors = new Dictionary<int, GameActor>();
		}

		_syncActors.Add(iActorID, this);

		ActorEventListener.Init();
	}

	protected override void ActorTick(float timeDelta, float timeCurrent)
	{

	}

	public PlayerStart FindPlayerStart(int TeamID, UserSlotType type)
	{
		if(TeamID < 0 || TeamID >= teamInfos.Length)
		{
			return null;
		}
		
		TeamInfo	teamInfo = teamInfos[TeamID];
		return	teamInfo.GetPlayerStart(type);
	}

	public PlayerStart FindPlayerStart_MultiPlayGameStart(int TeamID, int SeatIndex)
	{
		if (TeamID < 0 || TeamID >= teamInfos.Length)
		{
			return null;
		}

		TeamInfo teamInfo = teamInfos[TeamID];
		return teamInfo.GetPlayerStart_MultiPlayGameStart(SeatIndex);
	}
	
	public void PrepareLevelObjects(uint hostid)
	{
		var actors = FindObjectsOfType(typeof(GameActor)) as GameActor[];
		for(int i = 0; i < actors.Length; i++)
		{
			if(actors[i] == this) continue;

			if (actors[i].iActorID != -1)
			{
				if (!_syncActors.ContainsKey(actors[i].iActorID))
					_syncActors.Add(actors[i].iActorID, actors[i]);

				if(false == _levelActors.ContainsKey(actors[i].iActorID))
				{
					_levelActors.Add(actors[i].iActorID, actors[i]);
					actors[i].uNetId = hostid;
				}

				if(actors[i].TeamID < 0 || actors[i].TeamID >= teamInfos.Length)
				{
					continue;
				}
				
				actors[i].SetTeam(teamInfos[actors[i].TeamID]);
				
				FactoryLinkerForPlaced objFactory = actors[i].gameObject.GetComponent<FactoryLinkerForPlaced>();
				if(objFactory != null)
				{
					objFactory.Setup();
				}
			}
		}
	}
	
	public override void OnActorEvent(ActorEvent eventfromactor)
	{
		if (eventfromactor == null) return;

		base.OnActorEvent(eventfromactor);

		switch (eventfromactor.eEventID)
		{
			case EActorEvent.GameStart:
				break;
			
			case EActorEvent.GameEnd:
				break;
		
			case EActorEvent.PauseRemainTime:
				Core.Process.Pause();
				break;
			
			case EActorEvent.ResumeRemainTime:
				Core.Process.Resume();
				break;
		
			case EActorEvent.Dead:
				break;
		}
	}

	protected void OnDestroy()
	{
	}

	public void AddToActosMap(int actorID, GameActor actor)
	{
		if (_syncActors.ContainsKey(actorID))
			return;

		_syncActors.Add(actorID, actor);
	}
	
	public void RemoveActor(GameActor actor)
	{
		// Destroy를 했으면 null 일 수 있다.
		if(actor == null) return;
		
		if(actor.teamInfo != null)
		{
			actor.teamInfo.actorTeamMember.Remove(actor);
			
				if(actor.teamInfo.actorMonsters.Contains(actor) == true)
				{
					actor.teamInfo.actorMonsters.Remove(actor);
				}
				if (actor.teamInfo.actorBoss.Contains(actor) == true)
				{
					actor.teamInfo.actorBoss.Remove(actor);
				}
			
			OnTeamInfoChanged(false, actor, actor.teamInfo);
		}
		
		_syncActors.Remove(actor.iActorID);

		if(_levelActors.ContainsKey(actor.iActorID) == true)
		{
			//Regist _destroyedLevelActors
			_destroyedlevelActors.Add(actor.iActorID);
			_levelActors.Remove(actor.iActorID);
		}
	}
	
	public GameActor GetActor(int actorID)
	{
		GameActor actor = null;
		if(_syncActors.TryGetValue(actorID, out actor)) return actor;
		
		return null;
	}

	public GameActor[] AllMonsters()
	{
		if (teamInfos.Length > 2)
			return teamInfos[2].actorMonsters.ToArray();
		else
			return null;
	}

	public GameActor[] AllBoss()
	{
		if (teamInfos.Length > 2)
			return teamInfos[2].actorBoss.ToArray();
		else
			return null;
	}
	
	public int RemainMonsterCount()
	{
		int iRemainMonsterCount = 0;
		for(int i = 0; i < teamInfos[2].actorMonsters.Count; i++)
		{
			GameActor actor = teamInfos[2].actorMonsters[i];
			
			if(actor == null) continue;
			if(actor.IsDead() == true) continue;
			
			iRemainMonsterCount++;
		}
		
		return	iRemainMonsterCount;
	}

	public int RemainMonsterCount(ActorRole monsterRole)
	{
		int iRemainMonsterCount = 0;
		for (int i = 0; i < teamInfos[2].actorMonsters.Count; i++)
		{
			GameActor actor = teamInfos[2].actorMonsters[i];

			if (actor == null) continue;
			if (actor.IsDead() == true) continue;
			if (actor.eActorRole != monsterRole) continue;

			iRemainMonsterCount++;
		}

		return iRemainMonsterCount;
	}

	public int RemainBossCount()
	{
		int iRemainMonsterCount = 0;
		for (int i = 0; i < teamInfos[2].actorMonsters.Count; i++)
		{
			GameActor actor = teamInfos[2].actorMonsters[i];

			if (actor == null) continue;
			if (actor.IsDead() == true) continue;
			if (actor.eActorRole != ActorRole.BossMonster) continue;

			iRemainMonsterCount++;
		}

		return iRemainMonsterCount;
	}
	
	public void Cleanup()
	{
		EnemyKillCount = 0;
		
		foreach(GameActor actor in _syncActors.Values)
		{
			if(actor != null && actor != this)
			{
				Destroy(actor.gameObject);
			}
		}
		
		_syncActors.Clear();

		foreach(TeamInfo teamInfo in teamInfos)
		{
			teamInfo.Clear();
		}
		
		if(currentUI != null)
		{
			Destroy(currentUI);
		}

		var actors4 = FindObjectsOfType(typeof(GameCamera));
		foreach(UnityEngine.Object cam in actors4)
		{
			if(cam != null)
			{
				Destroy(cam);
			}
		}

		var actors = FindObjectsOfType<GameActor>();
		for(int i = 0; i < actors.Length; i++)
		{
			#if UNITY_EDITOR
				if (Application.isEditor && !actors[i].gameObject.activeInHierarchy)
				continue;
			#endif

			if(actors[i] == this) continue;

			Destroy(actors[i].gameObject);
		}
	}
	
	public void OnTeamInfoChanged(bool bAdd, GameActor ac, TeamInfo teamofActor)
	{
		if(ac.IsSameOrSubClass(typeof(GameCharacter)) == false)
			return;
		
		for(int i = 0; i < teamInfos.Length; i++)
		{
			if(teamInfos[i] == teamofActor) continue;
			
			if(bAdd)
			{
				teamInfos[i].enemies.Add(ac);
			}
			else
			{
				teamInfos[i].enemies.Remove(ac);
			}
		}
	}
}
