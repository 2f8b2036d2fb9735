/*
 * Empty Unity component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades{

	public class SpriteRendererAddressable : MonoBehaviour{
	}
}
