using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Trigger volume of a cutscene spot: characters of the valid moods entering it become its
    /// occupants (at most maxOccupants), and each valid entry calls OnValidUserTriggerEnter, which
    /// by default starts the cutscene when it may start. Subclasses decide when to start (all
    /// players inside, ...).
    /// </summary>
    [RequireComponent(typeof(Collider))]
    public abstract class EnterTriggerCutscene : BaseEnterTriggerCutscene
    {
        [Tooltip("Jakie postacie mogą wejść do triggera")]
        public GameCharacter.PlayerMood[] ValidOccupantTypes = new GameCharacter.PlayerMood[] { GameCharacter.PlayerMood.Player };

        protected virtual void OnValidUserTriggerEnter(Collider other)
        {
            if (CanStartStateStart())
            {
                StartState(State.START, other.gameObject);
            }
        }

        /// <summary>
        /// Living characters whose mood is listed; anything else is ignored.
        /// </summary>
        protected virtual bool IsValidUser(Collider other, out ExternalActionUser user)
        {
            user = other.GetComponent<ExternalActionUser>();
            if (user == null)
                return false;
            GameCharacter gameCharacter = other.GetComponent<GameCharacter>();
            if (gameCharacter == null || !gameCharacter.IsAlive())
                return false;
            if (ValidOccupantTypes == null)
                return false;
            for (int i = 0; i < ValidOccupantTypes.Length; i++)
            {
                if (ValidOccupantTypes[i] == gameCharacter.Mood)
                    return true;
            }
            return false;
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (!enabled)
                return;
            ExternalActionUser user;
            if (!IsValidUser(other, out user))
                return;
            RemoveDestroyedTriggerOccupants();
            if (triggerOccupants.Contains(user))
                return;
            if (triggerOccupants.Count >= maxOccupants)
                return;
            triggerOccupants.Add(user);
            LastEnterOccupant = other.transform.position;
            OnValidUserTriggerEnter(other);
        }

        protected virtual void OnTriggerExit(Collider other)
        {
            ExternalActionUser user = other.GetComponent<ExternalActionUser>();
            if (user != null)
            {
                triggerOccupants.Remove(user);
            }
        }

        protected override void OnDisableAction()
        {
            triggerOccupants.Clear();
        }
    }
}
