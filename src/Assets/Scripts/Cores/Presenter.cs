/*
 * Gives scene components an abstract MonoBehaviour base with empty virtual Awake and OnDestroy
 * hooks to override.
 */
using UnityEngine;

namespace Assets.Scripts.Cores
{
    public abstract class Presenter : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
        }

        protected virtual void Awake()
        {
        }
    }
}
