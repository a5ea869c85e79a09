/*
 * Creates one shield object per InitSkill and keeps it hidden until the skill's "Shield" action
 * updates. It is then moved to the owner and activated for shieldTime. If the prefab carries a
 * SelfCheckDeActive component, that component receives the radius of the prefab's SphereCollider
 * and is told about each activation.
 */
using Assets.Scripts.Cores;
using System;
using UnityEngine;

[Serializable]
public class dfSkillShield : dfSkillInfo
{
    public GameObject shieldPrefab;
    /// <summary>
    /// Created once in InitSkill and reused by every use of the skill; it is not parented to the
    /// owner.
    /// </summary>
    private GameObject shieldObj;
    SelfCheckDeActive selfCheckComp;

    public float shieldTime = 10f;

    public dfSkillShield()
        : base(true) { }

    public override void InitSkill(GameCharacter owner)
    {
        base.InitSkill(owner);
        LoadShieldEffect();
    }

    void LoadShieldEffect()
    {
        // With no prefab, shieldObj stays null, and UpdateAction then does nothing.
        if(shieldPrefab != null)
            shieldObj = UnityEngine.Object.Instantiate(shieldPrefab, Vector3.zero, Quaternion.identity);
        if (shieldObj != null)
        {
            selfCheckComp = shieldObj.GetComponent<SelfCheckDeActive>();
            if(selfCheckComp != null)
            {
                var coll = shieldObj.GetComponent<SphereCollider>();
                // Copies the collider radius so the component knows how large the shield is.
                if (coll != null)
                    selfCheckComp.shieldRadius = coll.radius;
            }
            // Hidden until the Shield action runs.
            shieldObj.SetActive(false);
        }
    }

    public override void EnterSkill(SkillParam param)
    {
        base.EnterSkill(param);
        
    }

    public override void ExitSkill()
    {
        base.ExitSkill();
    }

    public override ESkillUpdateResult UpdateAction(ActionInSkill action, GameInput ownerInput, float timeDelta)
    {
        var result = base.UpdateAction(action, ownerInput, timeDelta);
        
        // Runs on each call for the Shield action, so repeated updates move the shield again and
        // call OnObjectActive again.
        if (action.ActionName == "Shield")
        {
            if (shieldObj != null)
            {
                shieldObj.transform.position = ownerCharacter.position;
                shieldObj.SetActive(true);
                if(selfCheckComp != null)
                {
                    // shieldTime is 10 by default.
                    selfCheckComp.OnObjectActive(shieldTime, ownerCharacter);
                }
            }
        }
        return result;
    }
}
