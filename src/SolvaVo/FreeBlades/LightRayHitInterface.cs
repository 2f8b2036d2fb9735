/*
 * Receives LightSource ray events: a hit, a reflection or a refraction at a position with its
 * normal.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface LightRayHitInterface
	{
		/// <summary>
		/// Passes adjusted origin, end, direction and normal back through out parameters, so an
		/// implementation must assign all four before it returns.
		/// </summary>
		void LightRayHitModifyHit(LightSource lightSource, int activePartNumber, Vector3 origin, Vector3 end, Vector3 direction, Vector3 normal, out Vector3 originOut, out Vector3 endOut, out Vector3 directionOut, out Vector3 normalOut);
		void LightRayHit(LightSource lightSource, Vector3 position, Vector3 normal);
		void LightRayReflection(LightSource lightSource, Vector3 position, Vector3 normal);
		void LightRayRefraction(LightSource lightSource, Vector3 position, Vector3 normal);
	}
}
