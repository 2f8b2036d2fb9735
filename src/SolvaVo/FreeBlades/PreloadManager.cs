/*
 * Preloads networked prefabs into pools and keeps a static, process-wide table that maps a manager
 * id and an object id to a prefab. While enabled, the component is registered with
 * PreloadableManager. StartPreload, called from Start or through that manager, runs a coroutine
 * that loads each config's asset in turn; Initialize then records the prefabs under this manager's
 * id, and Generate fills the pools and registers Mirror spawn handlers. Static helpers read that
 * table and wrap PoolManager for spawning, releasing and destroying, and game-load events clear
 * the objects spawned from this manager's prefabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SolvaVo.AssetsManager;
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo;
using SolvaVo.Collections;
using SolvaVo.Networking;
using Mirror;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Implements IPreloadable so PreloadableManager can start it and poll IsPreloadFinished.
    /// </summary>
    public class PreloadManager : MonoBehaviour, IPreloadable
    {
        /// <summary>
        /// ID managera używane do ejecuta zasobów Prefabów postaci gry
        /// </summary>
        public const string GAME_CHARACTER_MANAGER_ID = "GameCharacter";
        /// <summary>
        /// ID managera używane do ejecuta zasobów Prefabów skinów postaci gry
        /// </summary>
        public const string SKIN_CUT_MANAGER_ID = "SkinCut";
        /// <summary>
        /// Identyfikator managera, tak samo jak nazwa obiektu, po ID będzie wyszukiwana forma skina
        /// </summary>
        public string id;
        /// <summary>
        /// Jaki poziom szczegółowości dla preloadu.
        /// Dla postaci AI może być kilka a dla gracza tylko jeden
        /// </summary>
        public int lod;
        /// <summary>
        /// Konfiguracja preloadu poszczególnych obiektów
        /// </summary>
        public Config[] config;
        /// <summary>
        /// aktualny stan preloadu
        /// </summary>
        private PreloadableManager.State preloadableState;
        /// <summary>
        /// Rejestruje akcję ładowania
        /// </summary>
        private void Awake()
        {
            // These callbacks are added in Awake and removed in OnDestroy, so loading clears
            // spawned objects even while the component is disabled.
            GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
        }
        
        /// <summary>
        /// Wyrejestrowanie potencjalnych akcji
        /// </summary>
        private void OnDestroy()
        {
            GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
            GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        }

        /// <summary>
        /// The restart flag is not used; a game load and the start of loading both clear the same
        /// spawned objects.
        /// </summary>
        private void ActionLoadGame(bool restart)
        {
            RemoveActiveSpawnedObjects();
        }

        private void ActionLoadingStarted()
        {
            ActionLoadGame(false);
        }

        /// <summary>
        /// logika rejestracji itp
        /// </summary>
        private void DoOnEnable()
        {
            RegisterPreloadable();
            // Lets the network manager call SetCustomPrefabs to re-register spawn handlers;
            // OnDisable removes both registrations.
            BasicNetworkManager.RegisterSetCustomPrefabs(SetCustomPrefabs);
        }
        
        /// <summary>
        /// logika derejestracji itp
        /// </summary>
        private void DoOnDisable()
        {
            UnregisterPreloadable();
            // Disabling also destroys the pooled objects made from this manager's prefabs.
            RemoveActiveSpawnedObjects();
            BasicNetworkManager.UnregisterSetCustomPrefabs(SetCustomPrefabs);
        }
        
        public void StartPreload()
        {
            // Only a run already in progress blocks a new one; a manager that is already
            // Initialized can be started again and repeats the whole load.
            if (preloadableState != PreloadableManager.State.Initializing)
            {
                preloadableState = PreloadableManager.State.Initializing;
                StartCoroutine(StartPreloadCoroutine());
            }
        }

        private IEnumerator StartPreloadCoroutine()
        {
            foreach (Config c in config)
            {
                // Entries with maxCount zero or below are not loaded here, and Initialize skips
                // them too, so they never enter the prefab table.
                if(c.maxCount <= 0) continue;
                // The callback clears the flag, and the loop yields one frame at a time until it
                // does, so assets load one after another; a callback that runs at once skips the
                // wait.
                bool loading = true;
                c.asset.LoadAsync(delegate(GameObject prefab)
                {
                    loading = false;
                });
                while (loading)
                    yield return null;
            }
            
            // Initialize must come before Generate, and the state turns Initialized only after
            // both, which is what SetCustomPrefabs and IsPreloadFinished check.
            Initialize();
            Generate();
            preloadableState = PreloadableManager.State.Initialized;
        }
        public bool IsPreloadFinished()
        {
            return preloadableState == PreloadableManager.State.Initialized;
        }

        public void RegisterPreloadable()
        {
            PreloadableManager.Register(this);
        }
        
        public void UnregisterPreloadable()
        {
            PreloadableManager.Unregister(this);
        }
        
        private void RemoveActiveSpawnedObjects()
        {
            // Works from the shared table, so prefabs recorded under the same id by other managers
            // are cleared as well.
            if (prefabDictionary.TryGetValue(id, out Dictionary<string, GameObject> managerDictionary))
            {
                if (managerDictionary != null)
                {
                    foreach (var pair in managerDictionary)
                    {
                        if (pair.Value != null)
                        {
                            PoolManager.DestroyAllObjectsCreatedFromPrefab(pair.Value);
                        }
                    }
                }
            }
        }

        private void Initialize()
        {
            // Without an id nothing is recorded, so GetPrefab cannot find this manager's prefabs.
            if(string.IsNullOrEmpty(id)) return;

            //Robi to tylko jak ustawienie ID managera
            Dictionary<string, GameObject> managerDictionary = null;
            // An existing table for this id is reused, so managers sharing an id merge their
            // entries.
            if (prefabDictionary.ContainsKey(id))
            {
                managerDictionary = prefabDictionary[id];
            }
            else
            {
                managerDictionary = new Dictionary<string, GameObject>();
            }
            //zrób słownik ze wszystkimi IDkami
            for (int i = config.Length - 1; i >= 0; i--)
            {
                if(string.IsNullOrEmpty(config[i].id)) continue;
                if(config[i].maxCount <= 0) continue;
                var prefab = config[i].Prefab();
                if (prefab != null)
                {
                    managerDictionary[config[i].id] = prefab;
                }
            }
            //zapisz
            prefabDictionary[id] = managerDictionary;
        }

        /// <summary>
        /// Start tylko po to żeby w jnym wypadku zadzałał skrypt podczas używania manualnego rejestrowania obiektu
        /// </summary>
        private void Start()
        {
            // Starts preloading only if nothing has started it yet, for instances that are not
            // driven through PreloadableManager.
            if(preloadableState == PreloadableManager.State.NotInitialized)
            {
                StartPreload();
            }
        }

        private void OnEnable()
        {
            DoOnEnable();
        }
        
        private void OnDisable()
        {
            DoOnDisable();
        }
        
        /// <summary>
        /// Konfigurowanie lokalnych nazwa obiektów wg netowrkingowych
        /// </summary>
        public void Generate()
        {
            // Every config entry is generated, whatever its maxCount; a spawn handler is
            // registered only for entries whose asset id is set.
            for (int i = config.Length - 1; i >= 0; i--)
            {
                config[i].Generate(id);
                if(config[i].assetId.CompareTo(Guid.Empty) != 0)
                    ClientScene.RegisterSpawnHandler(config[i].assetId, SpawnObject, UnSpawnObject);
            }
        }
        
        /// <summary>
        /// Ustaw customowe prefaby pod obsługę sieci
        /// </summary>
        private void SetCustomPrefabs()
        {
            // Asset ids are filled in by Generate, so requests that arrive before initialization
            // are ignored.
            if (preloadableState != PreloadableManager.State.Initialized)
            {
                return;
            }
            for (int i = config.Length - 1; i >= 0; i--)
            {
                if(config[i].assetId.CompareTo(Guid.Empty) != 0)
                    ClientScene.RegisterSpawnHandler(config[i].assetId, SpawnObject, UnSpawnObject);
            }
        }

        private GameObject SpawnObject(SpawnMessage msg)
        {
            // Returns a pooled instance of the first config, searching from the end, whose asset
            // id matches the message, or null when none matches.
            for (int i = config.Length - 1; i >= 0; i--)
            {
                if(msg.assetId.CompareTo(config[i].assetId) == 0)
                {
                    return Spawn(config[i].Prefab());
                }
            }
            return null;
        }
        
        private void UnSpawnObject(GameObject spawned)
        {
        }
        
        /// <summary>
        /// Pobiera prefaba postaci gracza
        /// </summary>
        public static GameObject GetGameCharacterPrefab(string objectId)
        {
            return GetPrefab(GAME_CHARACTER_MANAGER_ID, objectId, true);
        }
        
        /// <summary>
        /// Pobiera prefaba skina postaci gracza
        /// </summary>
        public static GameObject GetSkinCutPrefab(string objectId)
        {
            return GetPrefab(SKIN_CUT_MANAGER_ID, objectId, true);
        }
        
        /// <summary>
        /// Pobiera prefaba z systemu preloadu
        /// </summary>
        public static GameObject GetPrefab(string managerId, string objectId, bool checkError=true)
        {
            if (prefabDictionary.ContainsKey(managerId))
            {
                var managerDictionary = prefabDictionary[managerId];
                if (managerDictionary.ContainsKey(objectId))
                {
                    return managerDictionary[objectId];
                }
            }
            return null;
        }
        
        /// <summary>
        /// Spawnuje instancję prefaba
        /// </summary>
        public static GameObject Spawn(GameObject prefab)
        {
            // A null prefab yields null, and only an instance actually taken from the pool is
            // initialized.
            if (prefab == null)
            {
                return null;
            }
            var go = PoolManager.SpawnObject(prefab);
            if (go != null)
            {
                InitializerUtils.Initialize(go);
            }
            return go;
        }

        public static GameObject SpawnLimited(GameObject prefab)
        {
            // Pool-limited counterpart of Spawn that passes the result straight to
            // InitializerUtils.Initialize.
            var go = PoolManager.SpawnObjectLimited(prefab);
            InitializerUtils.Initialize(go);
            return go;
        }

        public static bool Release(GameObject _gameObject, bool immediate)
        {
            if (_gameObject == null)
            {
                return false;
            }
            // Reports whether PoolManager accepted the object back; null input gives false.
            if (PoolManager.ReleaseObject(_gameObject))
            {
                return true;
            }
            return false;
        }

        public static bool Destroy(GameObject _gameObject, bool immediate)
        {
            if (_gameObject == null)
            {
                return false;
            }
            // immediate chooses between PoolManager's immediate and normal destroy; any non-null
            // object returns true.
            if (immediate)
            {
                PoolManager.DestroyObjectImmediate(_gameObject);
            }
            else
            {
                PoolManager.DestroyObject(_gameObject);
            }
            return true;
        }

        /// <summary>
        /// Zabija obiekt od środka, załatwia sobie to, że obiekt znika w momencie gdy przestaje być widzalny
        /// </summary>
        public static void DestroyReference(GameObject _gameObject)
        {
            if (_gameObject == null)
            {
                return;
            }
            PoolManager.DestroyObjectReference(_gameObject);
        }
        
        /// <summary>
        /// Static, so one table from manager id to object id to prefab is shared by every
        /// PreloadManager and outlives scene changes.
        /// </summary>
        private static Dictionary<string, Dictionary<string, GameObject>> prefabDictionary = new Dictionary<string, Dictionary<string, GameObject>>();

        [Serializable]
        public class Config
        {
            [Tooltip("Asset reference z networking id prefaba")]
            public NetworkGameObjectAssetReference asset = new NetworkGameObjectAssetReference();

            public string id;
            public Guid assetId;
            /// <summary>
            /// Target pool size; zero or below means the asset is not preloaded by the coroutine.
            /// </summary>
            public int maxCount;

            public GameObject Prefab()
            {
                return asset.GameObject();
            }
            
            /// <summary>
            /// Inicjacjalizuje preloadowany obiekt
            /// </summary>
            /// <param name="managerId"></param>
            public void Generate(string managerId)
            {
                // The Guid is rebuilt from the asset's string id on each Generate.
                assetId = NetworkUtils.GetAssetIdFromString(asset.assetId);
                // With maxCount zero, a prefab still listed under this id is dropped from the
                // table, its pooled objects are destroyed and its asset is unloaded.
                if (maxCount == 0)
                {
                    //Optymalizacja - wyłącznie gdy 0 - to mamy pewność, że jest tylko 1 instancja prefaba
                    var prefab = PreloadManager.GetPrefab(managerId, this.id, checkError: false);
                    if (prefab != null)
                    {
                        PoolManager.SpawnObjectsAdditive(this.maxCount, prefab);
                        PreloadManager.prefabDictionary[managerId].Remove(this.id);
                        PoolManager.DestroyAllObjectsCreatedFromPrefab(prefab);
                        asset.UnloadAsync(null);
                    }
                }
                else
                {
                    var prefab = Prefab();
                    if (prefab != null)
                    {
                        var currentCount = PoolManager.GetSpawnObjectsCount(prefab);
                        // Tops the pool up to maxCount: with maxCount 5 and 2 already spawned, 3
                        // are created; at or above maxCount nothing is created.
                        var willCreateObjectCount = this.maxCount - currentCount;
                        if (willCreateObjectCount > 0)
                        {
                            var createdObjects = PoolManager.SpawnObjectsAdditive(willCreateObjectCount, prefab);
                            for (int i = createdObjects.Count - 1; i >= 0; --i)
                            {
                                // Each new object is preloaded and returned to the pool, and if it
                                // still exists it is marked DontDestroyOnLoad so the pool survives
                                // scene loads.
                                InitializerUtils.Preload(createdObjects[i]);
                                PoolManager.ReleaseObject(createdObjects[i]);
                                if (createdObjects[i] != null)
                                {
                                    DontDestroyOnLoad(createdObjects[i]);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
