/*
 * Defines the abstract base for timed effects. Each buff adds elapsed time in DoUpdate until it
 * reaches timeMax and then marks itself Finished, while a negative timeMax keeps it running
 * indefinitely. Subclasses decide in AddBuff whether an incoming buff merges into them, and they
 * can use RefreshBuff, which routes on the incoming buff's type to an additive, overlay or extend
 * handler. CompareTo orders buffs by descending priority, so higher-priority buffs sort first. The
 * damage hooks pass damage through unchanged unless a subclass overrides them.
 */
using System;

namespace SolvaVo.FreeBlades
{
    public abstract class Buff : IComparable
    {
        /// <summary>
        /// Merge mode read from the incoming buff in RefreshBuff, not from the buff receiving it.
        /// </summary>
        public enum BuffType
        {
            ADDITIVE,
            OVERLAY,
            EXTEND
        }

        /// <summary>
        /// Any negative timeMax, this value included, skips the timer in DoUpdate, so the buff
        /// never finishes on its own, and TimeToString reports it as infinity.
        /// </summary>
        public const float TIME_INFINITY = -1f;
        /// <summary>
        /// Priority bands used by CompareTo; a larger value sorts earlier in a list sorted with it.
        /// </summary>
        public const int PRIORITY_DEFAULT = 0;
        public const int PRIORITY_ADDITION = 100;
        public const int PRIORITY_MULTIPLICATION = 200;
        public const int PRIORITY_BLOCK = 900;
        public const int PRIORITY_DISABLE = 1000;

        public int priority;
        public BuffType buffType;

        /// <summary>
        /// Elapsed seconds; advanced only while timeMax is zero or positive.
        /// </summary>
        protected float time;
        public float timeMax;

        /// <summary>
        /// Returns true when this buff absorbs _buff. BuffCollection then stops searching and does
        /// not store _buff separately.
        /// </summary>
        public abstract bool AddBuff(Buff _buff);

        public virtual bool Finished { get; set; }

        public Buff()
        {
            this.buffType = BuffType.OVERLAY;
            this.priority = PRIORITY_DEFAULT;
            this.time = 0f;
            // With timeMax 0 the buff finishes on its first DoUpdate, because any non-negative
            // elapsed time already satisfies time >= timeMax.
            this.timeMax = 0f;
        }

        public virtual void DoUpdate(float _time)
        {
            if (Finished)
                return;

            // Example: with timeMax 2 and updates of 0.5, time reaches 2.0 on the fourth call and
            // the buff finishes.
            if (timeMax >= 0f)
            {
                time += _time;
                if (time >= timeMax)
                    Finished = true;
            }
        }

        protected bool RefreshBuff(Buff _buff)
        {
            // Unknown enum values fall to default and report that no merge took place.
            switch(_buff.buffType)
            {
                case BuffType.ADDITIVE:
                    return RefreshBuffAdditive(_buff);

                case BuffType.OVERLAY:
                    return RefreshBuffOverlay(_buff);

                case BuffType.EXTEND:
                    return RefreshBuffExtend(_buff);

                default:
                    return false;
            }
        }

        /// <summary>
        /// By default additive and overlay merges return false, so they report no merge unless a
        /// subclass overrides them.
        /// </summary>
        protected virtual bool RefreshBuffAdditive(Buff _buff) { return false; }
        protected virtual bool RefreshBuffOverlay(Buff _buff) { return false; }
        /// <summary>
        /// EXTEND lengthens a timed buff's total duration by the incoming buff's full duration and always
        /// reports the merge as handled.
        /// </summary>
        protected virtual bool RefreshBuffExtend(Buff _buff)
        {
            // Example: timeMax 5 plus an incoming timeMax 3 gives 8. An infinite buff keeps its
            // negative timeMax and is not extended.
            if (this.timeMax >= 0f)
                this.timeMax += _buff.timeMax;
            return true;
        }

        /// <summary>
        /// The order is reversed: a buff with higher priority compares as smaller, so List.Sort
        /// puts it first. Example: this.priority 100 against obj.priority 900 returns 1, which
        /// places this after obj.
        /// </summary>
        public int CompareTo(object obj)
        {
            Buff buff = obj as Buff;
            if (buff.priority > this.priority)
                return 1;
            if (buff.priority < this.priority)
                return -1;

            return 0;
        }

        public string TimeToString()
        {
            if(timeMax < 0f)
                return "time: (infinity)";
            else
                return "time: (" + time + "/" + timeMax + ")";
        }

        /// <summary>
        /// Default hooks return the damage unchanged and never ask for the remaining buffs to be
        /// interrupted.
        /// </summary>
        public virtual float AddCutDamage(float _damage, out bool _interruptBuffs) { _interruptBuffs = false; return _damage; }
        public virtual float ReceiveCutDamage(float _damage, out bool _interruptBuffs) { _interruptBuffs = false; return _damage; }

        public virtual float AddEnergyDamage(float _damage, out bool _interruptBuffs) { _interruptBuffs = false; return _damage; }
        public virtual float ReceiveEnergyDamage(float _damage, out bool _interruptBuffs) { _interruptBuffs = false; return _damage; }
    }
}
