/*
 * Component that holds serialized arrays of shaders, textures, materials and audio clips on a
 * GameObject.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    [Serializable]
    public class BundleShareInfo : MonoBehaviour
    {
        public Shader[] shaderList;
        public Texture[] textureList;
        public Material[] materialList;
        public AudioClip[] soundList;
    }

}
