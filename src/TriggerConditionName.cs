/*
 * Attribute that gives a TriggerCondition subclass the display name GameTrigger registers and
 * lists.
 */
using System;
using System.Reflection;

using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Assembly | System.AttributeTargets.Class)]  
public class TriggerConditionName : System.Attribute {
    public readonly string Name;

    public TriggerConditionName(string name) {
        Name = name;
    }
}
