/*
 * Scored HP owner that lets callers subscribe to health changes together with their HpChangeTypes.
 */
using System;

namespace SolvaVo.FreeBlades
{
	public interface IHpOwnerListener : IHPOwnerScore, IHpOwner
	{
		void RegisterActionSetHealth(Action<float, HpChangeTypes> _event);
		void UnregisterActionSetHealth(Action<float, HpChangeTypes> _event);
		bool CanShowHp();
	}
}
