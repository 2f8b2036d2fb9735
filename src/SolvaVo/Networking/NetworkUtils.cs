/*
 * Turns asset id strings into Guids, caching each parse in a static dictionary. Also reads a
 * prefab's asset id from its NetworkIdentity. Null or empty input, or a prefab with no
 * NetworkIdentity, yields Guid.Empty.
 */
using UnityEngine;
using Mirror;
using System;
using System.Collections.Generic;

namespace SolvaVo.Networking
{
	public class NetworkUtils
	{
		/// <summary>
		/// Static, so it is shared process-wide; it gains one entry per distinct string and is not
		/// cleared here.
		/// </summary>
		private static Dictionary<string, Guid> assetGuidDictionary = new Dictionary<string, Guid>();

		public static Guid GetAssetIdFromString(string assetId)
		{
			if (string.IsNullOrEmpty(assetId))
			{
				return Guid.Empty;
			}

			// read from dictionary
			Guid id;

			if (assetGuidDictionary.TryGetValue(assetId, out id))
			{
				return id;
			}
			else
			{
				// The Guid constructor throws FormatException on a malformed string, in which case
				// nothing is cached.
				id = new Guid(assetId);
				assetGuidDictionary[assetId] = id;
				return id;
			}
		}

		public static Guid GetAssetIdFromPrefab(GameObject prefab)
		{
			if (prefab == null)
			{
				return Guid.Empty;
			}

			var component = prefab.GetComponent<NetworkIdentity>();

			if (component == null)
			{
				return Guid.Empty;
			}

			return component.assetId;
		}
	}
}
