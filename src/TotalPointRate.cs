/*
 * Holds one float rate per combat stat, serializable so Unity can save it and show each field
 * under its Header label in the Inspector.
 */
using UnityEngine;
using System;

[Serializable]
public struct TotalPointRate
{
    [Header("Damage")]
    public float fDamageRate;
    [Header("Fire Rating")]
    public float fFireRatingRate;
    [Header("Critical Damege")]
    public float fCriticalDamageRate;
    [Header("Critical Ratio")]
    public float fCriticalRatioRate;
    [Header("Piercing")]
    public float fPiercingRate;

    /// <summary>
    /// Headers only label fields in the Inspector; Unity serializes the values by field name, not
    /// by header.
    /// </summary>
    [Header("FinalDamage")]
    public float fFinalDamageRate;
    [Header("AttrDamage")]
    public float fAttrDamataRate;
    [Header("Cartridge")]
    public float fCartridgeRate;

    [Header("Health")]
    public float fHealthRate;
    [Header("Defence")]
    public float fDefenceRate;
    [Header("FinalDamageDefence")]
    public float fFinalDamageDefenceRate;

    [Header("Speed")]
    public float fSpeedRate;
    [Header("CriResist")]
    public float fCriResistRate;

    [Header("SkillCool")]
    public float fSkillCoolRate;

    [Header("AttrResist")]
    public float fAttrResistRate;
}
