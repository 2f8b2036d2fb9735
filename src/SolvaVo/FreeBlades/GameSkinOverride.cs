/*
 * Supplies per-player skin overrides through the static CurrentGameSkinOverride, which points at
 * the most recently enabled instance and is cleared on disable. GetSelected ignores the player's
 * own choice and returns the configured skin id for that player's index.
 */
using SolvaVo.AssetsManager;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class GameSkinOverride : MonoBehaviour, IGameSkinOverride
    {
        public static IGameSkinOverride CurrentGameSkinOverride;

        [SerializeField]
        [Tooltip("Skiny dla poszczególnych graczy do nadpisania: Tetsuo, Aiko, Bichiko, Wilhelm")]
        private int[] skinIdOverride = new int[4];

        public int GetSelected(GamePlayer.PlayerName playerName, int skinSelected)
        {
            int playerId = (int)playerName;
            // The PlayerName value is the index: a value of 2 returns skinIdOverride[2], and a
            // null array or an out-of-range index returns 0.
            return skinIdOverride != null && playerId >= 0 && playerId < skinIdOverride.Length ? skinIdOverride[playerId] : 0;
        }

        public NetworkGameObjectAssetReference GetSkinAsset(GameSkinConfig.SkinConfig skinConfig, GamePlayer.PlayerName playerName, int skinSelected)
        {
            // The asset follows the skinSelected passed in; the override only takes effect through
            // GetSelected.
            return skinConfig.GetSkin(skinSelected).asset;
        }

        private void OnEnable()
        {
            CurrentGameSkinOverride = this;
        }

        private void OnDisable()
        {
            CurrentGameSkinOverride = null;
        }
    }
}
