namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// A finisher buff with an effect, a timer and a use count that is saved and sent as a
    /// serialized copy. A received copy replaces the local values but keeps the local effect.
    /// </summary>
    public abstract class Buff_FinisherSerialized : BuffRunWithFx
    {
        protected static void SetParametersFromSerialized(BuffElement receiver, BuffElementSerialized giver, BuffComponent target, int fxIdIntParameter)
        {
            receiver.Copy(giver);
            receiver.i[fxIdIntParameter] = 0;
            target.ActionUpdateBuff(receiver);
        }

        /// <summary>
        /// Any difference in the float or int values counts; the effect id does not.
        /// </summary>
        protected static bool IsBuffSerializedChanged(BuffElement receiver, BuffElementSerialized buff, int fxIdIntParameter)
        {
            for (int n = 0; n < buff.f.Length && n < receiver.f.Length; n++)
            {
                if (receiver.f[n] != buff.f[n]) return true;
            }
            for (int n = 0; n < buff.i.Length && n < receiver.i.Length; n++)
            {
                if (n != fxIdIntParameter && receiver.i[n] != buff.i[n]) return true;
            }
            return false;
        }

        /// <summary>
        /// A changed running buff is ended, overwritten and restarted; a missing one is added.
        /// Either way the result is sent to the other players.
        /// </summary>
        protected static void AddBuffsSerialized(int id, int fxIdIntParameter, BuffElementSerialized buff, BuffComponent target, IBuffTarget owner)
        {
            BuffElement receiver = target.GetBuffCached(id);
            if (receiver != null)
            {
                if (!IsBuffSerializedChanged(receiver, buff, fxIdIntParameter))
                {
                    return;
                }
                receiver.DoEnd(owner);
            }
            else
            {
                receiver = target.AddBuffCached(id);
                if (receiver == null)
                {
                    return;
                }
            }
            SetParametersFromSerialized(receiver, buff, target, fxIdIntParameter);
            receiver.DoStart(owner);
            FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, receiver, owner);
        }

        /// <summary>
        /// Spends cost uses and tells the HUD and the other players.
        /// </summary>
        protected static void UseCharges(BuffElement buff, int useNumberIntParameter, int cost, BuffComponent target, IBuffTarget owner)
        {
            if (cost <= 0 || buff.i[useNumberIntParameter] <= -100 || buff.i[useNumberIntParameter] <= 0)
            {
                return;
            }
            buff.i[useNumberIntParameter] = System.Math.Max(0, buff.i[useNumberIntParameter] - cost);
            target.ActionUpdateBuff(buff);
            FreeBladesNetworkPlayer.NetworkReplaceBuffCached(SynchronizationType.FromLocalPlayer, target, buff, owner);
        }
    }
}
