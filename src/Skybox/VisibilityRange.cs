/*
 * Turns Obj on or off depending on whether the z span VisibilityWidth overlaps the skybox camera's
 * CamVisibilityRange. IsVisible caches the last compared range and returns the previous answer
 * while it is unchanged. Update flips LastVisible and Obj's active state when they disagree.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Skybox
{
    public class VisibilityRange : MonoBehaviour
    {
        public Vector2 VisibilityWidth;
        public GameObject Obj;

        bool LastVisible = true;
        private float LastCompareX;
        private float LastCompareY;

        void Update()
        {
            // Flipping instead of assigning relies on LastVisible matching Obj.activeSelf; it
            // starts true.
            if (Obj.activeSelf != IsVisible())
            {
                LastVisible = !LastVisible;
                Obj.SetActive(LastVisible);
            }
        }

        public bool IsVisible()
        {
            // Exact float comparison: an unchanged camera range returns the cached LastVisible.
            if (UiSkyboxCamera.CamVisibilityRange.x == LastCompareX && UiSkyboxCamera.CamVisibilityRange.y == LastCompareY)
                return LastVisible;

            LastCompareX = UiSkyboxCamera.CamVisibilityRange.x;
            LastCompareY = UiSkyboxCamera.CamVisibilityRange.y;

            // The spans overlap if the left edge is inside, the right edge is inside, the camera
            // span covers the whole width, or it lies inside it. For width (10, 50), camera (40,
            // 80) passes the first test and (60, 80) passes none.
            if ((LastCompareX >= VisibilityWidth.x && LastCompareX < VisibilityWidth.y) ||
                (LastCompareY <= VisibilityWidth.y && LastCompareY > VisibilityWidth.x) ||
                (LastCompareX <= VisibilityWidth.x && LastCompareY >= VisibilityWidth.y) ||
                (LastCompareX >= VisibilityWidth.x && LastCompareY <= VisibilityWidth.y))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blue squares mark the width bounds and red ones mark the camera range, along world z
        /// through the origin.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawCube(Vector3.forward * VisibilityWidth.x, new Vector3(10, 10, 0));
            Gizmos.DrawCube(Vector3.forward * VisibilityWidth.y, new Vector3(10, 10, 0));

            Gizmos.color = Color.red;
            Gizmos.DrawCube(Vector3.forward * UiSkyboxCamera.CamVisibilityRange.x, new Vector3(10, 10, 0));
            Gizmos.DrawCube(Vector3.forward * UiSkyboxCamera.CamVisibilityRange.y, new Vector3(10, 10, 0));
        }
    }
}
