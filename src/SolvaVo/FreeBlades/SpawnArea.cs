/*
 * Draws a flat wire box, Size.x by Size.y on the X and Z axes, around the node. Its Spawn places
 * nothing and returns 0.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SpawnArea : SpawnNode
    {
        public Vector2 Size;
        public override int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            return 0;
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawWireCube(transform.position, new Vector3(Size.x, 0.1f, Size.y));
        }
    }
}
