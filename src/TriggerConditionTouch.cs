/*
 * Fires a trigger condition when a collider enters or leaves this object's collider, depending on
 * eVolumeCheck. The collider is switched off at start, on by StartChecking and off by
 * StopChecking, so callbacks only arrive while checking. Matches go through one of three exclusive
 * filters, the local player, a boss, or a layer mask with an optional team, before OnTrigger.
 */
using UnityEngine;

[TriggerConditionName("Volume Touch")]
public class TriggerConditionTouch : TriggerCondition {

	public enum EVolumeCheck
	{
		Enter,
		Exit,
	};

	public EVolumeCheck eVolumeCheck;

	public LayerMask DetectMask;

	[Tooltip("-1 : all team")]
	public int	CheckTeamID;

	public bool bDetectPlayer;

	public bool bDetectBoss;
	
	// init setting
	bool	bInitTriggerSet;
	bool	bInitEnableFlag;

	public override void OverrideStart ()
	{
		base.OverrideStart ();

		if (GetComponent<Collider>() != null)
		{
			bInitTriggerSet = GetComponent<Collider>().isTrigger;
			GetComponent<Collider>().enabled = false;
			// This is read after the collider was disabled, so it is false and Restart leaves the
			// collider off until StartChecking.
			bInitEnableFlag = GetComponent<Collider>().enabled;
		}
	}

	public override void StartChecking ()
	{
		base.StartChecking ();

		if (GetComponent<Collider>() != null)
		{
			GetComponent<Collider>().enabled = true;
		}
	}

	public override bool StopChecking ()
	{
		base.StopChecking ();

		if (GetComponent<Collider>() != null)
		{
			GetComponent<Collider>().enabled = false;
		}

		return true;
	}

	public override void Restart ()
	{
		base.Restart ();
				
		if (GetComponent<Collider>() != null)
		{
			GetComponent<Collider>().isTrigger = bInitTriggerSet;
			GetComponent<Collider>().enabled = bInitEnableFlag;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if(eVolumeCheck == EVolumeCheck.Enter)
			TriggerCheck(other);	
	}

	void OnTriggerExit(Collider other)
	{
		if(eVolumeCheck == EVolumeCheck.Exit)
			TriggerCheck(other);	
	}

	void TriggerCheck(Collider other)
	{
		// Enter and exit callbacks both route here, each only for its own check mode.
		// When set, boss and layer checks are never reached, even for colliders that are not
		// players.
		if(bDetectPlayer)
		{
			// Player and TeamMate tags both pass, but only the local player's actor fires.
			if(other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("TeamMate"))
			{
				GameActor Player = GameActor.toActor(other.gameObject);

				if(Player.IsMyPlayerActor())
				{
					OnTrigger(Player);
				}
			}
			return;
		}

		if(bDetectBoss)
		{
			GameActor boss = GameActor.toActor(other.gameObject);

			if(boss != null && boss.eActorRole == ActorRole.BossMonster)
			{
				OnTrigger(boss);
			}

			return;
		}

		// Bit test of the collider's layer against the mask: layer 8 matches when bit value 256 is
		// set.
		if((DetectMask.value & 1 << other.gameObject.layer) > 0)
		{
			
			GameActor actor = GameActor.toActor(other.gameObject);
			if(actor == null)
				return;
			
			// Actors without team info never fire, even when CheckTeamID is -1.
			if(actor.teamInfo == null)
				return;
			
			if(CheckTeamID != -1 && actor.teamInfo.iTeamID != CheckTeamID)
				return;
			
			OnTrigger(GameActor.toActor(other.gameObject));
		}
	}
}
