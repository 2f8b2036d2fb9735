/*
 * Holds inspector-set player setup: one GameInput for the first player's pad and a list pairing
 * attack and combo configs per player.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GamePlayerConfigs : MonoBehaviour
    {
        [System.Serializable]
        public class PlayerConfig
        {
            public AttacksConfig AttackConfig;
            public ComboConfig ComboConfig;
        }
        public GameInput Player1GameInputPad;
        public List<PlayerConfig> playerConfigs = new List<PlayerConfig>();
    }
}
