using BrataDor;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	/// <summary>
	/// Implemented by objects that bend a light ray themselves instead of using a plain mirror
	/// reflection.
	/// </summary>
	public interface CustomMirrorInterface
	{
		/// <summary> calculate own reflection if needed </summary>
		Vector3 CustomReflect(LightSource lightSource, Vector3 _direction, RaycastHit hitInfo);
	}
}
