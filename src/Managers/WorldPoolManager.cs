/*
 * Wraps the world SpawnPool from PoolManager. Init looks it up by name once and must run before
 * any spawn or despawn, since _spawnPool is null until then. Spawning places an instance under a
 * parent with its local position, rotation and scale reset, and Despawn returns it under the
 * pool's own transform.
 */
using QUARENEX.Views;
using PathologicalGames;
using UnityEngine;

namespace QUARENEX.Managers
{
    public class WorldPoolManager : MonoBehaviour
    {
        public delegate void Callback();

        private SpawnPool _spawnPool;

        public void Init()
        {
            _spawnPool = PoolManager.Pools["SpawnPool (World)"];
        }


        #region Private Methods

        private GameObject Spawn(string prefabName, Transform parent = null)
        {
            var spawnInstance = _spawnPool.Spawn(prefabName, parent).gameObject;
            // The reset gives every instance identity local values under its parent, whatever it
            // was spawned with.
            spawnInstance.transform.localPosition = Vector3.zero;
            spawnInstance.transform.localRotation = Quaternion.identity;
            spawnInstance.transform.localScale = Vector3.one;
            return spawnInstance;
        }

        private GameObject Spawn(GameObject prefab, Transform parent = null)
        {
            var spawnInstance = _spawnPool.Spawn(prefab, parent).gameObject;
            spawnInstance.transform.localPosition = Vector3.zero;
            spawnInstance.transform.localRotation = Quaternion.identity;
            spawnInstance.transform.localScale = Vector3.one;
            return spawnInstance;
        }

        public void Despawn(GameObject objectInstance, float delay = 0f)
        {
            // The pool's transform is passed as the new parent, so despawned instances move back
            // under the pool; delay postpones the despawn by that many seconds.
            _spawnPool.Despawn(objectInstance.transform, delay, _spawnPool.transform);
        }

        #endregion

        #region PlayerView

        public const string PlayerViewPrefab = "PlayerView";

        public PlayerView SpawnPlayerView(Transform parent)
        {
            var obj = Spawn(PlayerViewPrefab, parent);
            // Returns null if the spawned prefab has no PlayerView component.
            return obj.GetComponent<PlayerView>();
        }
        #endregion


    }
}
