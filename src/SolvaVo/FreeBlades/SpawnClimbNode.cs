/*
 * Spawns characters at a climb action's start point. Once each character's ExternalActionUser
 * finishes initializing, it tries to start that climb action on it. Each loop pass reserves a slot
 * on the climb action, and the loop stops early once CanBeUsed reports false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SpawnClimbNode : SpawnNode
    {
        public EASpawnClimb spawnClimbAction = null;

        public override int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            // Without a climb action nothing spawns.
            if (spawnClimbAction == null)
            {
                return 0;
            }
            int activated = 0;
            if (prefab != null && count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Checked before each instance, so a request larger than the free capacity
                    // returns the number placed so far.
                    if (!spawnClimbAction.CanBeUsed())
                    {
                        return activated;
                    }
                    GameObject spawned = PreloadManager.Spawn(prefab);

                    if (spawned != null)
                    {
                        MassUtils.SetActive(spawned, true);
                        spawned.transform.position = spawnClimbAction.climbStartPoint.position;
                        spawned.transform.rotation = spawnClimbAction.climbStartPoint.rotation;
                        ExternalActionUser user = spawned.GetComponent<ExternalActionUser>();
                        if (user != null)
                        {
                            // Unregisters itself first, so it handles only one initialization
                            // event. The climb starts only if both the user and the climb action
                            // accept it.
                            void OnUserInitialized()
                            {
                                user.UnregisterActionUserInitializationFinished(OnUserInitialized);
                                if (user.CanStartExternalAction(spawnClimbAction) && spawnClimbAction.StartExternalAction(user))
                                {
                                    user.StartExternalAction(spawnClimbAction);
                                }
                            }
                            // Registered after the position and rotation are set and before the
                            // final SetActive.
                            user.RegisterActionUserInitializationFinished(OnUserInitialized);
                        }
                        spawned.SetActive(true);
                    }
                    activated += 1;
                    spawnClimbAction.ReserveSlot();
                }
                return activated;
            }
            return activated;
        }
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.grey;
            Gizmos.DrawWireSphere(transform.position, 0.1f);
        }
    }
}
