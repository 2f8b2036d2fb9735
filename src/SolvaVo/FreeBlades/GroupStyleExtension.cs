/*
 * Tests a GameCharacter against a GroupStyleCharacterState. A null character never matches, Any
 * matches every other character, and unlisted states return false.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    static class GroupStyleExtension
    {
        public static bool CompareWith(this GroupStyleCharacterState state, GameCharacter gameCharacter)
        {
            if (gameCharacter == null) return false;
            switch (state)
            {
                case GroupStyleCharacterState.Any:
                    return true;
                case GroupStyleCharacterState.Air:
                    return gameCharacter.Air();
                case GroupStyleCharacterState.Knockdown:
                    return gameCharacter.Knockdown();
                case GroupStyleCharacterState.AirKnockdown:
                    return gameCharacter.Air() && gameCharacter.Knockdown();
                case GroupStyleCharacterState.NearDeath:
                    // The ratio of HP to max HP is multiplied by 100, rounded with Mathf.Round and
                    // divided by 100 before it is compared with 0.01.
                    return Mathf.Round(gameCharacter.GetHp() / gameCharacter.GetMaxHp() * 100) / 100 <= 0.01f;
                case GroupStyleCharacterState.Death:
                    return gameCharacter.HP <= 0;
            }
            return false;
        }
    }
}
