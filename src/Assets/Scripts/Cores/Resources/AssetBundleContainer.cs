/*
 * Wraps one loaded AssetBundle with a per-name cache of the assets taken from it. Get loads an
 * asset on its first request, repairs the shaders of GameObject assets and caches the result, and
 * later calls with the same name return the cached object. The shader pass walks a GameObject and
 * every descendant, and for each chosen renderer it gives every material the shader that
 * Shader.Find returns for the same name. Unload releases the bundle and empties the cache
 * together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class AssetBundleContainer
    {
        public AssetBundle AssetBundle
        {
            get
            {
                return _assetBundle;
            }

            set
            {
                _assetBundle = value;
            }
        }

        public string BundleName
        {
            get
            {
                return _bundleName;
            }

            set
            {
                _bundleName = value;
            }
        }

        private AssetBundle _assetBundle;
        private string _bundleName;
        /// <summary>
        /// The cache key is the asset name only, so a later request with the same name but another
        /// type gets the first cached object.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> _contents = new Dictionary<string, UnityEngine.Object>();
        
        public void Unload()
        {
            if (_assetBundle != null)
            {
                // Unload(true) also destroys the objects loaded from the bundle, which is why the
                // cached references are dropped with it; with no bundle set, the cache is left as
                // it is.
                _assetBundle.Unload(true);
                _contents.Clear();
            }
        }

        public UnityEngine.Object Get(string name, Type type)
        {
            // Return object from cache if exists
            UnityEngine.Object result;
            if (!_contents.TryGetValue(name, out result))
            {
                // A cache miss before a bundle has been stored yields null and caches nothing.
                if (null == _assetBundle)
                {
                    return null;
                }

                // Load the object and add it to cache if not exists
                result = _assetBundle.LoadAsset(name, type);
                // Null results are not cached, so a missing asset is looked up in the bundle again
                // on every call.
                if (null == result)
                {
                    return null;
                }

                // Exact type test: only assets whose runtime type is GameObject itself get the
                // shader pass.
                if (result.GetType() == typeof(GameObject))
                {
                    GameObject go = result as GameObject;
                    SettingShader(go);
                }

                _contents.Add(name, result);
            }

            return result;
        }

        public void SettingShader(GameObject go)
        {
            SkinnedMeshRenderer sr = go.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
            // A SkinnedMeshRenderer takes priority, and a MeshRenderer is handled only when no
            // skinned renderer exists; a ParticleSystemRenderer is handled in either case.
            if (sr != null)
            {
                SettingShaderInRender(sr);
            }
            else
            {
                MeshRenderer mr = go.GetComponent(typeof(MeshRenderer)) as MeshRenderer;

                if (mr != null)
                {
                    SettingShaderInRender(mr);
                }
            }

            var pr = go.GetComponent(typeof(ParticleSystemRenderer)) as ParticleSystemRenderer;
            if (pr != null)
            {
                SettingShaderInRender(pr);
            }

            SettingShader_Child(go.transform);
        }

        public void SettingShader_Child(Transform tf)
        {
            if (tf == null)
            {
                return;
            }

            // Depth-first over the whole hierarchy: each child gets the same renderer choice as
            // the root, and then its own children are visited.
            for (int i = 0; i < tf.childCount; ++i)
            {
                SkinnedMeshRenderer childsr = tf.GetChild(i).GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
                if (childsr != null)
                {
                    SettingShaderInRender(childsr);
                }
                else
                {
                    MeshRenderer childmr = tf.GetChild(i).GetComponent(typeof(MeshRenderer)) as MeshRenderer;
                    if (childmr != null)
                    {
                        SettingShaderInRender(childmr);
                    }
                }

                ParticleSystemRenderer childpr = tf.GetChild(i).GetComponent(typeof(ParticleSystemRenderer)) as ParticleSystemRenderer;
                if (childpr != null)
                {
                    SettingShaderInRender(childpr);
                }
                
                SettingShader_Child(tf.GetChild(i));
            }
        }

        public void SettingShaderInRender(Renderer r)
        {
            if (r != null)
            {
                for (int i = 0; i < r.sharedMaterials.Length; ++i)
                {
                    if (r.sharedMaterials[i] == null)
                    {
                        continue;
                    }

                    string shaderName = r.sharedMaterials[i].shader.name;
                    // If no shader of that name is found, the material keeps the shader it came
                    // with; null material slots are skipped.
                    var shader = Shader.Find(shaderName);

                    if (null != shader)
                    {
                        r.sharedMaterials[i].shader = shader;
                    }
                }
            }
        }
    }
}
