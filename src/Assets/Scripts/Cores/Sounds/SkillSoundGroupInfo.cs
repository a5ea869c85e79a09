using System;
using UnityEngine;

namespace Assets.Scripts.Cores.Sounds
{
    //////////////////스킬 사운드 그룹정보//////////////////
    [Serializable]
    public class SkillSoundGroupInfo
    {
        public bool bEnable = false;                        //그룹 사운드 사용 여부
        public string GroupTag = string.Empty;                 //사운드 그룹 태그 명
        public bool Loop = false;                           //반복 사용 여부
        /// <summary>
        /// Rolloff mode and the distance range set how the group's sound fades with distance;
        /// volume is limited to 0 to 1.
        /// </summary>
        public AudioRolloffMode RolloffMode;
        public float MinDistance = 1f;
        public float MaxDistance = 500f;
        [Range(0, 1)]
        public float volume = 1f;
    }
}
