/*
 * Maps content names to GameObjectPool instances so callers can spawn and return objects by name.
 * An unknown name gives null on Spawn, and an object returned under an unknown name is destroyed
 * on Despawn.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class GameObjectPoolManager
    {
        private Dictionary<string, GameObjectPool> _pools = new Dictionary<string, GameObjectPool>();

        public void RegistGameObjectPool(string contentsName, GameObject go, Transform parent, int allocInitCount, int allocBlockCount)
        {
            // A null prefab or a null name registers nothing.
            if (go == null || contentsName == null)
            {
                return;
            }

            // A name that is already registered keeps its first pool, and the new prefab, parent
            // and counts are ignored.
            if (!_pools.ContainsKey(contentsName))
            {
                GameObjectPool pool = new GameObjectPool(go, parent, allocInitCount, allocBlockCount);
                _pools.Add(contentsName, pool);
            }
        }

        private GameObjectPool _GetObjectPool(string contentsName)
        {
            // A null name returns before the lookup, because Dictionary throws on a null key.
            if (contentsName == null)
            {
                return null;
            }

            GameObjectPool pool = null;
            _pools.TryGetValue(contentsName, out pool);

            return pool;
        }

        public GameObject Spawn(string contentsName, Vector3 position, Quaternion rotation)
        {
            var pool = _GetObjectPool(contentsName);

            if (pool == null)
            {
                return null;
            }

            GameObject go = pool.Spawn(position, rotation);

            return go;
        }

        public void Despawn(string contentsName, GameObject go)
        {
            if (go == null)
            {
                return;
            }

            var pool = _GetObjectPool(contentsName);

            if (pool == null)
            {
                // An object whose name has no pool is destroyed instead of kept, so it cannot be
                // reused.
                GameObject.Destroy(go);
            }
            else
            {
                pool.Despawn(go);
            }
        }

        public void DestroyAll()
        {
            foreach (var pool in _pools)
            {
                pool.Value.Destroy();
            }

            // Clearing the map after destroying the pools lets the same names be registered again
            // with new pools.
            _pools.Clear();
        }
    }
}
