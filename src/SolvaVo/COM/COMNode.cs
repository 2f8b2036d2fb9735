/*
 * Base for mass parts. Each subclass reports a world center and a mass, and Unity's gizmo callback
 * is passed on to its DrawGizmos.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    public abstract class COMNode : MonoBehaviour
    {
        public float density = 1f;

        public abstract Vector3 CenterOfMass();
        public abstract float Mass();
        public abstract void DrawGizmos();

        private void OnDrawGizmos()
        {
            DrawGizmos();
        }
    }
}
