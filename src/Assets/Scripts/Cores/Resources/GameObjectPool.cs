/*
 * Recycles instances of one prefab with a stack. The constructor creates an initial batch of
 * hidden, inactive copies under a parent. Spawn pops one, adding a block of new copies when the
 * stack is empty, places it and activates it. Despawn deactivates an object and pushes it back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Cores.Resources
{
    public class GameObjectPool
    {
        private GameObject _prefab;
        private Transform _parentTransform;
        private int _allocInitCount;
        private int _allocBlockCount;
        private Stack<GameObject> _pool;

        public GameObjectPool(GameObject go, Transform parent, int allocInitCount, int allocBlockCount)
        {
            _prefab = go;
            _parentTransform = parent;
            _allocInitCount = allocInitCount;
            _allocBlockCount = allocBlockCount;

            _pool = new Stack<GameObject>(_allocInitCount);
            _Allocate(_allocInitCount);
        }
        

        private void _Allocate(int count)
        {
            GameObject go = null;
            for (int i = 0; i != count; ++i)
            {
                go = GameObject.Instantiate(_prefab);
                // Setting transform.parent keeps the world position; Spawn later writes the local
                // position and rotation relative to this parent.
                go.transform.parent = _parentTransform;
                go.hideFlags = HideFlags.HideInHierarchy;
                go.SetActive(false);
                _pool.Push(go);
            }
        }

        private void _Push(GameObject go)
        {
            _pool.Push(go);
        }

        private GameObject _Pop()
        {
            // If allocBlockCount is zero, nothing is added and Pop on the empty stack throws
            // InvalidOperationException.
            if (_pool.Count == 0)
            {
                _Allocate(_allocBlockCount);
            }

            return _pool.Pop();
        }

        public GameObject Spawn(Vector3 position, Quaternion rotation)
        {
            GameObject go = _Pop();

            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            go.SetActive(true);

            return go;
        }

        public void Despawn(GameObject go)
        {
            go.SetActive(false);
            _Push(go);
        }

        public void Destroy()
        {
            // Only objects currently in the stack are destroyed; instances that were spawned and
            // not despawned stay in the scene.
            foreach (GameObject go in _pool)
            {
                go.SetActive(false);
                GameObject.Destroy(go);
            }

            _pool.Clear();
        }
    }
}
