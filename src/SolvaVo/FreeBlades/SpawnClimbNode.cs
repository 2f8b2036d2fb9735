using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Each spawned enemy reserves a climb slot. Spawning stops early once the climb action can no
    /// longer be used.
    /// </summary>
    public class SpawnClimbNode : SpawnNode
    {
        public EASpawnClimb spawnClimbAction = null;
        /// <summary>
        /// Only one pending user is held, so with several spawns in one call only the last one
        /// registered is kept here when the callback runs.
        /// </summary>
        private ExternalActionUser externalActionUser = null;

        public override int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            if (spawnClimbAction == null)
            {
                return 0;
            }
            int activated = 0;
            if (prefab != null && count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    if (!spawnClimbAction.CanBeUsed())
                    {
                        return activated;
                    }
                    GameObject spawned = PreloadManager.Spawn(prefab);
                    MassUtils.SetActive(spawned, true);
                    spawned.transform.position = spawnClimbAction.climbStartPoint.position;
                    spawned.transform.rotation = spawnClimbAction.climbStartPoint.rotation;

                    if (spawned != null)
                    {
                        externalActionUser = spawned.GetComponent<ExternalActionUser>();
                        if (externalActionUser != null)
                        {
                            externalActionUser.RegisterActionUserInitializationFinished(InitializationFinished);
                        }
                        spawned.SetActive(true);
                    }
                    activated += 1;
                    // The slot is reserved here at spawn time, before the spawned enemy actually
                    // starts the climb.
                    spawnClimbAction.ReserveSlot();
                }
                return activated;
            }
            return activated;
        }
        /// <summary>
        /// Unregisters first so the callback runs once. The climb starts only if both sides accept
        /// it.
        /// </summary>
        private void InitializationFinished()
        {
            externalActionUser.UnregisterActionUserInitializationFinished(InitializationFinished);
            if (externalActionUser.CanStartExternalAction(spawnClimbAction) && spawnClimbAction.StartExternalAction(externalActionUser))
            {
                externalActionUser.StartExternalAction(spawnClimbAction);
            }
            externalActionUser = null;
        }
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawWireSphere(transform.position, 0.1f);
        }
    }
}
