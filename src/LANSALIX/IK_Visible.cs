/*
 * Turns the linked IK_Hero on while this object's renderer is seen by any camera, including the
 * editor scene view, and off when no camera sees it.
 */
using UnityEngine;

namespace LANSALIX
{
    public class IK_Visible : MonoBehaviour
    {
        public IK.IK_Hero IkHero;

        private void OnBecameVisible()
        {
            if (IkHero != null)
            {
                IkHero.IsEnabled = true;
            }
        }
        private void OnBecameInvisible()
        {
            if (IkHero != null)
            {
                IkHero.IsEnabled = false;
            }
        }
    }
}
