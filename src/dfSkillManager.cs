using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Cores;
using Assets.Scripts.Utility;

/// <summary>
/// A character's skills. Each skill is the character's own copy of its table row. Slot skills are
/// numbered in the order they were added, the gun skills after them. One skill at a time plays as
/// the current skill; buff skills run beside it in RunBuffSkills. Skills that are not playing cool
/// down every update.
/// </summary>
public class dfSkillManager
{
	public dfSkillInfo currentSkill;
	public List<dfSkillBuff> RunBuffSkills = new List<dfSkillBuff>();
	// The chance in percent that an AI goes on with a skill it may use.
	public int skillSuccessValue = 100;

	private GameCharacter _owner;
	private readonly List<dfSkillInfo> _skills = new List<dfSkillInfo>();
	private readonly List<dfSkillInfo> _gunSkills = new List<dfSkillInfo>();

	public int skillCount
	{
		get { return _skills.Count; }
	}

	public int gunSkillCount
	{
		get { return _gunSkills.Count; }
	}

	public bool IsInSkillState
	{
		get { return currentSkill != null; }
	}

	public void AddSkill(dfSkillInfo info, bool bIsGunSkill, int skillLevel, int usingCount = -1, long skillISN = -1L)
	{
		if (info == null)
			return;

		dfSkillInfo skill = Object.Instantiate(info);
		skill.IsGunSkill = bIsGunSkill;
		skill.SkillISN = skillISN;
		if (usingCount >= 0)
			skill.SetUsingCount(usingCount);

		if (bIsGunSkill)
			_gunSkills.Add(skill);
		else
			_skills.Add(skill);

		ApplyLevel(skill, skillLevel);
		if (_owner != null)
			skill.InitSkill(_owner);
	}

	public void InitSkillManager(GameCharacter owner)
	{
		_owner = owner;
		foreach (dfSkillInfo skill in AllSkills())
			skill.InitSkill(owner);
	}

	public void SetSkillLevel(int skillFactoryIndex, int skillLevel)
	{
		foreach (dfSkillInfo skill in AllSkills())
		{
			if (skill.iFactoryIndex == skillFactoryIndex)
				ApplyLevel(skill, skillLevel);
		}
	}

	private void ApplyLevel(dfSkillInfo skill, int skillLevel)
	{
		if (skillLevel <= 0)
			return;
		dfSkillLevelData levelData = Core.Presenter.Get<GameFactory>().GetFactoryItem<dfSkillLevelData>(skill.iFactoryIndex);
		if (levelData == null || levelData.skillData.Length == 0)
			return;
		skill.ClearSkillAbilityValue();
		skill.ApplySkillAbilities(levelData.GetLevelAbilities(skillLevel));
	}

	public dfSkillInfo GetSkillByIndex(int index)
	{
		if (index < 0)
			return null;
		if (index < _skills.Count)
			return _skills[index];
		index -= _skills.Count;
		return index < _gunSkills.Count ? _gunSkills[index] : null;
	}

	public bool IsSkillUsable(int index)
	{
		dfSkillInfo skill = GetSkillByIndex(index);
		return skill != null && skill.isUsable && IsGunSkillReady(skill);
	}

	private bool IsGunSkillReady(dfSkillInfo skill)
	{
		if (!skill.IsGunSkill)
			return true;
		CharacterHuman human = _owner as CharacterHuman;
		return human == null || human.gunSkillManager == null || !human.IsMyPlayerActor() || human.gunSkillManager.IsEnableGunSkill();
	}

	public bool CheckAndStartSkill(int index, bool bForceUse, SkillParam param = null)
	{
		return StartSkill(GetSkillByIndex(index), bForceUse, param, true);
	}

	public bool CheckAndStartSkill(string skillName, bool bForceUse, SkillParam param)
	{
		return StartSkill(FindSkill(skillName), bForceUse, param, true);
	}

	public bool StartAISkill(string skillName, bool bForceUse, SkillParam param)
	{
		return StartSkill(FindSkill(skillName), bForceUse, param, true);
	}

