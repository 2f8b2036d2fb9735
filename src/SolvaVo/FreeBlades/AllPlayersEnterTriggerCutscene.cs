/*
 * Starts the trigger cutscene once the number of occupants reaches the count of active player
 * characters, and only if CanStartStateStart allows the start.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(Collider))]
    public class AllPlayersEnterTriggerCutscene : EnterTriggerCutscene
    {
        /// <summary>
        /// These are editor defaults: at most four occupants, and only the Player mood counts as a
        /// valid occupant.
        /// </summary>
        void Reset()
        {
            maxOccupants = 4;
            ValidOccupantTypes = new GameCharacter.PlayerMood[] { GameCharacter.PlayerMood.Player };
        }

        protected override void OnValidUserTriggerEnter(Collider other)
        {
            int players = GameManager.GetActivePlayerCharacters().Count;
            // With three active players, the third entrant starts the cutscene.
            if (triggerOccupants.Count >= players)
            {
                if (CanStartStateStart())
                {
                    StartState(State.START, other.gameObject);
                }
            }
        }
    }
}
