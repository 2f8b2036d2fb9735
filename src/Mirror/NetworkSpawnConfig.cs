/*
 * An editor-creatable asset that lists spawn entries, each holding one serialized
 * NetworkGameObjectAssetReference. The list starts as an empty array rather than null.
 */
using SolvaVo.AssetsManager;
using System;
using UnityEngine;

namespace Mirror
{
    [CreateAssetMenu(menuName = "Resources/Network Spawn Config")]
    public class NetworkSpawnConfig : ScriptableObject
    {
        public SpawnConfig[] spawnConfig = new SpawnConfig[0];

        [Serializable]
        public class SpawnConfig
        {
            [Tooltip("Prefab do spawnowania jako asset")]
            [SerializeField] private NetworkGameObjectAssetReference asset;
        }
    }
}
