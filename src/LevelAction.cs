/*
 * Runs a level-scripted command on a chosen set of actors whenever this actor receives an Activate
 * event. At start it disables its own component updates, switches the object off if no command is
 * set, prepares the event to forward and copies the move path into world positions. ExecuteAction
 * first builds the target list from TargetType. It then hands each non-null target to the wait,
 * move or skill helper, or forwards the prepared event to it.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Cores;
using Assets.Scripts.User;
using Assets.Scripts.Utility;

[GameActorUsage(ActorPlacable.Placable)]
public class LevelAction : GameActor {

    [System.Serializable]
    public enum  EActionCommand{
        None,
        Wait,       //대기상태.
        Move,       //이동하기.
        Skill,    //스킬사용
        Activate,
        DeActivate
    }

    [System.Serializable]
    public class SkillCommandStruct {
        public ESkillCommand command;
        public string skillName;
        public float coolTime;
        public GameActor targetActor;
    }

    [System.Serializable]
    public enum ESkillCommand {
        Use,
        Enable,
        Disable,
        ClearCoolTime,
        StartCoolTime,
    }

    public EActionCommand  command;
    /// <summary>
    /// Chooses how ExecuteAction builds its target list; TargetTeamID is read only for players and
    /// TargetActors only for specific.
    /// </summary>
    public GameTrigger.ETriggerEventReceiverType  TargetType = GameTrigger.ETriggerEventReceiverType.boss;    
    public int TargetTeamID;
    public GameActor[] TargetActors;    

    public float   WaitTime;    
    public Transform[] MovePath;

    /// <summary>
    /// World positions are copied from MovePath once in StartActor, so moving the path transforms
    /// afterwards does not change the route.
    /// </summary>
    Vector3[] pathPositions;

    public SkillCommandStruct[] SkillCommands;

    /// <summary>
    /// One instance is reused for every Use command and cleared before each fill, so no parameter
    /// is allocated per call.
    /// </summary>
    SkillParam tempSkillParam = new SkillParam();

    /// <summary>
    /// The helpers check targets against this type before casting them to GameCharacter.
    /// </summary>
    System.Type skillCheckActorType = typeof( GameCharacter );
	
	/// <summary>
	/// Set only for Activate and DeActivate commands; the same instance is forwarded to every
	/// target.
	/// </summary>
	ActorEvent tempEvent = new ActorEvent();

    protected override void StartActor()
    {
        base.StartActor();

        // Disabling the component stops Unity calling its per-frame methods; the actor is driven
        // only through OnActorEvent.
        this.enabled = false;

        if(command == EActionCommand.None)
        {
            // With no command there is nothing to execute, so the object is switched off.
            gameObject.SetActive(false);
        }

        if (command == EActionCommand.Activate)
        {
            tempEvent.eEventID = EActorEvent.Activate;
        }
        else if (command == EActionCommand.DeActivate)
        {
            tempEvent.eEventID = EActorEvent.DeActivate;
        }


        // Null entries are skipped, so a path of [A, null, B] yields two positions; a null
        // MovePath yields an empty array rather than null.
        List<Vector3> posList = new List<Vector3>();
        if (MovePath != null)
        {
            for (int i = 0; i < MovePath.Length; i ++)
            {
                if (MovePath[i] == null)
                    continue;

                posList.Add(MovePath[i].transform.position);
            }
        }
        pathPositions = posList.ToArray();
    }

    public override void OnActorEvent(ActorEvent eventfromactor)
    {
        if (eventfromactor == null)
            return;

        base.OnActorEvent(eventfromactor);

        // Any Activate event runs the configured command, whatever it is; other events only reach
        // the base handler.
        if (eventfromactor.eEventID == EActorEvent.Activate)
        {
            ExecuteAction();
        }
    }
    
    public void ExecuteAction()
    {       
        GameActor[] targetActors = null;

        switch (TargetType)
        {
            case GameTrigger.ETriggerEventReceiverType.players:
                // Each player is mapped to its GameCharacter; null characters are skipped by the
                // loops below.
                Player[] plys = Core.Singleton.Get<GameRegistry>().BattleRoom.GetPlayers(TargetTeamID, true);
                targetActors = new GameActor[plys.Length];
                for (int pi = 0; pi < plys.Length; pi++)
                {
                    targetActors[pi] = plys[pi].GameCharacter;
                }                
                break;
            case GameTrigger.ETriggerEventReceiverType.boss:
                 targetActors = GetGameInfo().AllBoss();
                break;
            case GameTrigger.ETriggerEventReceiverType.monsters:
                 targetActors = GetGameInfo().AllMonsters();
                break;
            case GameTrigger.ETriggerEventReceiverType.specific:
                targetActors = TargetActors;               
                break;
        }

        //command execute
        if (targetActors == null)
            return;
        
        switch (command)
        {
		    case EActionCommand.Wait:
                for (int i = 0; i < targetActors.Length; i++)
                {
                    if (targetActors[i] == null)
                        continue;
                    CommandWait(targetActors[i], WaitTime);
                }
                break;
		    case EActionCommand.Move:
                for (int i = 0; i < targetActors.Length; i++)
                {
                    if (targetActors[i] == null)
                        continue;
                    CommandMove(targetActors[i], pathPositions);
                }
                break;
            case EActionCommand.Skill:
                // With no skill commands configured, no target is touched.
                if (SkillCommands == null || SkillCommands.Length == 0)
                    return;
                for (int i = 0; i < targetActors.Length; i++)
                {
                    if (targetActors[i] == null)
                        continue;
                    CommandSkill(targetActors[i], SkillCommands);
                }
                break;
            case EActionCommand.Activate:
            case EActionCommand.DeActivate:
                if (targetActors == null)
                    return;
                for (int i = 0; i < targetActors.Length; i++)
                {
                    if (targetActors[i] == null)
                        continue;
                    // The same prepared event goes to each target, carrying the Activate or
                    // DeActivate id chosen in StartActor.
                    targetActors[i].OnActorEvent(tempEvent);
                }               
                break;
        }

    }

    void CommandWait(GameActor target, float time)
    {
        // Wait and Move only affect AI-controlled characters; other actors are ignored.
        if (target.IsSameOrSubClass(skillCheckActorType) == false)
                return;

        GameCharacter targetC = target as GameCharacter;
        if (targetC.bAIControlled == false)
            return;

        // The explicit cast requires an AI-controlled character's controller to be an
        // AIController.
        AIController controller = (AIController)targetC.Controller;
        if (controller != null)
        {
            controller.AIWait(time);
        }
    }

    void CommandMove(GameActor target, Vector3[] paths)
    {
        if (target.IsSameOrSubClass(skillCheckActorType) == false)
            return;

        GameCharacter targetC = target as GameCharacter;
        if (targetC.bAIControlled == false)
            return;

        AIController controller = (AIController)targetC.Controller;
        // The shared path array is passed to every target, so all targets follow the same
        // positions.
        controller.MoveViaPath(paths);
    }

    void CommandSkill(GameActor target, SkillCommandStruct[] skillcmds)
    {
        if (target.IsSameOrSubClass(skillCheckActorType) == false)
            return;

        GameCharacter targetC = target as GameCharacter;
        // Skill commands do not require AI control, but characters without skills are ignored.
        if (targetC.hasSkills == false)
            return;

        // Commands run in array order, so a ClearCoolTime placed before a Use takes effect before
        // the skill is started.
        for (int i = 0; i < skillcmds.Length; i ++)
        {
            switch (skillcmds[i].command)
            {
                case ESkillCommand.Use:
                    // tempSkillParam is shared and filled with the skill's target, and the skill
                    // calls below are passed this parameter; with no target they are passed null,
                    // so the skill picks its own.
                    tempSkillParam.Clear();
                    if (skillcmds[i].targetActor != null)
                    {
                        tempSkillParam.actorVar1 = skillcmds[i].targetActor;                                                    
                    }
                    
                    // AI characters start the skill through StartAISkill; all others go through
                    // CheckAndStartSkill.
                    if (targetC.bAIControlled)
                    {
                        targetC.skillManager.StartAISkill(skillcmds[i].skillName, true, skillcmds[i].targetActor != null ? tempSkillParam : null);
                    }
                    else
                    {
                        targetC.skillManager.CheckAndStartSkill(skillcmds[i].skillName, true, skillcmds[i].targetActor != null ? tempSkillParam : null);
                    }
                    break;
                case ESkillCommand.Enable:
                    targetC.skillManager.SkillEnable(skillcmds[i].skillName, true);
                    break;
                case ESkillCommand.Disable:
                    targetC.skillManager.SkillEnable(skillcmds[i].skillName, false);
                    break;
                case ESkillCommand.ClearCoolTime:
                    // Clearing sets the cooldown to zero; StartCoolTime below uses the entry's
                    // coolTime instead, so a coolTime of 5 gives SetCoolTime(skillName, 5).
                    targetC.skillManager.SetCoolTime(skillcmds[i].skillName, 0.0f);
                    break;
                case ESkillCommand.StartCoolTime:
                    targetC.skillManager.SetCoolTime(skillcmds[i].skillName, skillcmds[i].coolTime);
                    break;
            }
        }
    }
}
