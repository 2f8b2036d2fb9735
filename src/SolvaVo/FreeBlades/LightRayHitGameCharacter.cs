/*
 * Forwards light-ray hit, reflection and refraction events for one game character as a server-only
 * custom action carrying the light source's GameObject and customActionId. All three events end in
 * the same call, and the hit position and normal are dropped. Ray geometry passes through
 * unchanged, so this receiver never bends or shortens the ray.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class LightRayHitGameCharacter:MonoBehaviour,LightRayHitInterface
	{
		public GameCharacter gameCharacter;
		public int customActionId;

		public void LightRayHitModifyHit(LightSource lightSource, int activePartNumber, Vector3 origin, Vector3 end, Vector3 direction
		, Vector3 normal, out Vector3 originOut, out Vector3 endOut, out Vector3 directionOut, out Vector3 normalOut)
		{
			originOut = origin;
			endOut = end;
			directionOut = direction;
			normalOut = normal;
		}

		private void LightHit(LightSource lightSource)
		{
			// Because of SynchronizationType.FromServerOnly, the custom action is synchronized
			// only from the server side.
			FreeBladesNetworkPlayer.GameCharacterCustomAction(SynchronizationType.FromServerOnly,gameCharacter, lightSource.gameObject, customActionId);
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
