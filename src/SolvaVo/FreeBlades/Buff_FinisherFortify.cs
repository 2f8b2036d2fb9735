/*
 * Defines the fortify finisher buff, which holds a timer, a use count and a cut damage resistance
 * multiplier copied from Buff_FinisherFortifyGiver. It hooks into three bool parameter types,
 * forcing each to true, and three float parameter types. Damage resistance is forced to 0, while
 * fortify resistance and repair values are scaled by the stored multiplier, and each such query
 * spends a use and syncs it. Values arrive from a giver, a collectable or serialized network data,
 * the last through AddBuffsSerialized's diff-and-restart path.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.FreeBlades
{
	public class Buff_FinisherFortify : BuffRunWithFx
	{
        public const int ID = 74;
        public const int staticType = ID;

        /// <summary>
        /// Float slot 0 is the timer and float slot 1 the multiplier; int slot 0 is the use count
        /// and int slot 1 the FX id, which the giver lacks.
        /// </summary>
        public const int FinisherTimerFloatParameter = 0;
        public const int FinisherCutDamageResistanceFloatParameter = 1;

        public const int FinisherUseNumberIntParameter = 0;
        public const int FinisherFxIdIntParameter = 1;

        public override int floatArrayLength { get { return 2; } }
        public override int intArrayLength { get { return 2; } }

        /// <summary>
        /// Every timer and use index passed here is 0 in both the giver and the receiver layout.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, Buff_FinisherFortifyGiver.FinisherTimerFloatParameter, Buff_FinisherFortifyGiver.FinisherUseNumberIntParameter, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);

            SetCustomParameters(receiver, giver);
        }

        /// <summary>
        /// Add-path counterpart of SetParameters; the multiplier is the only custom field copied.
        /// </summary>
        public static void AddParameters(BuffElement receiver, BuffElement giver)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, Buff_FinisherFortifyGiver.FinisherTimerFloatParameter, Buff_FinisherFortifyGiver.FinisherUseNumberIntParameter, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);

            SetCustomParameters(receiver, giver);
        }

        public static void SetCustomParameters(BuffElement receiver, BuffElement giver)
        {
            receiver.f[FinisherCutDamageResistanceFloatParameter] = giver.f[Buff_FinisherFortifyGiver.FinisherCutDamageResistanceFloatParameter];
        }


        /// <summary>
        /// Collectable route: copies the same fields, then calls ActionUpdateBuff on the target
        /// component.
        /// </summary>
        public static void SetParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.SetBuffTimeAndUsage(receiver, giver, Buff_FinisherFortifyGiver.FinisherTimerFloatParameter, Buff_FinisherFortifyGiver.FinisherUseNumberIntParameter, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);

            SetCustomParametersFromCollectable(receiver, giver);

            target.ActionUpdateBuff(receiver);
        }

        public static void AddParametersFromCollectable(BuffElement receiver, BuffElement giver, BuffComponent target)
        {
            BuffRun.AddBuffTimeAndUsage(receiver, giver, Buff_FinisherFortifyGiver.FinisherTimerFloatParameter, Buff_FinisherFortifyGiver.FinisherUseNumberIntParameter, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);

            SetCustomParametersFromCollectable(receiver, giver);

            target.ActionUpdateBuff(receiver);
        }

        public static void SetCustomParametersFromCollectable(BuffElement receiver, BuffElement giver)
        {
            receiver.f[FinisherCutDamageResistanceFloatParameter] = giver.f[Buff_FinisherFortifyGiver.FinisherCutDamageResistanceFloatParameter];
        }


        /// <summary>
        /// Copies the serialized values and clears the FX id slot to 0; this buff has no GameObject
        /// or string slots, so nothing needs looking up again.
        /// </summary>
        public static void SetParametersFromSerialized(BuffElement receiver, BuffElementSerialized giver, BuffComponent target)
        {
            receiver.Copy(giver);
            receiver.i[FinisherFxIdIntParameter] = 0;

            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Returns true if the timer, uses or multiplier differ, compared exactly; the FX id is
        /// ignored.
        /// </summary>
        public static bool IsBuffSerializedChanged(BuffElement receiver, BuffElementSerialized buff)
        {
            if (receiver.f[FinisherTimerFloatParameter] != buff.f[FinisherTimerFloatParameter]) return true;
            if (receiver.i[FinisherUseNumberIntParameter] != buff.i[FinisherUseNumberIntParameter]) return true;

            if (receiver.f[FinisherCutDamageResistanceFloatParameter] != buff.f[FinisherCutDamageResistanceFloatParameter]) return true;

            return false;
        }

        /// <summary>
        /// An existing element is restarted only on a change, with DoEnd before the overwrite and
        /// DoStart after it. A new element is added, filled and started unless AddBuffCached
        /// returns null, and every change is re-broadcast with FromLocalPlayer.
        /// </summary>
        public static void AddBuffsSerialized(BuffElementSerialized buff, BuffComponent target, IBuffTarget owner)
        {
            BuffElement receiver = target.GetBuffCached(ID);

            if (receiver != null)
            {
                if (IsBuffSerializedChanged(receiver, buff))
                {
                    receiver.DoEnd(owner);
                    SetParametersFromSerialized(receiver, buff, target);
                    receiver.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
                }
            }
            else
            {
                receiver = target.AddBuffCached(ID);
                if (receiver != null)
                {
                    SetParametersFromSerialized(receiver, buff, target);
                    receiver.DoStart(owner);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
                }
            }
        }

        /// <summary>
        /// Returning -1 pairs with SetBoolCache, which registers this element under three bool
        /// types itself.
        /// </summary>
        internal override int BoolParameterType() { return -1; }
        public override void SetBoolCache(BuffElementArray buffArray, BuffElement buff, int element)
		{
			buffArray.AddBoolParameterCache((int)BuffDamageResist.BoolParameters, element);
			buffArray.AddBoolParameterCache((int)FortifyDamageResist.BoolParameters, element);
			buffArray.AddBoolParameterCache((int)BuffRepairInstant.BoolParameters, element);
		}

		/// <summary>
		/// Returns true for each of the three registered types regardless of startValue or the use
		/// count; any other type passes startValue through.
		/// </summary>
		public override bool ModifyBoolParameter(BuffElement buff, int parameterType, bool startValue)
		{
			if (parameterType == (int)BuffDamageResist.BoolParameters)
			{
				return true;
			}
			if (parameterType == (int)FortifyDamageResist.BoolParameters)
			{
				return true;
			}
			if (parameterType == (int)BuffRepairInstant.BoolParameters)
			{
				return true;
			}

			return startValue;
		}

        internal override int FloatParameterType() { return -1; }
        public override void SetFloatCache(BuffElementArray buffArray, BuffElement buff, int element)
        {
            buffArray.AddFloatParameterCache((int)BuffDamageResist.FloatParameters, element);
            buffArray.AddFloatParameterCache((int)FortifyDamageResist.FloatParameters, element);
            buffArray.AddFloatParameterCache((int)BuffRepair.FloatParameters, element);
        }

        /// <summary>
        /// Damage resistance is forced to 0 without spending a use.
        /// </summary>
        public override float ModifyFloatParameter(BuffElement buff, int parameterType, float startValue, IBuffTarget target, IBuffTarget owner)
        {
			if (parameterType == (int)BuffDamageResist.FloatParameters)
			{
				return 0;
			}
			// Each query of either type spends one use while any remain, updates the component and
			// syncs with FromLocalPlayer, so evaluating these types more than once per event
			// spends more than one use.
			if (parameterType == (int)FortifyDamageResist.FloatParameters ||
                parameterType == (int)BuffRepair.FloatParameters)
			{
                if (buff.i[FinisherUseNumberIntParameter] > 0)
                {
                    buff.i[FinisherUseNumberIntParameter]--;
                    target.buffComponent.ActionUpdateBuff(buff);
                    FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target.buffComponent, buff, owner);
                }

                // The multiplier still applies once the uses reach 0; for example, a startValue of
                // 80 with f[1] = 0.5 returns 40.
                return startValue * buff.f[FinisherCutDamageResistanceFloatParameter];
			}

			return startValue;
		}

		/// <summary>
		/// Hands the timer and use slots to BuffRun.DoUpdateTimerAndUsage and returns its result.
		/// </summary>
		public override bool DoUpdate(float timer, float time, BuffElement buff, IBuffTarget target)
		{
			return BuffRun.DoUpdateTimerAndUsage(timer, buff, FinisherTimerFloatParameter, FinisherUseNumberIntParameter);
		}

        public override int FxIdIntParameter()
        {
            return FinisherFxIdIntParameter;
        }
        public override FXManager.BuffTypes BuffType()
        {
            return FXManager.BuffTypes.Fortify;
        }
    }
}
