/*
 * Turns the listed rigidbodies into free physics bodies and pushes them away from ExplosionPoint,
 * optionally unparenting them first, at most once per component.
 */
using UnityEngine;

namespace LANSALIX
{
    public class Explode : MonoBehaviour
    {
        public Rigidbody[] Childs;

        public Transform ExplosionPoint;

        public float Force = 1;
        public float Range = 2;
        public float Upwards = 1;

        public bool ExplodeOnEnable = false;
        public bool Unparrent = false;
        private bool exploded = false;

        private void OnEnable()
        {
            if (ExplodeOnEnable)
            {
                DoExplosion();
            }
        }

        public void DoExplosion()
        {
            // The flag makes the explosion one-shot; later calls and re-enables do nothing.
            if (exploded)
            {
                return;
            }
            exploded = true;
            for (int i = 0; i < Childs.Length; i++)
            {
                if (Unparrent)
                {
                    Childs[i].transform.SetParent(null, true);
                }
                Childs[i].isKinematic = false;
                // VelocityChange applies the push regardless of each body's mass, and unparenting
                // with worldPositionStays keeps its world pose.
                Childs[i].AddExplosionForce(Force, ExplosionPoint.position, Range, Upwards, ForceMode.VelocityChange);
            }
        }
    }
}
