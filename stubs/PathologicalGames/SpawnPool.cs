/*
 * Stands in for PoolManager's SpawnPool: a MonoBehaviour whose GameObject holds the despawned
 * instances. The host fills prefabs (name -> prefab). Spawn reuses a despawned instance of the same
 * prefab or clones it, parents and activates it; Despawn deactivates it and moves it under a parent.
 * It registers in PoolManager.Pools under its GameObject's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

        private readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();
        private readonly List<Transform> _despawned = new List<Transform>();

        private void Awake()
        {
            PoolManager.Pools[name] = this;
        }

        private void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(name, out var pool) && pool == this)
            {
                PoolManager.Pools.Remove(name);
            }
        }

        public Transform Spawn(string prefabName, Transform parent)
        {
            return Spawn(prefabs[prefabName], parent);
        }

        public Transform Spawn(GameObject prefab, Transform parent)
        {
            return Spawn(prefab.transform, parent);
        }

        public void Despawn(Transform instance, float delay, Transform parent)
        {
            if (delay > 0f)
            {
                StartCoroutine(DespawnLater(instance, delay, parent));
                return;
            }
            instance.gameObject.SetActive(false);
            instance.SetParent(parent, false);
            _despawned.Add(instance);
        }

        private IEnumerator DespawnLater(Transform instance, float delay, Transform parent)
        {
            yield return new WaitForSeconds(delay);
            Despawn(instance, 0f, parent);
        }

        private Transform Spawn(Transform prefab, Transform parent)
        {
            _despawned.RemoveAll(t => t == null);
            var instance = _despawned.Find(t => _prefabOf.TryGetValue(t, out var source) && source == prefab);
            if (instance != null)
            {
                _despawned.Remove(instance);
            }
            else
            {
                instance = Instantiate(prefab.gameObject).transform;
                _prefabOf[instance] = prefab;
            }
            instance.SetParent(parent != null ? parent : transform, false);
            instance.gameObject.SetActive(true);
            return instance;
        }
    }
}
