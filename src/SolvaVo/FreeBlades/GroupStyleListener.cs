/*
 * Base for scoring rules. Each listener registers with GroupStyleListenerSystem while enabled,
 * receives gameplay events through virtual hooks that do nothing by default, and calls Success
 * when its rule is met. Success adds the serialized score to the group score and reports the id
 * and score through FreeBladesNetworkPlayer. The file also holds a per-character counter with a
 * timer, a repeat counter and a sliding time window for subclasses.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [Serializable]
    public abstract class GroupStyleListener : MonoBehaviour
    {
        [SerializeField]
        string id;
        [SerializeField]
        int score;


        public virtual void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner weaponhitbox, GameCharacter defender, float damage) { }
        public virtual void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage) { }
        public virtual void OnEvadeAttack(GameCharacter gameCharacter) { }
        public virtual void OnKill(GameCharacter gameCharacter) { }
        public virtual void OnCollect(GameCharacter gameCharacter, Collectable collectable) { }
        public virtual void OnCut(SkinCutType skinCutType) { }
        public virtual void OnParryAttack(GameCharacter gameCharacter, int parryType, IWeaponHitboxOwner target) { }
        public virtual void OnParry(int parryType, IWeaponHitboxOwner gameCharacter, bool a) { }
        public virtual void OnDestroyShield() { }
        public virtual void OnKnockdown(GameCharacter gameCharacter) { }
        public virtual void OnKnockdownLand(GameCharacter gameCharacter) { }
        public virtual void OnLand(GameCharacter gameCharacter) { }
        public virtual void OnRevive(GameCharacter healer, float maxHp, float hpTransferred) { }
        public virtual void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAnge = 0, bool continued = false) { }

        public virtual void OnRooterVinesKilled(GameCharacter player) { }
        public virtual void OnCatchGamePlayer(GameCharacter player) { }
        public virtual void OnSwitchCharacter(GameCharacter nextCharacter) { }

        public virtual void OnUpdate(float time) { }

        /// <summary>
        /// Shared by all listener types; ActionComplete passes an id and score to every subscriber
        /// and does nothing when there are none.
        /// </summary>
        static Action<string, int> actionComplete_;

        public static void ActionComplete(string id, int score)
        {
            actionComplete_?.Invoke(id, score);
        }

        public static void RegisterActionComplete(Action<string, int> _event)
        {
            // Removing the handler first keeps one subscription per delegate, so registering the
            // same handler twice still calls it once.
            actionComplete_ -= _event;
            actionComplete_ += _event;
        }

        public static void UnregisterActionComplete(Action<string, int> _event)
        {
            actionComplete_ -= _event;
        }

        protected void OnEnable()
        {
            GroupStyleListenerSystem.Register(this);
        }
        protected void OnDisable()
        {
            GroupStyleListenerSystem.Unregister(this);
        }

        public virtual void Fail() { }
        protected virtual void Success()
        {
            GameInputManager.AddGroupScore(score);
            FreeBladesNetworkPlayer.GroupStyleListenerActionComplete(SynchronizationType.FromLocalPlayer, id, score);
        }

        public virtual void OnFinisherKillTarget(IWeaponHitboxOwner target, int damage) { }

        public virtual void OnGameCharacterHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage) { }
        public virtual void OnGameCharacterHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner weaponOwner, WeaponHitbox lastDamageHitbox, float damage) { }

		/// <summary>
		/// Per-character chain state: a count, the elapsed time, and a flag for whether the timer
		/// is running. Reset returns all three to their start values.
		/// </summary>
		internal class ParamTimeRepeatInfo
		{
            internal int repeatCounter = 0;
            internal float timer = 0;
            internal bool active = false;
            public void Reset()
            {          
                repeatCounter = 0;
                timer = 0;
                active = false;
            }
		}

    }

    /// <summary>
    /// The counter is raised before the comparison, so with repeat 3 the third call to CheckRepeats
    /// is the first to return true.
    /// </summary>
    [Serializable]
    public class RepeatComponent
    {
        public int RepeatCounter { get; private set; }
        [SerializeField]
        int repeat = 1;
        public bool CheckRepeats()
        {
            RepeatCounter++;
            return RepeatCounter >= repeat;
        }
        public void Reset()
        {
            RepeatCounter = 0;
        }

    }

    [Serializable]
    public class TimeLimitComponent
    {
        public float TimeStartStamp { get; private set; }
        [SerializeField]
        float timeLimit;

        public void SetStartTimeStamp()
        {
            TimeStartStamp = Time.time;
        }

        /// <summary>
        /// Returns false once timeLimit seconds have passed since the stamp. Otherwise it moves the
        /// stamp to now and returns true, so each passing check opens a new window. Example with
        /// limit 2 and stamp 10: a check at 11.5 passes and moves the stamp to 11.5, and a check at
        /// 14 then fails.
        /// </summary>
        public bool CheckTime()
        {
            if (Time.time >= TimeStartStamp + timeLimit)
            {
                return false;
            }
            else
            {
                TimeStartStamp = Time.time;
                return true;
            }
        }
        public void Reset()
        {
            // Once game time exceeds timeLimit, a zeroed stamp makes CheckTime fail until
            // SetStartTimeStamp is called again.
            TimeStartStamp = 0;
        }
    }
}
