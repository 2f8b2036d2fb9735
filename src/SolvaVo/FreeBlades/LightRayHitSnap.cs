/*
 * Pulls the end point of sword-deflected light rays toward this transform when the ray comes in
 * against the transform's up axis and the hit surface faces roughly up. Every other ray passes
 * through unchanged. When a snap happens, the light ray recomputes its earlier segments back to
 * the last reflection. The hit, reflection and refraction callbacks do nothing here.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LightRayHitSnap : MonoBehaviour, LightRayHitInterface
	{
		[Tooltip("promień snapowania: jak jest w środku to nic nie robi, jak poza to do niego snapuje")]
		public float snapRadius = 0.1f;

		[Tooltip("kąt padania cosinus: jak pod większym kąttem, lub z tyłu to nic nie rób; zielona strzałka (up) pokazuje kierunek z którego promień nadlatuje")]
		public float snapAngleDot = 0.1f;

		public void LightRayHitModifyHit(LightSource lightSource, int activePartNumber, Vector3 origin, Vector3 end, Vector3 direction
		, Vector3 normal, out Vector3 originOut, out Vector3 endOut, out Vector3 directionOut, out Vector3 normalOut)
		{
			bool lightRayTypeDeflectedBySword = false;
			if (lightSource.lightRay != null && lightSource.lightRay.IsRayTypeDeflectedBySword())
			{
				lightRayTypeDeflectedBySword = true;
			}

			// A snap needs three things: a sword-deflected ray, an incoming direction whose cosine
			// with up exceeds snapAngleDot (0.1 allows about 84 degrees), and a surface normal
			// within about 37 degrees of up (dot above 0.8).
			if (!lightRayTypeDeflectedBySword || Vector3.Dot(-direction, transform.up) <= snapAngleDot || Vector3.Dot(normal, transform.up) <= 0.8f)
			{
				originOut = origin;
				endOut = end;
				directionOut = direction;
				normalOut = normal;
			}
			else
			{
				Vector3 center = transform.position;
				float originalRadius = (end - center).magnitude;

				// A hit already within snapRadius of the centre is left as it is.
				if (originalRadius <= snapRadius)
				{
					originOut = origin;
					endOut = end;
					directionOut = direction;
					normalOut = normal;
				}
				else
				{
					// Moves the end along the line toward the centre until it sits exactly
					// snapRadius away. With the end 0.5 from the centre and snapRadius 0.1, it
					// moves 0.8 of the way, leaving 0.1.
					Vector3 newEnd = end + (center - end) * ((originalRadius - snapRadius) / originalRadius);

					endOut = newEnd;
					normalOut = normal;

					// The light ray rebuilds the earlier segments so they reach newEnd, and it
					// supplies the new origin and direction.
					lightSource.lightRay.SnapAllPreviousTillReflection(activePartNumber, origin, newEnd, out originOut, out directionOut);
				}
			}
		}

		private void LightHit(LightSource lightSource)
		{

		}

		private void LightHit(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(lightSource);
		}

		public void LightRayHit(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(lightSource, position, normal);
		}

		public void LightRayReflection(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(lightSource, position, normal);
		}

		public void LightRayRefraction(LightSource lightSource, Vector3 position, Vector3 normal)
		{
			LightHit(lightSource, position, normal);
		}
	}
}
