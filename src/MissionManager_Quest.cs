/*
 * Chooses the processor object that UpdateQuestInfo uses to count progress for each clear
 * condition.
 */
using UnityEngine;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Quest;

public partial class MissionManager : MonoBehaviour
{
    /// <summary>
    /// None and Count get null, so Init leaves them without a processor, and conditions not listed
    /// get a plain QuestBase. Value-checking conditions differ in comparison (Over or Equal) and
    /// range (ALL or ONCE). Daily and weekly counters share Quest_CycleDays, and DailyClear uses
    /// the daily accrue type.
    /// </summary>
    QuestBase CreateQuestProc(ENewCondition _type)
    {
        if (_type == ENewCondition.None || _type == ENewCondition.Count)
            return null;

        QuestBase quest = null;
        switch (_type)
        {
            case ENewCondition.CharacterMaxLevel:
            case ENewCondition.PVP_Rank:
            case ENewCondition.WeaponMaxLevel:
                quest = new Quest_CheckValue(ECheckValueType.Over_ClearValue, eClearRange.ALL, _type);
                break;
            case ENewCondition.Friend_ADD:
                quest = new Quest_Check_GreaterCount(_type);
                break;
            case ENewCondition.Get_Item:
                quest = new Quest_CheckValue(ECheckValueType.Equal_ClearValue, eClearRange.ALL, _type);
                break;
            case ENewCondition.IngamePlay:
                quest = new Quest_IngamePlay(_type);
                break;
            case ENewCondition.Victory:
                quest = new Quest_Victory(_type);
                break;
            case ENewCondition.AssistCount:
            case ENewCondition.HeadShotCount:
            case ENewCondition.KillCount:
                quest = new Quest_CheckValue(ECheckValueType.Equal_ClearValue, eClearRange.ONCE, _type);
                break;

            case ENewCondition.DailyCounting:
                quest = new Quest_CycleDays(EQuestType.Daily);
                break;

            case ENewCondition.WeeklyCounting:
                quest = new Quest_CycleDays(EQuestType.Weekly);
                break;

            case ENewCondition.DailyClear:
                quest = new Quest_AccrueMissionType(EQuestType.Daily, _type);
                break;

            default:
                quest = new QuestBase(_type);
                break;
        }

        return quest;
    }
}
