/*
 * Adds a distance gate to cutscene spawning. It refuses the whole request when target is closer
 * than minimumDistance, and otherwise defers to SpawnCutsceneNode.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(CutsceneBase))]
    public class SpawnCutsceneNodeFarFromTarget : SpawnCutsceneNode
    {
        [TooltipAttribute("Minimalna odległość od targetu od którego ma być oddalony spawn")]
        [SerializeField]
        private float minimumDistance = 0.1f;
        [TooltipAttribute("Target od którego ma być oddalony spawn")]
        [SerializeField]
        private GameObject target = null;

        public override int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            if (target != null)
            {
                // Squared distances avoid a square root. With minimumDistance 2 the limit is 4, so
                // a target 1.5 away (2.25) blocks the spawn. A null target skips the check.
                if ((target.transform.position - transform.position).sqrMagnitude < minimumDistance * minimumDistance)
                {
                    return 0;
                }
            }
            return base.Spawn(synchronization, prefab, count);
        }
    }
}
