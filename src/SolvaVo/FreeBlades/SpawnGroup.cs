/*
 * Spreads spawn requests over its SpawnNodes by weight. Each single spawn recomputes the total
 * weight, draws a random number within it and asks the matching node for one instance. The counted
 * Spawn repeats that up to count*100 times, then falls back to asking the nodes in array order.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SpawnGroup : MonoBehaviour
    {
        [SerializeField]
        public SpawnNode[] spawnNodes_ = null;

        public const float MINIMUM_SPAWN_DELAY_TIME = 0.05f;
        private int weightMax_ = 0;
        private void Start()
        {
            RefreshNodes();
        }
        public void RefreshNodes()
        {
            weightMax_ = 0;
            for (int i = 0; i < spawnNodes_.Length; i++)
            {
                weightMax_ += spawnNodes_[i].weight;
            }
        }
        public int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            int spawned = 0;
            // Caps the attempts so nodes that keep returning 0 cannot loop forever; count 3 allows
            // 300 tries.
            int tryCounter = 0; //Blokada
            int tryCounterMax = count * 100;
            while (spawned < count && tryCounter < tryCounterMax)
            {
                spawned += Spawn(synchronization, prefab);
                ++tryCounter;
            }
            if (tryCounter == tryCounterMax && spawned < count)
            {
                // Forced pass: each node with positive weight gets one try, in order, stopping
                // once count is reached. The total can still fall short.
                for (int i = 0; i < spawnNodes_.Length; i++)
                {
                    spawned += ForceSpawn(synchronization, prefab, i);
                    if (spawned >= count)
                    {
                        break;
                    }
                }
            }
            return spawned;
        }

        public int Spawn(SynchronizationType synchronization, GameObject prefab)
        {
            // Refreshed on every call so weight or activation changes take effect immediately.
            RefreshNodes();
            if (weightMax_ <= 0)
            {
                return 0;
            }
            // Cumulative pick: weights 100, 0, 50 give a range of 0 to 149. Values 0 to 99 pick
            // the first node and 100 to 149 the third; a zero-weight node is never chosen.
            int weight = UnityEngine.Random.Range(0, weightMax_);
            int currentWeight = 0;
            for (int i = 0; i < spawnNodes_.Length; i++)
            {
                currentWeight += spawnNodes_[i].weight;
                if (weight < currentWeight)
                {
                    return spawnNodes_[i].Spawn(synchronization, prefab, 1);
                }
            }
            return 0;
        }
        public int ForceSpawn(SynchronizationType synchronization, GameObject prefab, int i)
        {
            if (spawnNodes_[i].weight <= 0)
            {
                return 0;
            }
            return spawnNodes_[i].Spawn(synchronization, prefab, 1);
        }
    }
}
