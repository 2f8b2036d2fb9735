/*
 * Behaves exactly as FlyProjectile, adding nothing under its own type.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class FlyProjectileC : FlyProjectile
	{
	}
}
