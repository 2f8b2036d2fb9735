/*
 * Collects the COMNode components under this object when it is enabled and averages their centers,
 * weighted by mass, to get one center of mass in world or local space. Gizmos show that point in
 * yellow beside the Rigidbody's own center in red. The list is filled only in OnEnable, so nodes
 * added later are not counted until the component is enabled again.
 */
using UnityEngine;
using UnityEngine.Assertions;
using TextMeshPro = TMPro.TextMeshPro;

namespace SolvaVo.COM
{
    /// <summary>
    /// Makes OnEnable run in edit mode too, so the node list exists for gizmos outside play.
    /// </summary>
    [ExecuteInEditMode]
    public class COMManager : MonoBehaviour
    {
        public float gizmoRadius = 0.05f;
        private COMNode[] nodes;

        private void OnEnable()
        {
            RefreshCOMNodes();
        }

        private void LateUpdate()
        {
            ShowCOM();
        }

        public bool isValid()
        {
            if (nodes == null || nodes.Length == 0)
            {
                return false;
            }
            return true;
        }

        private void RefreshCOMNodes()
        {
            nodes = GetComponentsInChildren<COMNode>();
        }

        public Vector3 GetWorldCOM()
        {
            if (nodes == null || nodes.Length == 0)
            {
                return transform.position;
            }
            float weight;
            float weightSum = 0f;
            Vector3 vectorSum = Vector3.zero;
            // Example: mass 1 at (0,0,0) and mass 3 at (4,0,0) give (12,0,0) / 4 = (3,0,0).
            for (int i = nodes.Length - 1; i >= 0; i--)
            {
                weight = nodes[i].Mass();
                weightSum += weight;
                vectorSum += nodes[i].CenterOfMass() * weight;
            }
            // A total of zero would divide by zero, so the object's own position is used instead.
            if (weightSum <= 0f)
            {
                return transform.position;
            }

            return vectorSum / weightSum;
        }

        /// <summary>
        /// The parameter hides the component's own transform, so the result is relative to the
        /// transform that is passed in.
        /// </summary>
        public Vector3 GetLocalCOM(Transform transform)
        {
            Vector3 worldVector = GetWorldCOM();
            return transform.InverseTransformPoint(worldVector);
        }

        private void ShowCOM()
        {
        }

        private Rigidbody rigidbody_ { get { return GetComponent<Rigidbody>(); } }

        private void OnDrawGizmos()
        {
            Rigidbody _rb = rigidbody_;
            if (_rb != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(_rb.worldCenterOfMass, gizmoRadius);
            }

            if (isValid())
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawSphere(GetWorldCOM(), gizmoRadius);
            }
        }
    }
}
