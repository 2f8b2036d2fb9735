/*
 * Pools enemy character objects per prefab. Start calls GenerateAsync, which sets each entry's key
 * from its prefab's name, records this transform as parent and this component as Current, then
 * runs generation on the calling thread. Generate fills the static key lookup and instantiates
 * MaxCount inactive copies of each prefab, after which the SkinCutManager on the same object
 * generates. GetAvailableGameCharacter hands out an inactive pooled object, or creates a new one
 * when none is free.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataDor;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class EnemyManager : MonoBehaviour
    {
        public static EnemyManager Current;
        public EnemySpawn[] Enemys;
        /// <summary>
        /// Static and rebuilt on every Generate. It is keyed by prefab name, so two entries whose
        /// prefabs share a name make Add throw ArgumentException.
        /// </summary>
        static Dictionary<string, EnemySpawn> EnemysDictionary;
        /// <summary>
        /// True while generating; GetAvailableGameCharacter returns null during that time.
        /// </summary>
        static bool _generating;
        System.Threading.Thread GeneratingThread;
        static Transform Pivot;

        [System.Serializable]
        public class EnemySpawn
        {
            [HideInInspector]
            public string key;
            public GameObject Prefab;
            public int MaxCount;
            public HashSet<GameObject> Generated;

            /// <summary>
            /// Returns the first inactive object found. HashSet iteration order is unspecified, so
            /// which free object is picked is not fixed. When all are active, a new instance is
            /// created under Pivot and added, so the pool can grow past MaxCount.
            /// </summary>
            public GameObject GetAvaiable()
            {
                foreach (var item in Generated)
                {
                    if (!item.activeSelf)
                    {
                        item.GetComponent<GameCharacter>().GetConfigs();
                        return item;
                    }
                }
                var result = Instantiate(Prefab, Pivot);
                result.GetComponent<GameCharacter>().GetConfigs();
                Generated.Add(result);
                return result;
            }
        }
        void Start()
        {
            GenerateAsync();
        }
        void Generate()
        {
            EnemysDictionary = new Dictionary<string, EnemySpawn>();
            for (int i = 0; i < Enemys.Length; i++)
            {
                EnemysDictionary.Add(Enemys[i].key, Enemys[i]);
                Enemys[i].Generated = new HashSet<GameObject>();
                for (int j = 0; j < Enemys[i].MaxCount; j++)
                {
                    // Each copy is briefly activated with its Agent disabled, letting Unity run
                    // its first activation callbacks during pooling. It is then deactivated so
                    // GetAvaiable treats it as free.
                    var generated = Instantiate(Enemys[i].Prefab, Pivot);
                    var gc = generated.GetComponent<GameCharacter>();
                    gc.GetConfigs();
                    gc.Agent.enabled = false;
                    generated.SetActive(true);
                    Enemys[i].Generated.Add(generated);
                    generated.SetActive(false);
                }
            }
            _generating = false;
        }

        public static bool IsGenerating
        {
            get
            {
                return _generating;
            }
        }
        public void GenerateAsync()
        {
            for (int i = 0; i < Enemys.Length; i++)
            {
                // Keys must be assigned before Generate, because Generate builds the dictionary
                // from them.
                Enemys[i].key = Enemys[i].Prefab.name;
            }
            Pivot = this.transform;
            Current = this;
            _generating = true;
            GeneratingSync();
        }
        void GeneratingSync()
        {
            Current.Generate();
            SkinCutManager.Current = Current.GetComponent<SkinCutManager>();
            SkinCutManager.Current.Generate();
            _generating = false;
        }

        /// <summary>
        /// Returns null while generating or for an unknown key. It relies on Generate having run
        /// once, since EnemysDictionary is null until then.
        /// </summary>
        public static GameObject GetAvailableGameCharacter(string key)
        {
            if (IsGenerating)
                return null;
            if (EnemysDictionary.ContainsKey(key))
                return EnemysDictionary[key].GetAvaiable();
            return null;
        }
        public static bool DestroyGameCharacter(GameCharacter gameCharacter)
        {
            if (Current == null)
                return false;

            return false;
        }
    }
}
