/*
 * Base for spawn locations used by SpawnGroup. weight reads 0 while activated_ is false, which
 * removes the node from weighted and forced picks. Spawn returns how many instances were placed.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class SpawnNode : MonoBehaviour
    {
        public int id_;
        public bool activated
        {
            get
            {
                return activated_;
            }
        }
        public int weight
        {
            get
            {
                if (!activated_)
                {
                    return 0;
                }
                return weight_;
            }
        }
        public bool activated_ = true;
        public int weight_ = 100;
        public abstract int Spawn(SynchronizationType synchronization, GameObject prefab, int count);
    }
}
