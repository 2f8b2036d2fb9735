/*
 * Places each requested instance from PreloadManager at a random point within 0.5 units of the
 * node on the X-Z plane, with identity rotation. It returns how many instances the pool actually
 * supplied.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SpawnPoint : SpawnNode
    {
        public override int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            float spawnRadius = 0.5f;
            int activated = 0;
            if (prefab != null && count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // The insideUnitCircle (x, y) pair maps to (x, 0, y), so instances keep the
                    // node's height.
                    Vector2 offset = UnityEngine.Random.insideUnitCircle * spawnRadius;
                    Vector3 position = new Vector3(offset.x, 0.0f, offset.y);
                    GameObject spawned = PreloadManager.Spawn(prefab);
                    if (spawned == null)
                    {
                        // A null from the pool is skipped and not counted.
                        continue;
                    }
                    MassUtils.SetActive(spawned, true);
                    spawned.transform.position = transform.position + position;
                    spawned.transform.rotation = Quaternion.identity;

                    if (spawned != null)
                    {
                        activated += 1;
                    }
                }
                return activated;
            }
            return activated;
        }

        private void OnDrawGizmos()
        {
            // Draws a solid green sphere of radius 0.1 at the node in the editor.
            Gizmos.color = Color.green;
            float s = 0.1f;
            Gizmos.DrawSphere(transform.position, s);
        }
    }
}
