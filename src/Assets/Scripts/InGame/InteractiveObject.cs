/*
 * Models a destructible scene object built from pieces, each with its own collider and health.
 * ExecuteAttack scales incoming damage by defence, subtracts it from the piece that was hit and,
 * when that piece reaches zero, either calls Explosion locally in engine-dev mode or sends an
 * explosion packet. The positions of dead pieces are OR-ed into a flag value that picks which
 * render mesh is shown. When every piece is gone the object may deal area damage, disable a cover
 * node and schedule _Spawn to restore meshes, colliders and health. Setup must run after Awake and
 * before any hit, because it builds the mesh map and piece health; a rim-light flash plays on hits
 * and, optionally, on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Networks;
using Assets.Scripts.GameNetwork;
using Assets.Scripts.Utility;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts.InGame
{
	internal class InteractiveObject : Presenter
	{
		[System.Serializable]
		public class sPieceObject
		{
			public ePiecePosition position;
			public GameObject colliderObject;
			public int health;
		}

		[System.Serializable]
		public class sDestroyCondition
		{
			public ePiecePosition position;
			public GameObject renderObject;
		}

		/// <summary>
		/// Used as bit flags: left is 1 and right is 2, so all (3) is reached when a left piece and
		/// a right piece are both dead, or when a piece is itself marked all.
		/// </summary>
		public enum ePiecePosition
		{
			none = 0,
			left = 1,
			right = 2,
			all = 3
		}

		private struct s_HitEffectShaderInfoInteractiveObject
		{
			public bool enable;

			public float RimPower;

			public Color color;

			public float value;

			public Material mat;
		}

		public int uniqueID;

		public int factoryIndex;

		public int curLevel = 1;

		public float respawnTime;

		public int defensivePower;

		public float radius;

		public int absoluteDamage;

		public sPieceObject[] pieces;

		public sDestroyCondition[] destroyConditions;

		public WayPoint deActivateCoverNode;

		public float firstSpwanTime;

		/// <summary>
		/// Set by SetInfo once Info resolves, cleared when every piece is destroyed and set again
		/// by _Spawn; ExecuteAttack ignores hits while it is false.
		/// </summary>
		private bool _isAlive;

		/// <summary>
		/// OR of the positions of all pieces whose health is at or below zero; rebuilt from scratch
		/// in _Process and Explosion.
		/// </summary>
		private ePiecePosition _pieceStatus;

		private GameObject _explosionPrefab;

		/// <summary>
		/// Static, so one dummy actor is shared by every instance; it is created on the first
		/// weapon hit and used only as the target for DamageCalculator.
		/// </summary>
		private static GameObject _dummy_attacked = null;

		/// <summary>
		/// Key in _renderMeshes of the mesh currently shown; none means the intact mesh.
		/// </summary>
		private ePiecePosition _currentRenderMesh;

		/// <summary>
		/// Starting health of each piece, recorded by _SetStatus and copied back by _Spawn.
		/// </summary>
		private int[] _pieceHealths;

		private int _layermask;

		private Transform _cachedTransform;

		private s_HitEffectShaderInfoInteractiveObject[] sHEShaderInfo;

		public MeshRenderer[] rendererUseHitEffect;

		private bool bWhiteEffect;

		public float hitEffectRedoValue = 500f;

		public float hitEffectWhiteValue = -0.5f;

		public float flashTime = 2f;

		public bool flashEffectEnable;

		/// <summary>
		/// Filled once in Setup from destroyConditions; Dictionary.Add throws if two conditions
		/// share a position.
		/// </summary>
		private Dictionary<ePiecePosition, GameObject> _renderMeshes = new Dictionary<ePiecePosition, GameObject>();

		private DamageInstance _damageInfo = new DamageInstance();

		public Assets.Scripts.Factory.FactoryItems.dfInteractiveInfo Info { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			SetInfo();
			// Bit mask of the Character layer, used by the OverlapSphere in _ProcessAttack.
			_layermask = 1 << LayerMask.NameToLayer("Character");
			_cachedTransform = base.transform;
			// Disabling the behaviour does not stop the coroutines started below.
			base.enabled = false;
			// With a first-spawn delay, the first child MeshRenderer stays hidden; only
			// Setup_FirstSpawn on the host turns it back on.
			if (0f < firstSpwanTime)
			{
				MeshRenderer component = base.gameObject.GetComponentInChildren<MeshRenderer>();
				component.enabled = false;
				StartCoroutine("Setup_FirstSpawn");
			}
			StartCoroutine(WhiteEffectSetup());
		}

		private IEnumerator WhiteEffectSetup()
		{
			// Waits two seconds past any first-spawn delay before reading materials; flashing is
			// switched off when no renderer uses the rim shader.
			yield return new WaitForSeconds(firstSpwanTime + 2f);
			InitialHitEffectShaderInteractiveObject();
			if (!bWhiteEffect)
			{
				flashEffectEnable = false;
			}
			if (flashEffectEnable)
			{
				StartCoroutine("FlashUsableObject");
			}
		}

		public void SetInfo()
		{
			// Info is resolved only once, and the object becomes alive only if the factory lookup
			// returned an item.
			if (!(Info != null))
			{
				Info = Core.Presenter.Get<GameFactory>().GetFactoryItem<Assets.Scripts.Factory.FactoryItems.dfInteractiveInfo>(factoryIndex);
				if (!(Info == null))
				{
					_isAlive = true;
				}
			}
		}

		public void Setup(int level)
		{
			// A second call would add the factory ID to uniqueID again and make Dictionary.Add
			// throw on keys already present.
			uniqueID += Info.netPackageID.factoryID;
			Info.OnLoad();
			_explosionPrefab = Object.Instantiate(Info.ExplosionPrefab);
			_explosionPrefab.SetActive(false);
			_SetStatus(level);
			_damageInfo.fDamageAmount = absoluteDamage;
			for (int i = 0; i != destroyConditions.Length; i++)
			{
				_renderMeshes.Add(destroyConditions[i].position, destroyConditions[i].renderObject);
				// Only the intact (none) mesh stays visible; damage meshes are hidden until
				// UpdateObjectByPieceStatus selects one.
				if (destroyConditions[i].position != 0)
				{
					destroyConditions[i].renderObject.SetActive(false);
				}
			}
			_currentRenderMesh = ePiecePosition.none;
		}

		private void _SetStatus(int level)
		{
			level = 1;
			curLevel = 1;
			if (Util.IsMultiPlay())
			{
				curLevel = level;
			}
			_pieceHealths = new int[pieces.Length];
			// With curLevel 1, Info.health 1000 and healthPerLevel 50, each piece without its own
			// health gets 1050.
			int num = Info.health + curLevel * Info.healthPerLevel;
			for (int i = 0; i != pieces.Length; i++)
			{
				// A positive health set on a piece is kept; otherwise the computed value is stored
				// both in the saved copy and on the piece.
				if (0 < pieces[i].health)
				{
					_pieceHealths[i] = pieces[i].health;
					continue;
				}
				_pieceHealths[i] = num;
				pieces[i].health = num;
			}
			// A non-zero defensivePower on the object wins over the value derived from Info.
			if (defensivePower == 0)
			{
				defensivePower = Info.defensivePower + curLevel * Info.defensivePowerPerLevel;
			}
		}

		public void ExecuteAttack(GameActor attacker, GameObject attacked, Vector3 attackpoint, DamageInfoStruct damageInfo)
		{
			if (!_isAlive)
			{
				return;
			}
			// For a character attacker holding a weapon, damage is recalculated against the dummy
			// actor, and the larger of that result and the incoming absolute damage is applied.
			if (attacker is GameCharacter)
			{
				DamageInstance damageInstance = new DamageInstance();
				damageInstance.attackerTop = attacker;
				GameCharacter gameCharacter = attacker as GameCharacter;
				damageInstance.attackerWeapon = gameCharacter.currentWeapon;
				if (damageInstance.attackerWeapon != null)
				{
					// Unity's == treats a destroyed object as null, so the dummy is created again
					// if it was destroyed.
					if (null == _dummy_attacked)
					{
						_dummy_attacked = new GameObject();
						_dummy_attacked.AddComponent<GameActor>();
					}
					DamageCalculator.CalcDamage(ref damageInstance, _dummy_attacked.GetComponent<GameActor>(), damageInfo, false, true, 0f, true);
					if (damageInstance.fDamageAmount > (float)damageInfo.fAbsoluteDamage_s)
					{
						damageInfo.fAbsoluteDamage_s = damageInstance.fDamageAmount;
					}
				}
			}
			_Process(attacker, attacked, damageInfo);
			UpdateObjectByPieceStatus(attacker);
			// bWhiteEffect is set only after WhiteEffectSetup has run, so earlier hits show no
			// flash.
			if (bWhiteEffect)
			{
				HitEffectShaderInteractiveObject();
			}
		}

		private void UpdateObjectByPieceStatus(GameActor attacker)
		{
			// Example: the left piece dies, so the status becomes left; the intact mesh is hidden
			// and the left mesh is shown. If no mesh exists for the new status, the old one is
			// hidden and _currentRenderMesh stays unchanged.
			if (_currentRenderMesh != _pieceStatus)
			{
				_renderMeshes[_currentRenderMesh].SetActive(false);
				if (_renderMeshes.ContainsKey(_pieceStatus))
				{
					_renderMeshes[_pieceStatus].SetActive(true);
					_currentRenderMesh = _pieceStatus;
				}
			}
			// Runs once per destruction because _isAlive is cleared here. In PvP a positive radius
			// is enough, since _SendDamageInfos sets the damage for each target; other modes also
			// need absoluteDamage.
			if (_pieceStatus == ePiecePosition.all && _isAlive)
			{
				_isAlive = false;
				if (Util.IsPVPModePlay())
				{
					if (radius > 0f)
					{
						_ProcessAttack(attacker);
					}
				}
				else if (radius > 0f && absoluteDamage > 0)
				{
					_ProcessAttack(attacker);
				}
				// Without a positive respawnTime the object stays destroyed.
				if (respawnTime > 0f)
				{
					StartCoroutine(_Respawn(respawnTime));
				}
				if (deActivateCoverNode != null)
				{
					deActivateCoverNode.Usable = false;
				}
			}
		}

		private IEnumerator _Respawn(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			_Spawn();
		}

		/// <summary>
		/// Restores the intact state: only the none mesh is shown, colliders are reactivated, the
		/// explosion is hidden, piece health is reset from _pieceHealths and the cover node becomes
		/// usable again.
		/// </summary>
		private void _Spawn()
		{
			for (int i = 0; i != destroyConditions.Length; i++)
			{
				if (destroyConditions[i].position != 0)
				{
					destroyConditions[i].renderObject.SetActive(false);
				}
				else
				{
					destroyConditions[i].renderObject.SetActive(true);
				}
			}
			_currentRenderMesh = ePiecePosition.none;
			// The true argument also finds colliders on inactive objects, which Explosion switched
			// off.
			BoxCollider[] componentsInChildren = base.gameObject.GetComponentsInChildren<BoxCollider>(true);
			for (int j = 0; j != componentsInChildren.Length; j++)
			{
				componentsInChildren[j].gameObject.SetActive(true);
			}
			_explosionPrefab.SetActive(false);
			for (int k = 0; k != pieces.Length; k++)
			{
				pieces[k].health = _pieceHealths[k];
			}
			if (deActivateCoverNode != null)
			{
				deActivateCoverNode.Usable = true;
			}
			_isAlive = true;
		}

		/// <summary>
		/// Damage goes only to the piece whose collider is the object that was hit, but the status
		/// flags are rebuilt from every piece. Example: left at 0 and right at 10 gives left.
		/// </summary>
		private void _Process(GameActor attacker, GameObject attacked, DamageInfoStruct damageinfo)
		{
			_pieceStatus = ePiecePosition.none;
			for (int i = 0; i != pieces.Length; i++)
			{
				if (pieces[i].colliderObject.Equals(attacked))
				{
					_ProcessDamage(ref pieces[i], damageinfo);
					if (pieces[i].health <= 0)
					{
						// Outside engine-dev mode this path only sends a packet and does not call
						// Explosion.
						if (Util.IsGameEngineDev())
						{
							Explosion(i, attacker.uNetId);
						}
						else
						{
							_SendExplosion(attacker, i);
						}
					}
				}
				if (pieces[i].health <= 0)
				{
					_pieceStatus |= pieces[i].position;
				}
			}
		}

		/// <summary>
		/// Case-insensitive substring test on the GameObject name; IsDrum works the same way.
		/// </summary>
		public bool IsGuard()
		{
			string text = base.name.ToLower();
			return text.Contains("guard");
		}

		public bool IsDrum()
		{
			string text = base.name.ToLower();
			return text.Contains("drum");
		}

		/// <summary>
		/// Sets the piece's health to 0 even if local damage had not brought it there, then plays
		/// the one reused explosion instance at the piece and hides the piece's collider.
		/// </summary>
		public void Explosion(int piecesIndex, uint attackID)
		{
			pieces[piecesIndex].health = 0;
			// The single explosion instance is switched off, moved to the destroyed piece and
			// switched on again.
			_explosionPrefab.SetActive(false);
			_explosionPrefab.transform.position = pieces[piecesIndex].colliderObject.transform.position;
			_explosionPrefab.transform.rotation = Quaternion.identity;
			_explosionPrefab.SetActive(true);
			EventSound component = _explosionPrefab.gameObject.GetComponent<EventSound>();
			if (component != null)
			{
				AudioSource audioSource = component.GetAudioSource("Explosion");
				if (audioSource != null && audioSource.clip != null)
				{
					audioSource.transform.position = _explosionPrefab.transform.position;
					if (audioSource.isActiveAndEnabled)
					{
						audioSource.Play();
					}
				}
			}
			pieces[piecesIndex].colliderObject.SetActive(false);
			// Outside single play the status and mesh are updated here, using the attacker's
			// character found by net ID; if no player matches, the mesh is left as it is.
			if (!Util.IsSinglePlay())
			{
				_pieceStatus = ePiecePosition.none;
				for (int i = 0; i != pieces.Length; i++)
				{
					if (pieces[i].health <= 0)
					{
						_pieceStatus |= pieces[i].position;
					}
				}
				Assets.Scripts.User.Player player = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayer(attackID);
				if (player != null)
				{
					UpdateObjectByPieceStatus(player.GameCharacter);
				}
			}
		}

		/// <summary>
		/// Packet 43 carries uniqueID, the piece index and the attacker's net ID. It is sent by the
		/// attacker's own client, or by the host when the attacker is AI, so that one client
		/// reports each explosion.
		/// </summary>
		private void _SendExplosion(GameActor attacker, int piecesIndex)
		{
			GameNet gameNet = Core.Singleton.Get<GameNet>();
			Packet packetForSend = gameNet.TCP.GetPacketForSend();
			packetForSend.Write((uint)uniqueID);
			packetForSend.Write((uint)piecesIndex);
			packetForSend.Write(attacker.uNetId);
			Assets.Scripts.User.Player player = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayer(attacker.uNetId);
			if (player.GameCharacter.GamePlayerStatus == ePlayerStatus.Mine)
			{
				gameNet.TCP.SendPacket(43);
			}
			else if (player.GameCharacter.GamePlayerStatus == ePlayerStatus.AI && Core.Singleton.Get<GameRegistry>().IsHost())
			{
				gameNet.TCP.SendPacket(43);
			}
		}

		private void _ProcessDamage(ref sPieceObject attackedPiece, DamageInfoStruct damageinfo)
		{
			float num = 0f;
			if (defensivePower > 0)
			{
				// Reduction factor is 2000/(defence+2000): defence 500 gives 0.8, so 1000 damage
				// removes 800. The result is truncated to int, and defence of zero or below takes
				// full damage.
				float num2 = 2000f / (defensivePower + 2000f);
				num = (float)damageinfo.fAbsoluteDamage_s * num2;
			}
			else
			{
				num = (float)damageinfo.fAbsoluteDamage_s;
			}
			attackedPiece.health -= (int)num;
		}

		private void _ProcessAttack(GameActor attacker)
		{
			// Hits actors on the Character layer within radius of the object's centre.
			Collider[] array = Physics.OverlapSphere(_cachedTransform.position, radius, _layermask);
			if (array.Length == 0)
			{
				return;
			}
			// _damageInfo is a shared field, so amount, attacker and type are reset on every
			// explosion.
			_damageInfo.fDamageAmount = absoluteDamage;
			_damageInfo.attackerTop = attacker;
			_damageInfo.eDamageType = EDamageType.ObjectExplosion;
			GameActor gameActor;
			GameCharacter gameCharacter = attacker as GameCharacter;
			// Single play applies damage directly and skips actors tagged SwissTeam. In other
			// modes one client sends: the attacker's owner, or the host for AI, non-character
			// and team-2 attackers.
			if (Util.IsSinglePlay())
			{
				for (int i = 0; i != array.Length; i++)
				{
					gameActor = GameActor.toActor(array[i].gameObject);
					if (!(gameActor.tag == "SwissTeam"))
					{
						gameActor.OnAttacked(attacker, _damageInfo, false);
					}
				}
			}
			else if (gameCharacter != null && gameCharacter.GamePlayerStatus == ePlayerStatus.Mine)
			{
				_SendDamageInfos(attacker, array, _damageInfo);
			}
			else if (gameCharacter == null || gameCharacter.GamePlayerStatus == ePlayerStatus.AI)
			{
				if (Core.Singleton.Get<GameRegistry>().IsHost())
				{
					_SendDamageInfos(attacker, array, _damageInfo);
				}
			}
			else if (gameCharacter.GetTeamID() == 2 && Core.Singleton.Get<GameRegistry>().IsHost())
			{
				_SendDamageInfos(attacker, array, _damageInfo);
			}
		}

		/// <summary>
		/// The first pass counts targets that are neither the attacker nor on its team and writes
		/// the count as a byte. The second pass applies the same filter, so the count matches the
		/// records that follow. Packet 34 is sent only if at least one record was written.
		/// </summary>
		private void _SendDamageInfos(GameActor attacker, Collider[] colliders, DamageInstance damage)
		{
			GameNet gameNet = Core.Singleton.Get<GameNet>();
			Packet packetForSend = gameNet.TCP.GetPacketForSend();
			packetForSend.Write(attacker.uNetId);
			int count = 0;
			for (int c = 0; c < colliders.Length; c++)
			{
				GameActor target = GameActor.toActor(colliders[c].gameObject);
				if (!(attacker == target) && attacker.GetTeamID() != target.GetTeamID())
				{
					count++;
				}
			}
			packetForSend.Write((byte)count);
			bool flag = false;
			for (int i = 0; i < colliders.Length; i++)
			{
				GameActor gameActor = GameActor.toActor(colliders[i].gameObject);
				if (!(attacker == gameActor) && attacker.GetTeamID() != gameActor.GetTeamID())
				{
					flag = true;
					packetForSend.Write(gameActor.uNetId);
					packetForSend.Write(damage.DamageFlag);
					packetForSend.Write((byte)damage.eDamageType);
					packetForSend.Write((byte)damage.eHitBoxAttacked);
					if (Util.IsPVPModePlay())
					{
						// In PvP each target takes 65% of its own max health (2000 gives 1300),
						// which overwrites the amount in the shared instance.
						damage.fDamageAmount = (float)(int)gameActor.Status.MaxHealth_s * 0.65f;
					}
					packetForSend.Write(damage.fDamageAmount);
					if (damage.attackerWeapon != null)
					{
						packetForSend.Write(damage.attackerWeapon.iActorID);
					}
					else
					{
						packetForSend.Write(-1);
					}
					if (damage.attackerProjectile != null)
					{
						packetForSend.Write(damage.attackerProjectile.iActorID);
					}
					else
					{
						packetForSend.Write(-1);
					}
					int value = -1;
					if (damage.hitBox != null)
					{
						value = damage.hitBox.arrayIndex;
					}
					packetForSend.Write(value);
					packetForSend.Write(damage.vHitPosition);
					packetForSend.Write(gameActor.iActorID);
				}
			}
			if (flag)
			{
				gameNet.TCP.SendPacket(34);
			}
		}

		/// <summary>
		/// Single-target form: same fields as one record of _SendDamageInfos, with the target's net
		/// ID after the attacker's and no count, sent as packet 28.
		/// </summary>
		private void _SendDamageInfo(GameActor attacker, GameActor attacked, DamageInstance damage)
		{
			GameNet gameNet = Core.Singleton.Get<GameNet>();
			Packet packetForSend = gameNet.TCP.GetPacketForSend();
			packetForSend.Write(attacker.uNetId);
			packetForSend.Write(attacked.uNetId);
			packetForSend.Write(damage.DamageFlag);
			packetForSend.Write((byte)damage.eDamageType);
			packetForSend.Write((byte)damage.eHitBoxAttacked);
			packetForSend.Write(damage.fDamageAmount);
			if (damage.attackerWeapon != null)
			{
				packetForSend.Write(damage.attackerWeapon.iActorID);
			}
			else
			{
				packetForSend.Write(-1);
			}
			if (damage.attackerProjectile != null)
			{
				packetForSend.Write(damage.attackerProjectile.iActorID);
			}
			else
			{
				packetForSend.Write(-1);
			}
			int value = -1;
			if (damage.hitBox != null)
			{
				value = damage.hitBox.arrayIndex;
			}
			packetForSend.Write(value);
			packetForSend.Write(damage.vHitPosition);
			packetForSend.Write(attacked.iActorID);
			gameNet.TCP.SendPacket(28);
		}

		/// <summary>
		/// After the delay only the host announces the spawn (host ID, code 22, uniqueID) and
		/// unhides the renderer; on other clients this coroutine leaves it hidden.
		/// </summary>
		private IEnumerator Setup_FirstSpawn()
		{
			yield return new WaitForSeconds(firstSpwanTime);
			if (Core.Singleton.Get<GameRegistry>().IsHost())
			{
				GameNet gameNet = Core.Singleton.Get<GameNet>();
				Packet packetForSend = gameNet.TCP.GetPacketForSend();
				packetForSend.Write(Core.Singleton.Get<GameRegistry>().HostID);
				packetForSend.Write((ushort)22);
				packetForSend.Write((uint)uniqueID);
				gameNet.TCP.SendPacket(22);
				MeshRenderer componentInChildren = base.gameObject.GetComponentInChildren<MeshRenderer>();
				if (componentInChildren != null)
				{
					componentInChildren.enabled = true;
				}
			}
		}

		/// <summary>
		/// Only renderers whose first material uses usf/CharacterShader take part; their original
		/// rim colour and power are saved so they can be restored. Renderer.materials returns
		/// per-renderer instances, so changes do not touch shared materials.
		/// </summary>
		private void InitialHitEffectShaderInteractiveObject()
		{
			if (rendererUseHitEffect == null || rendererUseHitEffect.Length == 0)
			{
				return;
			}
			sHEShaderInfo = new s_HitEffectShaderInfoInteractiveObject[rendererUseHitEffect.Length];
			for (int i = 0; i < sHEShaderInfo.Length; i++)
			{
				sHEShaderInfo[i].enable = false;
				if (!(rendererUseHitEffect[i] == null))
				{
					Shader sharedShader = rendererUseHitEffect[i].materials[0].shader;
					if (!(sharedShader == null) && sharedShader.name == "usf/CharacterShader")
					{
						sHEShaderInfo[i].mat = rendererUseHitEffect[i].materials[0];
						sHEShaderInfo[i].color = sHEShaderInfo[i].mat.GetColor("_RimColor");
						sHEShaderInfo[i].RimPower = sHEShaderInfo[i].mat.GetFloat("_RimPower");
						sHEShaderInfo[i].value = hitEffectWhiteValue;
						sHEShaderInfo[i].enable = true;
						bWhiteEffect = true;
					}
				}
			}
		}

		public void HitEffectShaderInteractiveObject()
		{
			// The effect runs only if the first renderer's entry is enabled, even when later
			// renderers use the rim shader.
			if (sHEShaderInfo != null && sHEShaderInfo.Length != 0 && sHEShaderInfo[0].enable)
			{
				StopCoroutine("HitEffectShaderExcuteInteractiveObject");
				for (int i = 0; i < sHEShaderInfo.Length; i++)
				{
					if (!sHEShaderInfo[i].enable)
					{
						continue;
					}
					// Restarting sets every enabled material to a white rim at
					// hitEffectWhiteValue, then starts the fade again from there.
					sHEShaderInfo[i].value = hitEffectWhiteValue;
					sHEShaderInfo[i].mat.SetFloat("_RimPower", sHEShaderInfo[i].value);
					sHEShaderInfo[i].mat.SetColor("_RimColor", new Color(1f, 1f, 1f, 1f));
				}
				StartCoroutine("HitEffectShaderExcuteInteractiveObject");
			}
		}

		private IEnumerator HitEffectShaderExcuteInteractiveObject()
		{
			while (true)
			{
				// Each frame the value grows by deltaTime squared times hitEffectRedoValue. At 60
				// fps that is about 0.000278 × 500 ≈ 0.14 per frame, so going from -0.5 to a
				// RimPower of 2 takes about 18 frames.
				float f = Time.deltaTime * Time.deltaTime;
				float value = f * hitEffectRedoValue;
				bool bStop = false;
				for (int i = 0; i < sHEShaderInfo.Length; i++)
				{
					if (!sHEShaderInfo[i].enable)
					{
						continue;
					}
					sHEShaderInfo[i].value += value;
					if (sHEShaderInfo[i].value >= sHEShaderInfo[i].RimPower)
					{
						bStop = true;
						sHEShaderInfo[i].value = sHEShaderInfo[i].RimPower;
					}
					sHEShaderInfo[i].mat.SetFloat("_RimPower", sHEShaderInfo[i].value);
				}
				// As soon as any entry reaches its saved RimPower, all entries get back their
				// original power and colour and the fade ends.
				if (bStop)
				{
					for (int j = 0; j < sHEShaderInfo.Length; j++)
					{
						if (!sHEShaderInfo[j].enable)
						{
							continue;
						}
						sHEShaderInfo[j].mat.SetFloat("_RimPower", sHEShaderInfo[j].RimPower);
						sHEShaderInfo[j].mat.SetColor("_RimColor", sHEShaderInfo[j].color);
					}
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Repeats the hit flash every flashTime seconds for as long as the object is active.
		/// </summary>
		private IEnumerator FlashUsableObject()
		{
			while (true)
			{
				yield return new WaitForSeconds(flashTime);
				HitEffectShaderInteractiveObject();
			}
		}
	}
}
