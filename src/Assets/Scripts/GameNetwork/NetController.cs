namespace Assets.Scripts.GameNetwork {
	using Scenes;
	using InGame;
	using InGame.Mode;
	using User;
	using Quest;
	using Utility;
	using Cores;
	using Cores.Networks;
	using User;
	using UnityEngine;

	public class NetController : Controller {

		//================================================================
		//PTP
		//================================================================
		public void ProcessData(ushort protocol, Packet packet) {
			switch( (PTP_ID)protocol ) {
				case PTP_ID.ACTOR_ACTION:										_ActorAction(packet);						break;
				case PTP_ID.PLAYER_FIREINFO:									_PlayerShootInfo(packet);					break;
				case PTP_ID.PLAYER_THROWINFO:									_PlayerThrowInfo(packet);					break;
				case PTP_ID.PROJECTILE_EXPLODE:																				break;
				case PTP_ID.MONSTER_SKILL:										_MonsterSkillInfo(packet);					break;
				case PTP_ID.TRIGGERCONDITION:									_TriggerCondition(packet);					break;
				case PTP_ID.INTERACTIVEOBJECT_FIRSTSPAWN:						_InteractiveObject_FirstSpawn(packet);		break;
				case PTP_ID.IN_GAMENETWORK_LATENCY:								_InGameNetworkLatency(packet);				break;
				case PTP_ID.IMMEDIATE_RESURRECT_PVP:							OnRecv_ImmediateResurrect_PvP(packet);		break;
				case PTP_ID.INVERSE_DIR:										_InverseDir(packet);						break;
				case PTP_ID.RESURRECT_POSITION_PVP:								_ResurrectPosition_PVP(packet);				break;
				case PTP_ID.ASSIST_PVP:											_Assist_PVP(packet);						break;
				case PTP_ID.SET_PLAYER_START_INFO:								_SetPlayerStartInformation(packet);			break;
				default:
					break;
			}
		}
		public void ProcessDataFromServer(Packet packet) {
			switch( packet.CommandID ) {
				case 27:	_ActorMoveState(packet);					break;	//	CMD_PTOP_ACTORMOVESTATE->CMD_PTOP_ACTORMOVESTATE_NOTICE
				case 29:	_ActorDamageInfo(packet);					break;	//	CMD_PTOP_ACTORDAMAGE_HUMAN_NOTICE
				case 35:	//! 다중 타격.
					byte damagecnt = 0;
					packet.Read(ref damagecnt);
					for(int i = 0; i < damagecnt; ++i) {
						_ActorDamageInfo(packet);
					}
					break;
				case 30:	_ActorDeadInfo(packet);						break;	//	CMD_PTOP_ACTORDEAD_NOTICE
				case 33:	_ActorPlaySkill_Notice(packet);				break;	//	CMD_PTOP_ACTORSKILL_NOTICE
				case 40:	_OpenGameItemBox(packet);					break;	//!	OpenGameItemBox
			}
		}
		//================================================================
		//CMD_PTOP_... & ACTOR
		//================================================================
		//	CMD_PTOP_ACTORMOVESTATE_NOTICE - 캐릭터의 MoveState가 전이될 때 보냄. MoveState에 맞는 Param 사용.
		private void _ActorMoveState(Packet packet) {
			byte datum = 0;
			packet.Read(ref datum);
			EMovingState eMovingState = (EMovingState)datum;
			NetStateParam netParam = null;
			if(packet.IsRemainData()) {
				netParam = new NetStateParam();
				int iData = 0;
				packet.Read(ref iData);
				packet.Read(ref netParam.vecVar1);
				packet.Read(ref netParam.rotVar1);
				packet.Read(ref netParam.floatVar1);
				
				InGameScene scene = Core.ScenePresenter as InGameScene;
				netParam.actorVar1 = scene.IngameManager.InGameInfo.GetActor(iData);
			}
			controlledCharacter.ChangeMovingByNet(eMovingState, netParam);
		}
		//	CMD_PTOP_ACTORDAMAGE_HUMAN_NOTICE
		//	DamageFlag : 0. 기본.	1. 오버킬
		//	GAME_SURVIVOR의	에서 sourcePlayerActor는 베일 상태.	now PlayerActor(Character)
		private void _ActorDamageInfo(Packet packet) {
			uint defender = 0;
			byte damageType = 0;
			byte damageAttackedHitBoxType = 0;
			int sourceWeapon = 0;
			int sourceProjectile = 0;
			int scHitBoxIndex = 0;
			DamageInstance dmgIns = new DamageInstance();

			packet.Read(ref dmgIns.fCurrentHealth);
			packet.Read(ref defender);
			packet.Read(ref dmgIns.DamageFlag);
			packet.Read(ref damageType);
			packet.Read(ref damageAttackedHitBoxType);
			packet.Read(ref dmgIns.fDamageAmount);
			packet.Read(ref sourceWeapon);
			packet.Read(ref sourceProjectile);
			packet.Read(ref scHitBoxIndex);
			packet.Read(ref dmgIns.vHitPosition);
			int iAttackerPlayer = 0;
			packet.Read(ref iAttackerPlayer);

			if(sourceWeapon != -1) {
				dmgIns.attackerWeapon = GameEngine.instance.currentGameinfo.GetActor( sourceWeapon );
			}
			if(sourceProjectile != -1) {
				dmgIns.attackerProjectile = GameEngine.instance.currentGameinfo.GetActor( sourceProjectile );
			}
			dmgIns.eDamageType = (EDamageType)damageType;
			dmgIns.eHitBoxAttacked = (EHitBox)damageAttackedHitBoxType;
			//////////////////////////////////////////////////////////////////////////
			BattleRoom battleRoom = Core.Singleton.Get< GameRegistry >().BattleRoom;
			Player defendPlayer = battleRoom.GetPlayer(defender);
			GameActor attackedActor = null;
			bool isCoop = Util.IsCoopModePlay();
			if(null == defendPlayer  || isCoop) {
				InGameScene scene = Core.ScenePresenter as InGameScene;
				attackedActor = scene.IngameManager.InGameInfo.GetActor(iAttackerPlayer); //defense
			} else {

				InGameScene scene = Core.ScenePresenter as InGameScene;
				GameActor gameActor = scene.IngameManager.InGameInfo.GetActor(iAttackerPlayer);
				if(gameActor is GameCharacter) {
					var attacker = gameActor as GameCharacter;
					if(attacker.Controller is SummonDroneAIController) {
						return;
					}
				}
				attackedActor = defendPlayer.GameCharacter; //attacking
			}

			if( null != attackedActor ) {
				GameActor playerActor = controlledCharacter;
				bool coop_pvp = Util.IsCoopModePlay();

				if(coop_pvp) {
					if(playerActor.GetTeamID() == (int)eTEAM_ID.RED) {
						var gameCharacter = playerActor as GameCharacter;
						if(gameCharacter.GamePlayerStatus == ePlayerStatus.Mine) {
							return;
						}
					}
				}

				dmgIns.attackerTop = playerActor.GetTopAttacker();
				if(scHitBoxIndex >= 0 && null != attackedActor.hitBoxArray && scHitBoxIndex < attackedActor.hitBoxArray.Length) {
					dmgIns.hitBox = attackedActor.hitBoxArray[scHitBoxIndex];
				}
			
				if( attackedActor is ObjectCharacter ) {
					ObjectCharacter obj = attackedActor as ObjectCharacter;
					obj.OnAttacked( playerActor, dmgIns, false );
				}
				else if(attackedActor is MechCharacter) {
					MechCharacter mech = attackedActor as MechCharacter;
					mech.OnAttacked(playerActor, dmgIns, false);
				}
				else if( attackedActor is GameCharacter || attackedActor is CharacterBot) {
					GameCharacter gameChar = attackedActor as GameCharacter;
					gameChar.OnAttacked(playerActor, dmgIns, true);
				}
				else if(attackedActor is CharacterHuman)	{
					var human = attackedActor as CharacterHuman;
					human.OnAttacked(playerActor, dmgIns, true);
				}
			}
		}
		//	CMD_PTOP_ACTORDEAD_NOTICE
		//	BYTE : AniDanceIndex
		//	BYTE : AttackPlayerType	0 Monster	1 Player
		//	BYTE : bObjectType
		private void _ActorDeadInfo(Packet packet) {
			//! pvp only
			if(!Util.IsPVPModePlay()) {
				return;
			}
			
			uint defender = 0;
			packet.Read(ref defender);

			Player victim = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer(defender);
			if(null == victim) {
				return;
			}

			victim.GameCharacter._ProcessDead(null);

			CharacterHuman human = victim.GameCharacter as CharacterHuman;
			if(null != human) {
				human.death++;
				if(human.IsMyPlayerActor()) { //myself die
					GameReport report = Core.Singleton.Get< GameRegistry >().MyPlayer.Report;
					if(null != report) {
						report.SetReport(dfAchievements.eType.Death, human.death);
						report.CheckAllAchievements();
						report.InitReport(dfAchievements.eType.Continueous_Kill);
					}
				}
			}
			//! 킬러를 찾는다.
			Player killer = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer(controlledCharacter.uNetId);
			if(null == killer) {
				return;
			}

			CharacterHuman killerHuman = killer.GameCharacter as CharacterHuman;
			if(null != killerHuman) {
				killerHuman.kill++;
			}

			if(Util.IsTeamPlay()	//!team play
				&& null != killerHuman && null != human 
				&& !human.IsMyPlayerActor() && !killerHuman.IsMyPlayerActor()) {	//! not me
				//! Assist check
				if((System.DateTime.Now - human.assistTime).TotalSeconds < 3) {
					CharacterHuman assistCharacter = Core.Singleton.Get< GameRegistry >().MyCharacter as CharacterHuman;
					if(null != assistCharacter) {
						assistCharacter.assist++;
						GameUI.instance.KillMarkActivate(EDamageType.Bullet, EHitBox.None, 0, false, false, true);
						assistCharacter.gunSkillManager.IncreaseGunSkillGage(GunSkillManager.GageType.Assist);
						assistCharacter.OnSendP2P_Assist_PVP(assistCharacter.assist);
						if (!Util.IsGameEngineDev())
							MissionCore.instance.InputData(new Quest_Data[] { new Quest_CheckValueData(ENewCondition.AssistCount, 1, Util.GetGameTypeIndex(), eMissionLayer.ALL) });
						Core.Singleton.Get< GameRegistry >().gunScoreReport.SetValue(assistCharacter.weaponSlots[0].iFactoryIndex, eData.assist);
						GameReport report = Core.Singleton.Get< GameRegistry >().MyPlayer.Report;
						if(null != report) {
							report.SetReport(dfAchievements.eType.Assist, assistCharacter.assist);
						}
					}
				}
			}
			
			if(null != killerHuman && killerHuman.IsMyPlayerActor()) {
				if(!Util.IsGameEngineDev())
					MissionCore.instance.UpdateQuestInfo();
			}

			byte aniIndex = 0;
			byte attackType = 0;
			byte bObjectType = 0;
			packet.Read(ref aniIndex);
			packet.Read(ref attackType);
			packet.Read(ref bObjectType);
			GameUI.instance.UIWnd_KillInfo(controlledCharacter.uNetId, defender
							, (0 == attackType) ? true : false);
			if(Util.IsDemolitionModePlay()) {
			}				
			else if( Util.IsIndividualPlay() ) {
				GameUI.instance.UIWnd_SetScore(0, 0);
			}
			else if( Util.IsTeamPlay()) {
				if(victim.GameCharacter.GetTeamID() == (int)eTEAM_ID.RED) {
					GameEngine.instance.currentGameinfo.teamInfos[1].TeamScore++;//depend on network message
				}
				else if(victim.GameCharacter.GetTeamID() == (int)eTEAM_ID.BLUE) {
					GameEngine.instance.currentGameinfo.teamInfos[0].TeamScore++;
				}
				GameUI.instance.UIWnd_SetScore(
							GameEngine.instance.currentGameinfo.teamInfos[(int)eTEAM_ID.RED].TeamScore
							,GameEngine.instance.currentGameinfo.teamInfos[(int)eTEAM_ID.BLUE].TeamScore);
			}
		}
		//	CMD_PTOP_ACTORACTION
		//	mActionState
		//	EActionState.Move			//	ActionEvent is EMovingNetData.
		//	EActionState.Jump
		//	EActionState.JumpDown
		//	EActionState.ChangeWeapon
		//	View Vector
		private void _ActorAction(Packet packet) {
			byte datum = 0;
			packet.Read(ref datum);
			EActionState eActionState = (EActionState)datum;
			Vector3 viewPoint = Vector3.zero;
			packet.Read(ref viewPoint);
			controlledCharacter.SetWeaponDirection(viewPoint);
			if(eActionState == EActionState.ChangeWeapon) {
				int weapon = 0;
				packet.Read(ref weapon);

				InGameScene scene = Core.ScenePresenter as InGameScene;
				Weapon wp = scene.IngameManager.InGameInfo.GetActor(weapon) as Weapon;
				controlledCharacter.InventoryManager.SetNextWeapon(wp);
			}

			float x = 0f, y = 0f, z = 0f;
			packet.Read(ref x);
			packet.Read(ref y);
			packet.Read(ref z);
			Vector3 position = new Vector3(x,y,z);
			if (5.0f < Vector3.Distance(controlledCharacter.gameObject.transform.position, position))
				controlledCharacter.gameObject.transform.position = position;
			((CharacterHuman)controlledCharacter).ProcessActionEventByNet(eActionState);
		}
		//	CMD_PTOP_PLAYER_FIREINFO
		//	GAME_SURVIVOR의	에서 sourcePlayerActor는 베일 상태.	now PlayerActor(Character)
		private void _PlayerShootInfo(Packet packet) {
			Vector2 gunPosOffset = new Vector2();
			Vector3 ProjectileSetupPosition = Vector3.zero;
			//! only fire
			float gunPosAngle = 0f;
			float ProjectileSetupRotationY = 0f;
			bool isDash = false;
			packet.Read(ref gunPosOffset.x);
			packet.Read(ref gunPosOffset.y);
			packet.Read(ref ProjectileSetupPosition);
			packet.Read(ref gunPosAngle);
			packet.Read(ref ProjectileSetupRotationY);
			packet.Read(ref isDash);

			controlledCharacter.SyncFireInfo(gunPosOffset, ProjectileSetupPosition, gunPosAngle, ProjectileSetupRotationY, isDash);
		}
		//	CMD_PTOP_PLAYER_THROWINFO
		//	GAME_SURVIVOR의	에서 sourcePlayerActor는 베일 상태.	now PlayerActor(Character)
		private void _PlayerThrowInfo(Packet packet) {
			int iThrowType = 0;
			packet.Read(ref iThrowType);
			Vector3 vStartPos = Vector3.zero;
			packet.Read(ref vStartPos);
			controlledCharacter.SyncThrowInfo(iThrowType, vStartPos);
		}
		//	CMD_PTOP_ACTORSKILL_NOTICE
		//	GAME_SURVIVOR의 sourcePlayerActor는 베일 상태. now PlayerActor(Character)
		private void _ActorPlaySkill_Notice(Packet packet) {
			if(controlledCharacter.IsMyPlayerActor()) {
				return;
			}
			if(controlledCharacter.IsAIPlayerActor() && Util.IsHost()) {
				return;
			}
			int skillIndex = 0;
			packet.Read(ref skillIndex);

			SkillParam param = null;
			if(packet.IsRemainData()) {
				param = new SkillParam();
				packet.Read(ref param.valueFlag);
				int iData = 0;
				packet.Read(ref iData);
				InGameScene scene = Core.ScenePresenter as InGameScene;
				if(0 < iData) {
					param.actorVar1 = scene.IngameManager.InGameInfo.GetActor(iData);
				}

				packet.Read(ref iData);
				if(0 < iData) {
					param.actorVar2 = scene.IngameManager.InGameInfo.GetActor(iData);
				}

				packet.Read(ref iData);
				if(0 < iData) {
					param.actorVar3 = scene.IngameManager.InGameInfo.GetActor(iData);
				}

				packet.Read(ref param.intVar1);
				packet.Read(ref param.intVar2);
				packet.Read(ref param.intVar3);
				packet.Read(ref param.floatVar1);
				packet.Read(ref param.floatVar2);
				packet.Read(ref param.floatVar3);
				for(int i = 0; i != 5; ++i) {
					packet.Read(ref param.vectorVar[i]);
				}
				for(int i = 0; i != 5; ++i) {
					packet.Read(ref param.quatVar[i]);
				}
			}
			controlledCharacter.skillManager.StartSkillbyMultiPlayNotice(skillIndex, true, param);
		}
		//	CMD_PTOP_MONSTER_SKILL
		private void _MonsterSkillInfo(Packet packet) {
			int skillIndex = 0;
			packet.Read(ref skillIndex);

			SkillParam param = null;
			if(packet.IsRemainData()) {
				InGameScene scene = Core.ScenePresenter as InGameScene;
				param = new SkillParam();
				packet.Read(ref param.valueFlag);
				int iData = 0;
				packet.Read(ref iData);
				if(0 < iData) {
					param.actorVar1 = scene.IngameManager.InGameInfo.GetActor(iData);
				}

				packet.Read(ref iData);
				if(0 < iData) {
					param.actorVar2 = scene.IngameManager.InGameInfo.GetActor(iData);
				}

				packet.Read(ref iData);
				if(0 < iData) {
					param.actorVar3 = scene.IngameManager.InGameInfo.GetActor(iData);
				}

				packet.Read(ref param.intVar1);
				packet.Read(ref param.intVar2);
				packet.Read(ref param.intVar3);
				packet.Read(ref param.floatVar1);
				packet.Read(ref param.floatVar2);
				packet.Read(ref param.floatVar3);
				for(int i = 0; i != 5; ++i) {
					packet.Read(ref param.vectorVar[i]);
				}
				for(int i = 0; i != 5; ++i) {
					packet.Read(ref param.quatVar[i]);
				}
			}
			controlledCharacter.skillManager.StartSkillbySkillFactoryIndex(skillIndex, false, param);
		}
		private void _TriggerCondition(Packet packet) {
			if(Util.IsHost()) {
				return;
			}
			int actorId = 0;
			packet.Read(ref actorId);
			int iData = 0;
			packet.Read(ref iData);
			InGameScene scene = Core.ScenePresenter as InGameScene;
			GameTrigger trigger = scene.IngameManager.InGameInfo.GetActor(actorId) as GameTrigger;
			if (null != trigger) {
				trigger.OnCondition_NetworkReceive(iData);
			}
			scene.CoopTriggerCheckActorID = 0;
			scene.CoopTriggerCheckAccumTime = 0f;
		}
		//! OpenGameItemBox
		private void _OpenGameItemBox(Packet packet) {
			uint boxID = 0;
			packet.Read(ref boxID);
			uint boxItemIndex = 0;
			packet.Read(ref boxItemIndex);
			InGameScene scene = Core.ScenePresenter as InGameScene;
			GameItemBox tmpGameItemBox = scene.IngameManager.InGameInfo.GetActor((int)boxID) as GameItemBox;
			if(null != tmpGameItemBox) {
				tmpGameItemBox.OpenGameItemBox(controlledCharacter.uNetId, (int)boxItemIndex);
			}
#if UNITY_EDITOR
			else {
				Debug.Log("GameItemBox is null");
			}
#endif
		}
		//! CoopMode, PvP(split on screen)
		private void _InteractiveObject_FirstSpawn(Packet packet) {
			uint id = 0;
			packet.Read(ref id);

			InteractiveObject[] objs = GameObject.FindObjectsOfType<InteractiveObject>();
			for(int i=0; i!=objs.Length; ++i) {
				if(null != objs[i] && objs[i].uniqueID == id) {
					MeshRenderer meshRenderer = objs[i].gameObject.GetComponentInChildren<MeshRenderer>();
					meshRenderer.enabled = true;
				}
			}
		}
		//! LatencyPacket
		private void _InGameNetworkLatency(Packet packet) {
			int netId = 0;
			packet.Read(ref netId);
			int latency = 0;
			packet.Read(ref latency);
			Player p = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer((uint)netId);
			if(null != p) {
				p.GameCharacter.InGameNetworkLatency = latency;
			}
		}
		//! Coop/PvP mode Resurrect 
		private void OnRecv_ImmediateResurrect_PvP(Packet packet) {
			int iPlayerID = 0;
			packet.Read(ref iPlayerID);

			Player p = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer((uint)iPlayerID);
			if(null != p) {
				CharacterHuman human = p.GameCharacter as CharacterHuman;
				human.Resurrect();
			}
		}
		//!
		private void _InverseDir(Packet packet) {
			int actorId = 0;
			packet.Read(ref actorId);
			bool inverse = false;
			packet.Read(ref inverse);
			Player p = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer((uint)actorId);
			if(null != p) {
				CharacterHuman human = p.GameCharacter as CharacterHuman;
				human.SetInverseByPacket(inverse);
			}
		}
		//!
		private void _ResurrectPosition_PVP(Packet packet) {
			uint defenderUniqueID = 0;
			packet.Read(ref defenderUniqueID);
			byte area = 0;
			packet.Read(ref area);
			byte pointIndex = 0;
			packet.Read(ref pointIndex);
			Player defendPlayer = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer(defenderUniqueID);
			if(null == defendPlayer) {
				return;
			}
			CharacterHuman defendCharacter = defendPlayer.GameCharacter as CharacterHuman;
			if(null == defendCharacter) {
				return;
			}
			defendCharacter.OnRecvP2P_ResurrectPosition_PVP(area, pointIndex);
		}
		//!
		private void _Assist_PVP(Packet packet) {
			uint defenderUniqueID = 0;
			packet.Read(ref defenderUniqueID);

			short assistCount = 0;
			packet.Read(ref assistCount);
			
			Player defendPlayer = Core.Singleton.Get< GameRegistry >().BattleRoom.GetPlayer(defenderUniqueID);
			if(null == defendPlayer) {
				return;
			}
			CharacterHuman defendCharacter = defendPlayer.GameCharacter as CharacterHuman;
			if( null == defendCharacter ) {
				return;
			}
			defendCharacter.OnRecvP2P_Assist_PVP(assistCount);
		}
		//!
		private void _SetPlayerStartInformation(Packet packet) {
				GameActor actor = null;
				int iData = 0;
				packet.Read(ref iData);
				InGameScene scene = Core.ScenePresenter as InGameScene;
				actor = scene.IngameManager.InGameInfo.GetActor(iData);
				if(null == actor) {
					return;
				}
				CharacterHuman who = (CharacterHuman)actor;
				if (actor is CharacterHuman) {
					((CharacterHuman)actor).SetNewPlayerStartInformation();
				}
		}
	}
}