	public bool StartSkillbySkillFactoryIndex(int skillFactoryIndex, bool bForceUse, SkillParam param = null)
	{
		return StartSkill(FindSkill(skillFactoryIndex), bForceUse, param, false);
	}

	/// <summary>
	/// Starts a skill another client reported. A throw waits for the thrower's release notice.
	/// </summary>
	public bool StartSkillbyMultiPlayNotice(int skillFactoryIndex, bool bForceUse, SkillParam param)
	{
		dfSkillThrow throwSkill = FindSkill(skillFactoryIndex) as dfSkillThrow;
		if (throwSkill != null)
			throwSkill.bSyncThrowSkill = true;
		return StartSkill(FindSkill(skillFactoryIndex), bForceUse, param, false);
	}

	public void ThrowSkillbyMultiPlayNotice(int skillFactoryIndex, Vector3 targetPos)
	{
		dfSkillThrow throwSkill = currentSkill as dfSkillThrow;
		if (throwSkill != null && throwSkill.iFactoryIndex == skillFactoryIndex)
			throwSkill.ThrowSkill(targetPos);
	}

	/// <summary>
	/// A skill given its parameters (from the network or a script) starts with them; otherwise the
	/// skill checks that it may be used now and picks its target. Starts made here by the local
	/// player, or by the host for its AI, are sent to the other clients.
	/// </summary>
	private bool StartSkill(dfSkillInfo skill, bool bForceUse, SkillParam param, bool bSend)
	{
		if (skill == null || _owner == null)
			return false;

		dfSkillBuff buff = skill as dfSkillBuff;
		if (buff != null ? RunBuffSkills.Contains(buff) : IsInSkillState)
			return false;

		if (!bForceUse && !IsGunSkillReady(skill))
			return false;

		if (param == null)
		{
			param = new SkillParam();
			if (!skill.CheckSkillUsable(ref param, bForceUse))
				return false;
		}
		else if (!bForceUse && !skill.isUsable)
		{
			return false;
		}

		if (buff != null)
			RunBuffSkills.Add(buff);
		else
			currentSkill = skill;
		skill.EnterSkill(param);

		if (skill.IsGunSkill && _owner.IsMyPlayerActor())
		{
			CharacterHuman human = _owner as CharacterHuman;
			if (human != null && human.gunSkillManager != null)
				human.gunSkillManager.InitGunSkillGage();
		}

		if (bSend && Util.IsMultiPlay())
		{
			if (_owner.IsMyPlayerActor())
				_owner.SendSkillInfo(_owner.uNetId, skill.iFactoryIndex, param);
			else if (_owner.IsAIPlayerActor() && Util.IsHost())
				_owner.SendMonsterSkillInfo(skill.iFactoryIndex, bForceUse, param);
		}
		return true;
	}

	public void Update(float timeDelta)
	{
		foreach (dfSkillInfo skill in AllSkills())
		{
			if (!skill.IsPlaying)
				skill.UpdateCoolTime(timeDelta);
		}

		if (currentSkill != null && currentSkill.UpdateSkill(timeDelta) == ESkillUpdateResult.Complete)
		{
			dfSkillInfo finished = currentSkill;
			currentSkill = null;
			finished.ExitSkill();
		}

		foreach (dfSkillBuff buff in RunBuffSkills.ToArray())
		{
			if (buff.UpdateSkill(timeDelta) == ESkillUpdateResult.Complete)
				StopBuff(buff);
		}
	}

	private void StopBuff(dfSkillBuff buff)
	{
		RunBuffSkills.Remove(buff);
		buff.ExitSkill();
	}

	public void ForceSkillEnd()
	{
		if (currentSkill != null)
		{
			dfSkillInfo finished = currentSkill;
			currentSkill = null;
			finished.ExitSkill();
		}
		foreach (dfSkillBuff buff in RunBuffSkills.ToArray())
			StopBuff(buff);
	}

	public void StopAllGunSkillBuff()
	{
		foreach (dfSkillBuff buff in RunBuffSkills.ToArray())
		{
			if (buff.IsGunSkill)
				StopBuff(buff);
		}
	}

