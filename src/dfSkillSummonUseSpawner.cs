/*
 * Triggers a summon by passing a named event to the owner's custom animation-event handler. This
 * happens right away at skill entry when auto start is set, or when an animation event with the
 * same name arrives.
 */
using UnityEngine;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Scenes;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class SummonEventInfo
{
    public string eventName;
    /// <summary>
    /// When true, EnterSkill fires the event at once instead of waiting for the animation.
    /// </summary>
    public bool bAutoStartEnter;
}

[Serializable]
public class dfSkillSummonUseSpawner : dfSkillInfo
{
    public SummonEventInfo spawnEventInfo;
    
    public dfSkillSummonUseSpawner() : base(true) { }

    public override void InitSkill(GameCharacter owner)
    {
        base.InitSkill(owner);
    }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        // An empty name skips the auto start; the GeneralSkillStart notice is sent either way.
        if(spawnEventInfo.bAutoStartEnter && spawnEventInfo.eventName != string.Empty)
        {
            ownerCharacter.OnCustomAnimEvent(spawnEventInfo.eventName);
        }
        ownerCharacter.Controller.SkillStateInfo(SkillStartInformation.GeneralSkillStart);
    }

    public override void OnAnimEvent(string eventName)
    {
        base.OnAnimEvent(eventName);
        // spawnEventInfo must be set, and only an exact name match passes the event on.
        if (spawnEventInfo.eventName == eventName)
        {
            ownerCharacter.OnCustomAnimEvent(spawnEventInfo.eventName);
        }
    }

}
