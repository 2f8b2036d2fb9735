/*
 * On each physics step, copies the combined center of mass from a COMManager into the Rigidbody,
 * in that body's local space. Pressing Space pushes the body upward at a chosen point so the
 * effect can be seen.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    public class COMMovement : MonoBehaviour
    {
        public COMManager COMManager;

        public Rigidbody Rigidbody;

        public Transform ForcePosition;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Rigidbody.AddForceAtPosition(new Vector3(0, 5, 0), ForcePosition.position, ForceMode.Impulse);
            }
        }

        void FixedUpdate()
        {
            RunFixedCOM(Time.fixedDeltaTime);
        }

        void RunFixedCOM(float time)
        {
            // Without a manager, a body or at least one node, the Rigidbody keeps its current
            // center.
            if (COMManager == null || Rigidbody == null || !COMManager.isValid())
            {
                return;
            }

            Rigidbody.centerOfMass = COMManager.GetLocalCOM(Rigidbody.transform);
        }

        private void OnDrawGizmos()
        {
            if (Rigidbody != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(Rigidbody.worldCenterOfMass, 0.1f);
            }
        }
    }
}
