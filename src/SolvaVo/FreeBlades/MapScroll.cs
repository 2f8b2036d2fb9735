/*
 * Scrolls the map's ScrollRect with the gamepad right stick. While the stick is idle, it pushes
 * the view so the currently selected map button moves back inside buttonsSafeArea. Both paths work
 * only by setting ScrollRect.velocity at padScrollSpeed.
 */
using SolvaVo.Networking;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class MapScroll : MonoBehaviour
    {
        [Tooltip("ScrollRect dla mapy")]
        public UnityEngine.UI.ScrollRect mapScrollRect = null;

        [Tooltip("Obszar w którym stara się pokazać buttony")]
        public RectTransform buttonsSafeArea = null;

        [Tooltip("Grupa buttonów dla mapy z których pobiera się aktualny button mapy")]
        public UnityEngine.UI.ButtonsGroup mapButtons = null;

        [Tooltip("scroll deadzone dla prawego sticka")]
        public float rightStickDeadzone = 0.1f;

        [Tooltip("speed scrolla")]
        public float padScrollSpeed = 200f;

        private Vector2 GetRightStick()
        {
            int playerId = 0; // control all players so there can be more than 1 mouse at a time...
            Vector2 rs = Vector2.zero;
            // Both axes are negated, giving (-x, -y) for content velocity. The deadzone tests the
            // combined length; for example, (0.05, 0.05) has length about 0.07, under 0.1, so it
            // returns zero.
            rs = Vector2.left * UnityEngine.EventSystems.InputModuleManager.GetRightStickX(playerId) - Vector2.up * UnityEngine.EventSystems.InputModuleManager.GetRightStickY(playerId);
            if( rs.magnitude < rightStickDeadzone )
            {
                return Vector2.zero;
            }
            return rs;
        }

        /// <summary>
        /// Reused each frame by GetWorldCorners instead of allocating new arrays.
        /// </summary>
        private Vector3[] worldCornersSafeArea = new Vector3[4];
        private Vector3[] worldCornersCurrentButton = new Vector3[4];

        /// <summary>
        /// Returns the world-space shift that would bring the button back inside the safe area, per
        /// axis, or zero when it already fits. Corner 0 is bottom-left and corner 2 is top-right.
        /// For example, a button left edge at -20 against a safe-area left edge at 0 gives x = 20.
        /// </summary>
        private Vector2 GetCurrentButtonBorderPosition()
        {
            Vector2 ret = Vector2.zero;

            int currentButtonId = mapButtons.CurrentId;

            RectTransform currentButtonRectTransform = mapButtons.CurrentButton.GetComponent<RectTransform>();
            currentButtonRectTransform.GetWorldCorners(worldCornersCurrentButton);
            buttonsSafeArea.GetWorldCorners(worldCornersSafeArea);

            // Strefa bezpieczna zawierająca button
            if (worldCornersCurrentButton[0].x >= worldCornersSafeArea[0].x &&
                worldCornersCurrentButton[2].x <= worldCornersSafeArea[2].x &&
                worldCornersCurrentButton[0].y >= worldCornersSafeArea[0].y &&
                worldCornersCurrentButton[2].y <= worldCornersSafeArea[2].y)
            {
                return ret;
            }

            if (worldCornersCurrentButton[0].x < worldCornersSafeArea[0].x)
            {
                ret.x = worldCornersSafeArea[0].x - worldCornersCurrentButton[0].x;
            }
            else if (worldCornersCurrentButton[2].x > worldCornersSafeArea[2].x)
            {
                ret.x = worldCornersSafeArea[2].x - worldCornersCurrentButton[2].x;
            }

            if (worldCornersCurrentButton[0].y < worldCornersSafeArea[0].y)
            {
                ret.y = worldCornersSafeArea[0].y - worldCornersCurrentButton[0].y;
            }
            else if (worldCornersCurrentButton[2].y > worldCornersSafeArea[2].y)
            {
                ret.y = worldCornersSafeArea[2].y - worldCornersCurrentButton[2].y;
            }

            return ret;
        }

        /// <summary>
        /// Compared against sqrMagnitude, so scrolling starts once the offset exceeds 2 world
        /// units.
        /// </summary>
        private readonly float STOP_DISTANCE = 4.0f;

        private void OnEnable()
        {
            mapButtons.Defaults();
        }

        private void OnDisable()
        {
        }

        
        private void Update()
        {
            Vector2 rightStick = GetRightStick();
            
            // Any stick input beyond the deadzone overrides the follow behaviour.
            if (rightStick.sqrMagnitude > 0)
            {
                mapScrollRect.velocity = rightStick * padScrollSpeed;
            }
            else
            {
                Vector2 borderPosition = GetCurrentButtonBorderPosition();
                if (borderPosition.sqrMagnitude > STOP_DISTANCE)
                {
                    // Normalizing keeps the follow speed at padScrollSpeed whatever the distance.
                    // Inside the threshold, velocity is left unchanged.
                    borderPosition = borderPosition.normalized;
                    mapScrollRect.velocity = borderPosition * padScrollSpeed;
                }
            }
        }
    }
}
