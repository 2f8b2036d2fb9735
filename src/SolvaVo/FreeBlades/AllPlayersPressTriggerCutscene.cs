/*
 * Starts the trigger cutscene as soon as the occupants number at least the active player
 * characters, calling StartState without first asking CanStartStateStart.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(Collider))]
    public class AllPlayersPressTriggerCutscene : EnterTriggerCutscene
    {
        void Reset()
        {
            maxOccupants = 4;
            ValidOccupantTypes = new GameCharacter.PlayerMood[] { GameCharacter.PlayerMood.Player };
        }

        protected override void OnValidUserTriggerEnter(Collider other)
        {
            int players = GameManager.GetActivePlayerCharacters().Count;
            // Uses >= rather than ==, so a count above the player total still starts the cutscene,
            // for example four occupants with three players.
            if (triggerOccupants.Count >= players)
            {
                StartState(State.START, other.gameObject);
            }
        }
    }
}
