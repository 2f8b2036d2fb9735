/*
 * Fires one projectile attack from an attack config once a start time is reached. SetParameters
 * copies the time, the attack id and the config object out of another buff's arrays, and DoStart
 * and DoEnd reset the state to STATE_NONE. Each DoFixedUpdate runs RunState. Once the timer
 * reaches the start time, RunState spawns the projectile through the GameCharacter and moves to
 * STATE_END, after which DoFixedUpdate returns false.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Buff_SpawnAttackProjectileFromConfig : BuffRun
    {
        public const int ID = 88;
        public const int startTimeFloatParameter = 0;
        public const int attackIdIntParameter = 0;
        public const int stateIntParameter = 1;
        public const int STATE_NONE = 0;
        public const int STATE_END = 1;
        public const int attackConfigGameObjectParameter = 0;
        public override int floatArrayLength { get { return 1; } }
        public override int intArrayLength { get { return 2; } }
        public override int gameObjectArrayLength { get { return 1; } }

        /// <summary>
        /// startTime, attackId and attackConfig are slot indices into the giver's arrays, not
        /// values. A negative startTime means the projectile fires at time 0 instead of reading a
        /// slot.
        /// </summary>
        public static void SetParameters(BuffElement receiver, BuffElement giver, int startTime, int attackId, int attackConfig = 0)
        {
            if (startTime < 0)
            {
                receiver.f[0] = 0;
            }
            else
            {
                receiver.f[0] = giver.f[startTime];
            }
            receiver.i[0] = giver.i[attackId];
            receiver.g[0] = giver.g[attackConfig];
        }

        public override bool DoFixedUpdate(float fixedTimer, float time, BuffElement buff, IBuffTarget target)
        {
            GameCharacter gameCharacter = null;
            // The character is looked up on every fixed update. Without one, nothing spawns and
            // the method returns false.
            gameCharacter = target.buffComponent.gameObject.GetComponent<GameCharacter>();
            if (gameCharacter != null)
            {
                RunState(fixedTimer, buff, gameCharacter);
            }
            else
            {
                return false;
            }
            // This check comes after RunState, so the update that spawns the projectile already
            // returns false.
            if (buff.i[stateIntParameter] == STATE_END)
            {
                return false;
            }

            return true;
        }

        private void StartState(BuffElement buff, int state)
        {
            buff.i[stateIntParameter] = state;
            switch (buff.i[stateIntParameter])
            {
            case STATE_NONE:
            break;
            case STATE_END:
            break;
            }
        }

        private void SpawnProjectile(BuffElement buff, GameCharacter gameCharacter)
        {
            // Spawns nothing if the config slot is empty or the object has no AttacksConfig, but
            // the state still moves to STATE_END afterwards.
            if (buff.g[attackConfigGameObjectParameter] != null)
            {
                AttacksConfig attacksConfig = buff.g[attackConfigGameObjectParameter].GetComponent<AttacksConfig>();
                if (attacksConfig != null)
                {
                    gameCharacter.SpawnAttackProjectile(attacksConfig, buff.i[attackIdIntParameter]);
                }
            }
        }

        private void RunState(float timer, BuffElement buff, GameCharacter gameCharacter)
        {
            switch (buff.i[stateIntParameter])
            {
                case STATE_NONE:
                    // For example, with a start time of 0.5, the projectile fires on the first
                    // fixed update where the timer is 0.5 or more. It fires only once, because the
                    // state then leaves STATE_NONE.
                    if (timer >= buff.f[startTimeFloatParameter])
                    {
                        SpawnProjectile(buff, gameCharacter);
                        StartState(buff, STATE_END);
                    }
                break;
            }
        }

        public override void DoStart(BuffElement buff, IBuffTarget target)
        {
            StartState(buff, STATE_NONE);
        }

        public override void DoEnd (BuffElement buff, IBuffTarget target, bool IsFinish = true)
        {
            StartState(buff, STATE_NONE);
        }
    }
}
