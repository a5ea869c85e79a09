/*
 * Requests effect-category sounds only when prefabs are listed and the object has a
 * ParticleSystem; Generate creates nothing.
 */
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;
using Assets.Scripts.Utility;
using System.Collections.Generic;
using UnityEngine;

public class EffectSound : SoundPresenter
{
    private ParticleSystem _particle;

    [SerializeField]
    private List<GameObject> _prefabs = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();

        // With no prefabs listed, _particle stays unset and nothing is fetched.
        if (0 >= _prefabs.Count) return;

        _particle = GetComponent<ParticleSystem>();

        if (null != _particle)
        {
            Fetch(eSoundCategory.SND_Effect);
        }
    }

    public override void Generate()
    {   
    }
}
