/*
 * Custom reflector for a sword blade. When the ray hits the blade's flat side, the new direction
 * is blended between world forward or back and straight up or down. The blend depends on how far
 * the hit lies above or below height radiusY in the blade's local space. The owning LightSource
 * may override radiusAngle and radiusY, and each deflection marks the ray's type for debug
 * drawing.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Oznacznik dla miecza, żeby wiedzieć że promień odbije się na bok ostrza i pójdzie w górę lub w dół
    /// </summary>
    public class SwordMirror : MonoBehaviour, CustomMirrorInterface
    {
        public float radiusAngle = 1f;
        public float radiusY;
        public Vector3 CustomReflect(LightSource lightSource, Vector3 _direction, RaycastHit hitInfo)
        {
            float radiusAngle = lightSource.GetSwordMirrorRadiusAngle(this.radiusAngle);
            float radiusY = lightSource.GetSwordMirrorRadiusY(this.radiusY);
            Vector3 direction = Vector3.zero;
            Vector3 swordUp = transform.forward;

            // A ray travelling along the blade's forward axis hits the other side and is simply
            // mirrored about that axis.
            if (Vector3.Dot(-_direction, swordUp) < 0) return Vector3.Reflect(_direction, swordUp);

            Vector3 hitPoint = transform.worldToLocalMatrix * (hitInfo.point - transform.position);
            Vector3 forward = swordUp.z > 0 ? Vector3.forward : Vector3.back;
            float area = hitPoint.y - radiusY;
            // Example: a local hit height of 0.5 with radiusY 0 and radiusAngle 1 gives area 0.5
            // and a direction halfway from forward to up. Products beyond 1 clamp to straight up
            // or down, and a negative radiusAngle swaps up and down.
            if (area * radiusAngle < 0)
            {
                float _area = Mathf.Clamp01(-(area * radiusAngle));
                direction = Vector3.Slerp(forward, -Vector3.up, _area);
            }
            else
            {
                float _area = Mathf.Clamp01(area * radiusAngle);
                direction = Vector3.Slerp(forward, Vector3.up, _area);
            }

            // Ustawianie typu rzutu do Debugu
            if (lightSource.lightRay != null)
            {
                lightSource.lightRay.SetRayTypeDeflectedBySword();
            }

            return direction;
        }
    }
}
