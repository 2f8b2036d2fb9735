/*
 * Kind of health change, passed with the new value to IHpOwnerListener subscribers.
 */
using BrataDor;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public enum HpChangeTypes
	{
		Standard = 0,
		Reset = 1,
		Transfer = 2
	}
}
