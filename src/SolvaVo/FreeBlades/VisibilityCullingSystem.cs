/*
 * Switches registered CulledComponent objects on and off once per late update, depending on
 * whether their bounding boxes lie inside the gameplay camera's view frustum. Components register
 * through static methods that forward to the single live instance. They are filed as static or
 * dynamic: static ones use their stored position, while dynamic ones read their Transform each
 * frame. Changes to the element sets are applied only outside the enumeration loops.
 */
using UnityEngine;
using System.Collections.Generic;
using SolvaVo.Ecs;
using SolvaVo.VirtualCamera;

namespace SolvaVo.FreeBlades
{
    public class VisibilityCullingSystem : MassComponentTemplateSystem<CulledComponent>
    {
        private HashSet<CulledComponent> staticCulledComponents = new HashSet<CulledComponent>();
        private HashSet<CulledComponent> dynamicCulledComponents = new HashSet<CulledComponent>();
        private Plane[] frustumPlanes = new Plane[6];

        /// <summary>
        /// Set on awake and cleared on destroy; the static Register and Unregister do nothing while
        /// it is null.
        /// </summary>
        private static VisibilityCullingSystem instance;

        public override void OnAwake()
        {
            instance = this;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            instance = null;
            staticCulledComponents.Clear();
            dynamicCulledComponents.Clear();
        }

        public static void Register(CulledComponent owner)
        {
            // Game systems are initialized before forwarding; if instance is still null
            // afterwards, the owner is not registered.
            MassGameSystems.Initialize();
            instance?._Register(owner);
        }

        public static void Unregister(CulledComponent owner)
        {
            instance?._Unregister(owner);
        }

        protected override void AddElement(CulledComponent owner)
        {
            // The set is chosen once, from isStatic at registration; changing the flag later does
            // not move the owner.
            if (owner.isStatic)
            {
                staticCulledComponents.Add(owner);
            }
            else
            {
                dynamicCulledComponents.Add(owner);
            }
        }

        protected override void RemoveElement(CulledComponent owner)
        {
            // Removing from both sets avoids needing to know which one holds the owner.
            staticCulledComponents.Remove(owner);
            dynamicCulledComponents.Remove(owner);
        }

        public override void OnLateUpdate()
        {
            Camera gameplayCamera = MassVirtualCameraTarget.gameplayCamera; 

            // Skips everything, including pending element updates, when there is no camera or
            // nothing is registered.
            if (gameplayCamera == null || (dynamicCulledComponents.Count + staticCulledComponents.Count == 0))
            {
                return;
            }

            frustumPlanes = GeometryUtility.CalculateFrustumPlanes(gameplayCamera);

            Vector3 position;
            Bounds bounds = new Bounds();

            // Pending set changes are applied before the loops. lockUpdateElements is raised while
            // both HashSets are enumerated, because changing a set during foreach throws, and a
            // flag raised during the loops is handled after them.
            if (updateElements)
            {
                UpdateElements();
                updateElements = false;
            }
            lockUpdateElements = true;

            foreach(CulledComponent owner in staticCulledComponents)
            {
                // Static owners use their stored position, so moving one after registration does
                // not move its box.
                position.x = owner.position.x + owner.center.x;
                position.y = owner.position.y + owner.center.y;
                position.z = owner.position.z + owner.center.z;
                bounds.center = position;
                // Extents are half-sizes: position (10,0,5), center (0,1,0) and extents
                // (0.5,1,0.5) give a box from (9.5,0,4.5) to (10.5,2,5.5).
                bounds.extents = owner.extents;
                bool isComponentEnabled = GeometryUtility.TestPlanesAABB(frustumPlanes, bounds);
                // SetComponentEnabled runs only when visibility changes, not every frame.
                if (owner.isComponentEnabled != isComponentEnabled)
                {
                    owner.isComponentEnabled = isComponentEnabled;
                    owner.SetComponentEnabled(isComponentEnabled);
                }
            }

            foreach (CulledComponent owner in dynamicCulledComponents)
            {
                position = owner.Transform.position;
                position.x += owner.center.x;
                position.y += owner.center.y;
                position.z += owner.center.z;
                bounds.center = position;
                bounds.extents = owner.extents;
                bool isComponentEnabled = GeometryUtility.TestPlanesAABB(frustumPlanes, bounds);
                if (owner.isComponentEnabled != isComponentEnabled)
                {
                    owner.isComponentEnabled = isComponentEnabled;
                    owner.SetComponentEnabled(isComponentEnabled);
                }
            }
            lockUpdateElements = false;
            if (updateElements)
            {
                UpdateElements();
                updateElements = false;
            }
        }
    }
}
