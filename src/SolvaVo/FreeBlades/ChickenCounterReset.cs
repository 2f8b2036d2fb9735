/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using SolvaVo.Collections;
using SolvaVo.Ecs;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class ChickenCounterReset : MonoBehaviour
	{
	}
}
