/*
 * Holds inspector-serialized sound tables and runs no logic: one list maps a PhysicMaterial to
 * sound prefabs, one maps an EActorImpact kind to sound prefabs, and one is a plain string list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Assets.Scripts.Cores;
using Assets.Scripts.Cores.Resources;
using Assets.Scripts.Cores.Sounds;

namespace Assets.Scripts.InGame.Sounds
{
    class HitSound : Presenter
    {
        [Serializable]
        public class MaterialSoundInfo
        {
            public PhysicMaterial physicMaterial;

            public List<GameObject> materialSound = new List<GameObject>();
        }

        [Serializable]
        public class HitSoundInfo
        {
            public EActorImpact type = EActorImpact.None;

            public List<GameObject> hitSound = new List<GameObject>();
        }

        public List<MaterialSoundInfo> materialSounds = new List<MaterialSoundInfo>();

        /// <summary>
        /// The 6 only presizes the list; it does not cap its length.
        /// </summary>
        public List<HitSoundInfo> hitSounds = new List<HitSoundInfo>(6);
       
        public List<string> highVolumeLevelObj = new List<string>();
    }
}
