/*
 * Maps character config keys to attack and combo config components, which are created on demand
 * from prefabs. Initialize, called from Awake and from the getters, builds the key → index lookup
 * once per singleton instance. It also registers SetCustomPrefabs with BasicNetworkManager,
 * unregistering the previous instance's handler first. Preload instantiates the prefab for an AcId
 * or CcId at most once and caches the component into the matching GcConfig entry. The static
 * lookup and parent transform follow whichever instance was initialized last.
 */
using Mirror;
using SolvaVo.FreeBlades;
using BrataDor;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [PreferBinarySerialization]//нужно для serialize в asset'e (см. https://docs.unity3d.com/ScriptReference/PreferBinarySerialization.html)
    public class GameCharacterConfigs : Collections.SingletonDestroyable<GameCharacterConfigs>
    {
        /// <summary>
        /// Static, and replaced by _Initialize; it maps each key to its index in GcConfigs. A
        /// duplicate key makes Add throw ArgumentException.
        /// </summary>
        public static Dictionary<string, int> GcConfigsDictionary = new Dictionary<string, int>();
        /// <summary>
        /// A struct kept in an array, so the code writes through this_.GcConfigs[id].Ac directly.
        /// Assigning to a local copy would leave the array entry unchanged.
        /// </summary>
        [System.Serializable]
        public struct GcConfig
        {
            public string key;
            public int AcId;
            public int CcId;
            [HideInInspector]
            public AttacksConfig Ac;
            [HideInInspector]
            public ComboConfig Cc;
        }
        public GcConfig[] GcConfigs;
        public GameObject[] AttackConfigPrefabs;
        public GameObject[] ComboConfigPrefabs;

        /// <summary>
        /// Same lengths as the prefab arrays. Slots stay null until Preload fills them.
        /// </summary>
        GameObject[] AttackConfigInstances;
        GameObject[] ComboConfigInstances;

        /// <summary>
        /// Static parent transform for the instantiated configs, assigned in _Initialize.
        /// </summary>
        private static Transform tr;
        public override void Awake()
        {
            base.Awake();
            Initialize();
        }

        private static bool initialized = false;
        private static GameCharacterConfigs initializedFor;
        /// <summary>
        /// Runs _Initialize once per singleton instance, again if the singleton is destroyed and
        /// recreated.
        /// </summary>
        private static void Initialize()
        {
            var inst = Collections.SingletonDestroyable<GameCharacterConfigs>.Instance;
            if (!initialized || initializedFor != inst)
            {
                // ReferenceEquals is used instead of ==, because Unity's overloaded == treats a
                // destroyed object as null. This way the handler of a destroyed earlier instance
                // still gets unregistered.
                if (!ReferenceEquals(initializedFor, null))
                    BasicNetworkManager.UnregisterSetCustomPrefabs(initializedFor.SetCustomPrefabs);
                inst._Initialize();
                initialized = true;
                initializedFor = inst;
            }
        }
        private void _Initialize()
        {
            tr = transform;
            AttackConfigInstances = new GameObject[AttackConfigPrefabs.Length];
            ComboConfigInstances = new GameObject[ComboConfigPrefabs.Length];
            GcConfigsDictionary = new Dictionary<string, int>();
            for (int i = 0; i < GcConfigs.Length; i++)
            {
                GcConfigsDictionary.Add(GcConfigs[i].key, i);
            }
            BasicNetworkManager.RegisterSetCustomPrefabs(SetCustomPrefabs);
        }

        /// <summary>
        /// For each entry, loads the configs when the attack config is missing, which also fills
        /// the combo config, then calls SetCustomPrefabs on the attack config.
        /// </summary>
        private void SetCustomPrefabs()
        {
            for (int i = 0; i < GcConfigs.Length; i++)
            {
                if (GcConfigs[i].Ac == null)
                {
                    Preload(GcConfigs[i].key);
                }
                GcConfigs[i].Ac.SetCustomPrefabs();
            }
        }

        /// <summary>
        /// The key must be in the dictionary, otherwise KeyNotFoundException is thrown. This method
        /// does not call Initialize itself. For example, two entries sharing AcId 2: the first call
        /// instantiates prefab 2, and the second reuses that instance.
        /// </summary>
        public static void Preload(string key)
        {
            var id = GcConfigsDictionary[key];
            var this_ = Collections.SingletonDestroyable<GameCharacterConfigs>.Instance;
            if (this_.GcConfigs[id].Ac == null)
            {
                if (this_.AttackConfigInstances[this_.GcConfigs[id].AcId] == null)
                {
                    var scene = this_.AttackConfigPrefabs[this_.GcConfigs[id].AcId].scene;
                    // This stores one instance per AcId, so every character sharing an AcId
                    // gets the same component.
                    this_.AttackConfigInstances[this_.GcConfigs[id].AcId] = Instantiate(this_.AttackConfigPrefabs[this_.GcConfigs[id].AcId], tr);
                }
                this_.GcConfigs[id].Ac = this_.AttackConfigInstances[this_.GcConfigs[id].AcId].GetComponent<AttacksConfig>();
            }
            if (this_.GcConfigs[id].Cc == null)
            {
                if (this_.ComboConfigInstances[this_.GcConfigs[id].CcId] == null)
                {
                    var scene = this_.ComboConfigPrefabs[this_.GcConfigs[id].CcId].scene;
                    this_.ComboConfigInstances[this_.GcConfigs[id].CcId] = Instantiate(this_.ComboConfigPrefabs[this_.GcConfigs[id].CcId], tr);
                }
                this_.GcConfigs[id].Cc = this_.ComboConfigInstances[this_.GcConfigs[id].CcId].GetComponent<ComboConfig>();
            }    
        }
        /// <summary>
        /// Returns null when no singleton instance exists or the key is unknown. Otherwise it loads
        /// the configs on first use and returns the cached component.
        /// </summary>
        public static AttacksConfig GetAttackConfig(string key)
        {
            if (Collections.SingletonDestroyable<GameCharacterConfigs>.Instance == null)
                return null;
            Initialize();
            if (!GcConfigsDictionary.ContainsKey(key))
                return null;
            if (Collections.SingletonDestroyable<GameCharacterConfigs>.Instance.GcConfigs[GcConfigsDictionary[key]].Ac == null)
            {
                Preload(key);
            }
            return Collections.SingletonDestroyable<GameCharacterConfigs>.Instance.GcConfigs[GcConfigsDictionary[key]].Ac;
        }

        /// <summary>
        /// Returns null when no singleton instance exists or the key is not in the current lookup.
        /// Otherwise it loads the configs if the combo config is missing.
        /// </summary>
        public static ComboConfig GetComboConfig(string key)
        {
            if (Collections.SingletonDestroyable<GameCharacterConfigs>.Instance == null || !GcConfigsDictionary.ContainsKey(key))
                return null;
            Initialize();
            if (Collections.SingletonDestroyable<GameCharacterConfigs>.Instance.GcConfigs[GcConfigsDictionary[key]].Cc == null)
            {
                Preload(key);
            }
            return Collections.SingletonDestroyable<GameCharacterConfigs>.Instance.GcConfigs[GcConfigsDictionary[key]].Cc;
        }
    }

}
