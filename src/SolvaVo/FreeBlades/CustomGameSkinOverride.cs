/*
 * Supplies per-player skin overrides while its component is enabled. Enabling it makes it
 * GameSkinOverride.CurrentGameSkinOverride, and disabling it sets that slot to null. Both lookups
 * index skinOverride by the player's enum value and ignore the selected skin and skin config
 * arguments.
 */
using SolvaVo.AssetsManager;
using static SolvaVo.FreeBlades.GameSkinOverride;

namespace SolvaVo.FreeBlades
{
	using System;
	using UnityEngine;

	public class CustomGameSkinOverride : MonoBehaviour, IGameSkinOverride
	{
		[SerializeField, Tooltip( "Skin id dla poszczególnych graczy do nadpisania: Tetsuo, Aiko, Bichiko, Wilhelm. Powinien być ujemny i unikalny dla różnych prefabów" )]
		private SkinOverrideConfig[] skinOverride = new SkinOverrideConfig[ 4 ];

		public int GetSelected( GamePlayer.PlayerName playerName, int skinSelected )
		{
			var id = ( int ) playerName;
			// Out-of-range player values fall back to 0 here and to null in GetSkinAsset; for
			// example, value 4 with four slots returns 0.
			if( skinOverride != null && id >= 0 && id < skinOverride.Length )
			{
				return skinOverride[ id ].id;
			}

			return 0;
		}

		public NetworkGameObjectAssetReference GetSkinAsset( GameSkinConfig.SkinConfig skinConfig, GamePlayer.PlayerName playerName, int skinSelected )
		{
			var id = ( int ) playerName;
			if( skinOverride != null && id >= 0 && id < skinOverride.Length )
			{
				return skinOverride[ id ].asset;
			}

			return null;
		}

		private void OnEnable()
		{
			GameSkinOverride.CurrentGameSkinOverride = this;
		}

		private void OnDisable()
		{
			GameSkinOverride.CurrentGameSkinOverride = null;
		}

		[Serializable]
		public class SkinOverrideConfig
		{
			[Tooltip( "Id skina załadowanego. Powinien być ujemny i mniejszy niż -2" )]
			public int id = -2;

			public NetworkGameObjectAssetReference asset;
		}
	}
}
