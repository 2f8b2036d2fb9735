/*
 * A server listing record that extends ClientData with a key, name, player counts, level and type.
 * fromJson builds one record from a JSON-decoded dictionary. listFromJson builds records from the
 * list under "servers" and drops entries that are not dictionaries. The display helpers format the
 * name, the key in alphabet form, the addresses and the player count. A record counts as valid
 * while keyId is nonzero.
 */
using System.Collections.Generic;

namespace SolvaVo.Networking
{
	public class ServerData : ClientData
	{
		/// <summary>
		/// Zero means no key: Reset and Unvalidate set it, and isValid tests against it.
		/// </summary>
		public const ulong UNKNOWN_KEY = 0;

		// keyId
		public ulong keyId = 0;

		public const string keyIdKey = "key_id";

		// name
		public string name = null; // serwer ma twarda nazwe
		public const string nameKey = "name";

		// numberOfPlayers
		public int numberOfPlayers = 0; // ile graczy na serwerze
		public const string numberOfPlayersKey = "players";

		// numberOfPlayersMax
		public const string numberOfPlayersMaxKey = "players_max";
		public int numberOfPlayersMax = DEFAULT_NUMBER_OF_PLAYERS_MAX;
		/// <summary>
		/// Applies only to directly constructed records; fromJson overwrites the field with the
		/// dictionary lookup.
		/// </summary>
		public const int DEFAULT_NUMBER_OF_PLAYERS_MAX = 4;

		// levelId
		public int levelId = 0;
		public const string levelIdKey = "level_id";

		// serverType
		public int serverType = 0; // dla wskazania rodzaju np. jakies, publiczny, prywatny, itd..
		public const string serverTypeKey = "type";


		// Public methods -----------------------------------------------------

		public string ServerName()
		{
			// Produces the name, a space, the alphabet form of keyId, the local address and port
			// in parentheses, then a newline and the external address and port in parentheses.
			return name + " " + MassUtils.ULongToAlphabet(keyId) + " (" + ipAddress + ":" + port + ")\n (" + externalIpAddress + ":" + externalPort + ")";
		}

		public string ServerPlayers()
		{
			// Example: 2 players on a server with a maximum of 4 gives "2/4".
			return numberOfPlayers + "/" + numberOfPlayersMax;
		}

		public string LevelName()
		{
			return levelId.ToString();
		}

		public override string ToString()
		{
			// The key is converted to alphabet form and back, and the raw key, the alphabet form
			// and the converted-back value are all printed.
			var keyIdAlphabet = MassUtils.ULongToAlphabet(keyId);
			var keyIdFromAlphabet = MassUtils.AlphabetToULong(keyIdAlphabet);

			var str = "";

			str += "keyId: " + keyId + "\n";
			str += "keyIdAlphabet: " + keyIdAlphabet + "\n";
			str += "keyIdFromAlphabet: " + keyIdFromAlphabet + "\n";
			str += "name: " + name + "\n";
			str += "guid: " + guid + "\n";
			str += "ipAddress: " + ipAddress + "\n";
			str += "port: " + port + "\n";
			str += "externalIpAddress: " + externalIpAddress + "\n";
			str += "externalPort: " + externalPort + "\n";
			str += "password: " + password + "\n";
			str += "numberOfPlayersMax: " + numberOfPlayersMax + "\n";
			str += "levelId: " + levelId + "\n";
			str += "serverType: " + serverType + "\n";

			return str;
		}

		public static ServerData fromJson(Dictionary<string, object> _dictionary)
		{
			if (_dictionary == null)
			{
				return null;
			}

			return new ServerData()
			{
				keyId = MassUtils.GetULongValueFromDictionary(_dictionary, keyIdKey),
				name = MassUtils.GetStringValueFromDictionary(_dictionary, nameKey),
				guid = MassUtils.GetStringValueFromDictionary(_dictionary, guidKey),
				ipAddress = StringToIPAddress(MassUtils.GetStringValueFromDictionary(_dictionary, ipAddressKey)),
				port = MassUtils.GetIntValueFromDictionary(_dictionary, portKey),
				externalIpAddress = StringToIPAddress(MassUtils.GetStringValueFromDictionary(_dictionary, externalIpAddressKey)),
				externalPort = MassUtils.GetIntValueFromDictionary(_dictionary, externalPortKey),
				password = MassUtils.GetStringValueFromDictionary(_dictionary, passwordKey),
				numberOfPlayers = MassUtils.GetIntValueFromDictionary(_dictionary, numberOfPlayersKey),
				numberOfPlayersMax = MassUtils.GetIntValueFromDictionary(_dictionary, numberOfPlayersMaxKey),
				levelId = MassUtils.GetIntValueFromDictionary(_dictionary, levelIdKey),
				serverType = MassUtils.GetIntValueFromDictionary(_dictionary, serverTypeKey),
			};
		}

		// deserializacja listy z json
		public static List<ServerData> listFromJson(Dictionary<string, object> _dictionary)
		{
			List<ServerData> list = new List<ServerData>();

			var dictionaryServers = MassUtils.GetObjectFromDictionary(_dictionary, "servers") as List<object>;
			if (dictionaryServers != null)
			{
				int count = dictionaryServers.Count;
				// Pre-sized to the number of entries; dropped entries can leave the final count
				// smaller.
				list.Capacity = count;

				for (int i = 0; i < count; i++)
				{
					// An entry that is not a Dictionary<string, object> becomes null through the
					// as cast, fromJson returns null for it, and it is skipped.
					var server = ServerData.fromJson(dictionaryServers[i] as Dictionary<string, object>);
					if (server != null)
					{
						list.Add(server);
					}
				}
			}

			return list;
		}

		// Reset
		public void Reset()
		{
			// Clears only the key, whereas Unvalidate also zeroes the player count.
			keyId = UNKNOWN_KEY;
		}

		// IsValid
		public bool isValid()
		{
			return keyId != UNKNOWN_KEY;
		}

		// Unvalidate
		public void Unvalidate()
		{
			numberOfPlayers = 0;
			keyId = UNKNOWN_KEY;
		}
	}
}
