/*
 * Skin override: returns the selected skin index for a player given the current index, and returns
 * the network asset reference for a skin config.
 */
using SolvaVo.AssetsManager;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public interface IGameSkinOverride
	{
		int GetSelected(GamePlayer.PlayerName playerName, int skinSelected);
		NetworkGameObjectAssetReference GetSkinAsset(GameSkinConfig.SkinConfig skinConfig, GamePlayer.PlayerName playerName, int skinSelected);
	}
}
