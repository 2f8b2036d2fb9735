/*
 * Links a game state to the GameCharacter it drives and gives it an integer Id, which every
 * character state here inherits.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{ 
    public class GameCharacterState : GameState
    {
        public GameCharacter Owner;

        public int Id { get; set; }
    }
}