	/// <summary>
	/// The gun skill now running, as the current skill or as a buff.
	/// </summary>
	public dfSkillInfo GetRunningGunSkill()
	{
		if (currentSkill != null && currentSkill.IsGunSkill)
			return currentSkill;
		foreach (dfSkillBuff buff in RunBuffSkills)
		{
			if (buff.IsGunSkill)
				return buff;
		}
		return null;
	}

	/// <summary>
	/// Picks the skill an AI uses now: among the usable slot skills whose target is in reach, one
	/// at random by invoke weight. Null when none fits or the success roll fails.
	/// </summary>
	public dfSkillInfo CheckSkillActiveCondition()
	{
		AIController ctrl = _owner != null ? _owner.Controller as AIController : null;
		if (ctrl == null || Random.Range(0, 100) >= skillSuccessValue)
			return null;

		List<dfSkillInfo> candidates = new List<dfSkillInfo>();
		List<float> weights = new List<float>();
		float total = 0.0f;
		foreach (dfSkillInfo skill in _skills)
		{
			if (!skill.isUsable || !skill.IsSkillReachable(ctrl))
				continue;
			float weight = skill.CaclSkillInvokeWeight(ctrl);
			if (weight <= 0.0f)
				continue;
			candidates.Add(skill);
			weights.Add(weight);
			total += weight;
		}
		if (candidates.Count == 0)
			return null;

		float pick = Random.Range(0.0f, total);
		for (int i = 0; i < candidates.Count; i++)
		{
			pick -= weights[i];
			if (pick <= 0.0f)
				return candidates[i];
		}
		return candidates[candidates.Count - 1];
	}

	public void SkillEnable(string skillName, bool bEnable)
	{
		dfSkillInfo skill = FindSkill(skillName);
		if (skill != null)
			skill.SkillEnabled = bEnable;
	}

	public void SetCoolTime(string skillName, float coolTime)
	{
		dfSkillInfo skill = FindSkill(skillName);
		if (skill != null)
			skill.SetCoolTime(coolTime);
	}

	/// <summary>
	/// Gives every counted skill its full number of uses again, as after a respawn.
	/// </summary>
	public void RefillSkillCount()
	{
		foreach (dfSkillInfo skill in AllSkills())
		{
			if (skill.SkillMaxUsingCount != -1)
				skill.SetUsingCount(skill.SkillMaxUsingCount);
		}
	}

	public void NotifyAttackBox(GameActor attacked, EHitBox hitBoxType)
	{
		if (currentSkill != null)
			currentSkill.NotifyAttackBox(attacked, hitBoxType);
	}

	public void OnActorEvent(ActorEvent actorEvent)
	{
		if (currentSkill != null)
			currentSkill.OnActorEvent(actorEvent);
		foreach (dfSkillBuff buff in RunBuffSkills.ToArray())
			buff.OnActorEvent(actorEvent);
	}

	public void OnAnimEvent(string eventName)
	{
		if (currentSkill != null)
			currentSkill.OnAnimEvent(eventName);
	}

	public void OnSkillSoundEvent(string eventName)
	{
		if (currentSkill != null)
			currentSkill.OnSkillSoundEvent(eventName);
	}

	public void Destroy()
	{
		ForceSkillEnd();
		_skills.Clear();
		_gunSkills.Clear();
	}

	private dfSkillInfo FindSkill(string skillName)
	{
		foreach (dfSkillInfo skill in AllSkills())
		{
			if (skill.SkillName == skillName)
				return skill;
		}
		return null;
	}

	private dfSkillInfo FindSkill(int skillFactoryIndex)
	{
		foreach (dfSkillInfo skill in AllSkills())
		{
			if (skill.iFactoryIndex == skillFactoryIndex)
				return skill;
		}
		return null;
	}

	private IEnumerable<dfSkillInfo> AllSkills()
	{
		foreach (dfSkillInfo skill in _skills)
			yield return skill;
		foreach (dfSkillInfo skill in _gunSkills)
			yield return skill;
	}
}
