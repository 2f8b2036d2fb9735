/*
 * Keeps typed key-value settings in memory and saves them to an encrypted text file under the
 * app's persistent data path. Values live in three groups of per-type dictionaries. The main group
 * is written to disk. The cloud group is serialized and encrypted into one string, which is stored
 * in the main group under CLOUD_SAVE_DATA. The local group is never written out by any save path.
 * The static constructor loads the file on first use, trying the encrypted file before the plain
 * one, then rebuilds the cloud group from the stored blob. Main and cloud setters, and the
 * defaulting getters, raise a shared dirty flag; InternalFlush serializes, encrypts and writes
 * only while that flag is set, then notifies registered callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using System.Globalization;
using System.Linq;

namespace BrataDor.Utils
{
	public static class ZalteVio
	{
		/// <summary>
		/// Key under which the encrypted cloud blob is kept in the main string table. Serialize
		/// replaces this entry on every flush, so a caller that writes this key with SetString
		/// loses its value at the next flush.
		/// </summary>
		public const string CLOUD_SAVE_DATA = "CLOUD_SAVE_DATA";
		/// <summary>
		/// Main tables, written by Serialize and read back by Deserialize. There is one dictionary
		/// per type, so the same key can exist independently in several of them.
		/// </summary>
		static Dictionary<string, string> playerPrefsHashtable_string = new Dictionary<string, string>();
		static Dictionary<string, int> playerPrefsHashtable_int = new Dictionary<string, int>();
		static Dictionary<string, float> playerPrefsHashtable_float = new Dictionary<string, float>();
		static Dictionary<string, long> playerPrefsHashtable_long = new Dictionary<string, long>();
		static Dictionary<string, bool> playerPrefsHashtable_bool = new Dictionary<string, bool>();

		/// <summary>
		/// Cloud tables. They are never written on their own: SerializeCloud packs them into the
		/// CLOUD_SAVE_DATA string entry, so they reach disk only inside the main file.
		/// </summary>
		static Dictionary<string, string> playerPrefsCloudHashtable_string = new Dictionary<string, string>();
		static Dictionary<string, int> playerPrefsCloudHashtable_int = new Dictionary<string, int>();
		static Dictionary<string, float> playerPrefsCloudHashtable_float = new Dictionary<string, float>();
		static Dictionary<string, long> playerPrefsCloudHashtable_long = new Dictionary<string, long>();
		static Dictionary<string, bool> playerPrefsCloudHashtable_bool = new Dictionary<string, bool>();

		/// <summary>
		/// Local tables. No serializer reads them and their setters leave hashTableChanged alone,
		/// so their contents last only as long as the process. LoadFromEncryptedString keeps them;
		/// DeleteAllFromAllTypes clears them.
		/// </summary>
		static Dictionary<string, string> playerPrefsLocalHashtable_string = new Dictionary<string, string>();
		static Dictionary<string, int> playerPrefsLocalHashtable_int = new Dictionary<string, int>();
		static Dictionary<string, float> playerPrefsLocalHashtable_float = new Dictionary<string, float>();
		static Dictionary<string, long> playerPrefsLocalHashtable_long = new Dictionary<string, long>();
		static Dictionary<string, bool> playerPrefsLocalHashtable_bool = new Dictionary<string, bool>();

		/// <summary>
		/// Dirty flag shared by main and cloud writes. InternalFlush does nothing while it is false
		/// and clears it only after a successful file write. Deletes do not set it.
		/// </summary>
		static bool hashTableChanged = false;
		/// <summary>
		/// Holds Serialize's result until InternalFlush encrypts and writes it; cleared after a
		/// successful write.
		/// </summary>
		static string serializedOutput = "";
		/// <summary>
		/// Raw decrypted text that Deserialize parses; the constructor and LoadFromEncryptedString
		/// set it before calling Deserialize.
		/// </summary>
		static string serializedInput = "";
		/// <summary>
		/// Entries are joined with the spaced forms, while escaping protects the bare characters.
		/// Parsing splits only on the spaced forms, and an escaped separator inside text has a
		/// backslash in front of it, so it never matches a split.
		/// </summary>
		public const string PARAMETERS_SEPERATOR = ";";
		public const string PARAMETERS_SEPERATOR_SPACED = " ; ";
		public const string KEY_VALUE_SEPERATOR = ":";
		public const string KEY_VALUE_SEPERATOR_SPACED = " : ";
		/// <summary>
		/// Paired by index with seperatorsToReplace: ";" becomes "\;" and ":" becomes "\:". Both
		/// escape helpers rely on the two arrays having the same length and order.
		/// </summary>
		public static string[] seperators = new string[] { PARAMETERS_SEPERATOR, KEY_VALUE_SEPERATOR };
		public static string[] seperatorsToReplace = new string[] { "\\" + PARAMETERS_SEPERATOR, "\\" + KEY_VALUE_SEPERATOR };

		/// <summary>
		/// Plain-text file, read only as a fallback when the encrypted file is missing or decrypts
		/// to nothing. InternalFlush never writes this path.
		/// </summary>
		private readonly static string fileName = Application.persistentDataPath + "/" + "PlayerPrefs.txt";
		/// <summary>
		/// Encrypted file that InternalFlush writes and the constructor tries first.
		/// </summary>
		private readonly static string secureFileNameMass = Application.persistentDataPath + "/" + "AdvancedZalteVio.txt";

		/// <summary>
		/// Used as both the DES key and the IV by Encrypt and MassDecrypt, and DES takes 8 bytes
		/// for each. Because the field is public, reassigning it affects every later call. Data
		/// encrypted under the old value then decrypts to "".
		/// </summary>
		public static byte[] newBytes = System.Text.Encoding.ASCII.GetBytes("PLACEHLD");
		/// <summary>
		/// True when the encrypted file existed at load, even if decrypting it yielded nothing.
		/// </summary>
		private static bool wasEncrypted = false;
		/// <summary>
		/// Set at the very end of the static constructor; InternalFlush returns early until then.
		/// </summary>
		private static bool initialized = false;
		public static bool IsInitialized()
		{
			return initialized;
		}


		private static bool SaveLogs = false;
		/// <summary>
		/// Invoked after each flush attempt that found changes. It receives false when the file
		/// could not be opened, and the caller's async flag after a successful write.
		/// </summary>
		private static Action<bool> InternalFlushAction_;
		/// <summary>
		/// Runs once, before any other member of the class is used, after all static field
		/// initializers. ZalteVioInstance.Init is called before any file is read.
		/// </summary>
		static ZalteVio()
		{		
			ZalteVioInstance.Init();
			StreamReader reader = null;
			serializedInput = "";
			// The encrypted file wins. wasEncrypted is set as soon as that file exists, before its
			// content is known to be valid.
			if (File.Exists(secureFileNameMass))
			{
				reader = new StreamReader(secureFileNameMass);
				wasEncrypted = true;
				serializedInput = MassDecrypt(reader.ReadToEnd());
			}
			// The fallback runs when no encrypted file exists and also when that file was empty,
			// not Base64, or failed to decrypt, because MassDecrypt maps all of those cases to "".
			if (serializedInput == "" && File.Exists(fileName))
			{
				reader = new StreamReader(fileName);
				serializedInput = reader.ReadToEnd();
			}

			if (!string.IsNullOrEmpty(serializedInput))
			{
				if (serializedInput.Length > 0)
				{
					// Strips one trailing "\n" and then one "\r" before it, so the last entry's
					// type name matches exactly. For example, "k : 1 : System.Int32\r\n" ends as
					// "k : 1 : System.Int32". Any further trailing newlines stay.
					if (serializedInput[serializedInput.Length - 1] == '\n')
					{
						serializedInput = serializedInput.Substring(0, serializedInput.Length - 1);
						if (serializedInput.Length > 0)
						{
							if (serializedInput[serializedInput.Length - 1] == '\r')
							{
								serializedInput = serializedInput.Substring(0, serializedInput.Length - 1);
							}
						}
					}
				}
				// Fills the main tables, then the cloud tables from the CLOUD_SAVE_DATA entry just
				// read.
				Deserialize();
			}

			if (reader != null)
				reader.Close();

			// InternalFlush returns early until this line runs.
			initialized = true;
		}



		/// <summary>
		/// Replaces main and cloud data with an encrypted main-table string, such as the one
		/// GetEncryptedSerializedOutput returns; local tables are kept. The input is decrypted,
		/// trimmed and parsed as in the constructor, and the cloud tables are rebuilt from its
		/// CLOUD_SAVE_DATA entry. Invalid input leaves main and cloud tables empty. Parsing alone
		/// does not raise the dirty flag, but a missing CLOUD_SAVE_DATA entry is added as empty,
		/// and that does raise it.
		/// </summary>
		public static void LoadFromEncryptedString(string input)
		{
			playerPrefsHashtable_string.Clear();
			playerPrefsHashtable_int.Clear();
			playerPrefsHashtable_float.Clear();
			playerPrefsHashtable_long.Clear();
			playerPrefsHashtable_bool.Clear();


			playerPrefsCloudHashtable_string.Clear();
			playerPrefsCloudHashtable_int.Clear();
			playerPrefsCloudHashtable_float.Clear();
			playerPrefsCloudHashtable_long.Clear();
			playerPrefsCloudHashtable_bool.Clear();


			// Reuses the shared serializedInput rather than a local, so that field keeps the last
			// loaded text.
			serializedInput = MassDecrypt(input);
			if (!string.IsNullOrEmpty(serializedInput))
			{
				if (serializedInput.Length > 0)
				{
					if (serializedInput[serializedInput.Length - 1] == '\n')
					{
						serializedInput = serializedInput.Substring(0, serializedInput.Length - 1);
						if (serializedInput.Length > 0)
						{
							if (serializedInput[serializedInput.Length - 1] == '\r')
							{
								serializedInput = serializedInput.Substring(0, serializedInput.Length - 1);
							}
						}
					}
				}
				Deserialize();
			}
		}

		/// <summary>
		/// Replaces only the cloud tables from an encrypted blob in SerializeCloud's format. The
		/// blob is stored as CLOUD_SAVE_DATA first, which raises the dirty flag, and is then read
		/// back and parsed, so the stored entry and the tables agree. An undecryptable blob leaves
		/// the cloud tables empty, and its text stays stored until the next Serialize replaces it.
		/// </summary>
		public static void LoadCloudFromEncryptedString(string input)
		{
			playerPrefsCloudHashtable_string.Clear();
			playerPrefsCloudHashtable_int.Clear();
			playerPrefsCloudHashtable_float.Clear();
			playerPrefsCloudHashtable_long.Clear();
			playerPrefsCloudHashtable_bool.Clear();
			SetCloudSave( input);
			DeserializeCloud(MassDecrypt(GetCloudSave()));
		}

		/// <summary>
		/// Checks only the matching type table of the main group, so a key stored by SetInt is not
		/// seen by HasStringKey. Defaulting getters insert keys, so these checks turn true after
		/// such a read.
		/// </summary>
		public static bool HasStringKey(string key)
		{
			return playerPrefsHashtable_string.ContainsKey(key);
		}
		public static bool HasIntKey(string key)
		{
			return playerPrefsHashtable_int.ContainsKey(key);
		}
		public static bool HasFloatKey(string key)
		{
			return playerPrefsHashtable_float.ContainsKey(key);
		}
		public static bool HasLongKey(string key)
		{
			return playerPrefsHashtable_long.ContainsKey(key);
		}
		public static bool HasBoolKey(string key)
		{
			return playerPrefsHashtable_bool.ContainsKey(key);
		}


		/// <summary>
		/// Cloud-group presence checks, one per type table.
		/// </summary>
		public static bool HasStringCloudKey(string key)
		{
			return playerPrefsCloudHashtable_string.ContainsKey(key);
		}
		public static bool HasIntCloudKey(string key)
		{
			return playerPrefsCloudHashtable_int.ContainsKey(key);
		}
		public static bool HasFloatCloudKey(string key)
		{
			return playerPrefsCloudHashtable_float.ContainsKey(key);
		}
		public static bool HasLongCloudKey(string key)
		{
			return playerPrefsCloudHashtable_long.ContainsKey(key);
		}
		public static bool HasBoolCloudKey(string key)
		{
			return playerPrefsCloudHashtable_bool.ContainsKey(key);
		}


		/// <summary>
		/// Local-group presence checks; GetLocal* calls insert missing keys, so these also turn
		/// true after a defaulting read.
		/// </summary>
		public static bool HasStringLocalKey(string key)
		{
			return playerPrefsLocalHashtable_string.ContainsKey(key);
		}
		public static bool HasIntLocalKey(string key)
		{
			return playerPrefsLocalHashtable_int.ContainsKey(key);
		}
		public static bool HasFloatLocalKey(string key)
		{
			return playerPrefsLocalHashtable_float.ContainsKey(key);
		}
		public static bool HasLongLocalKey(string key)
		{
			return playerPrefsLocalHashtable_long.ContainsKey(key);
		}
		public static bool HasBoolLocalKey(string key)
		{
			return playerPrefsLocalHashtable_bool.ContainsKey(key);
		}

		/// <summary>
		/// Inserts or overwrites, and always raises the dirty flag even when the value is
		/// unchanged, so the next InternalFlush rewrites the file.
		/// </summary>
		public static void SetString(string key, string value)
		{
			if (playerPrefsHashtable_string.ContainsKey(key))
				playerPrefsHashtable_string[key] = value;
			else
				playerPrefsHashtable_string.Add(key, value);
			hashTableChanged = true;
		}

		/// <summary>
		/// Cloud writes raise the same shared flag, because cloud data reaches disk only through
		/// the CLOUD_SAVE_DATA entry of the main file.
		/// </summary>
		public static void SetCloudString(string key, string value)
		{
			if (playerPrefsCloudHashtable_string.ContainsKey(key))
				playerPrefsCloudHashtable_string[key] = value;
			else
				playerPrefsCloudHashtable_string.Add(key, value);
			hashTableChanged = true;
		}

		/// <summary>
		/// Local writes leave the dirty flag untouched.
		/// </summary>
		public static void SetLocalString(string key, string value)
		{
			if (playerPrefsLocalHashtable_string.ContainsKey(key))
				playerPrefsLocalHashtable_string[key] = value;
			else
				playerPrefsLocalHashtable_string.Add(key, value);
		}

		/// <summary>
		/// Stores the blob as an ordinary main string entry, which raises the dirty flag. Serialize
		/// calls this on every flush, replacing whatever was there.
		/// </summary>
		public static void SetCloudSave(string value)
		{
			SetString(CLOUD_SAVE_DATA, value);
		}
		
		/// <summary>
		/// When no blob exists, returns "" and, through GetString, adds an empty CLOUD_SAVE_DATA
		/// entry and raises the dirty flag. MassDecrypt turns "" into "", so the cloud tables
		/// simply stay empty.
		/// </summary>
		public static string GetCloudSave()
		{
			return GetString(CLOUD_SAVE_DATA, "");
		}

		public static void SetInt(string key, int value)
		{
			if (playerPrefsHashtable_int.ContainsKey(key))
				playerPrefsHashtable_int[key] = value;
			else
				playerPrefsHashtable_int.Add(key, value);
			hashTableChanged = true;
		}

		/// <summary>
		/// Returns the keys, not the values, of cloud ints whose key begins with the prefix; 32 is
		/// only the initial capacity. StartsWith(string) compares using the current culture, and an
		/// empty prefix matches every key.
		/// </summary>
		public static List<string> GetCloudInts(string startsWidth)
		{
			List<string> ints = new List<string>(32);
			foreach (var key in playerPrefsCloudHashtable_int.Keys)
			{
				if (key.StartsWith(startsWidth))
				{
					ints.Add(key);
				}
			}
			return ints;
		}

		public static void SetCloudInt(string key, int value)
		{
			if (playerPrefsCloudHashtable_int.ContainsKey(key))
				playerPrefsCloudHashtable_int[key] = value;
			else
				playerPrefsCloudHashtable_int.Add(key, value);
			hashTableChanged = true;
		}

		public static void SetLocalInt(string key, int value)
		{
			if (playerPrefsLocalHashtable_int.ContainsKey(key))
				playerPrefsLocalHashtable_int[key] = value;
			else
				playerPrefsLocalHashtable_int.Add(key, value);
		}

		/// <summary>
		/// Adds value to the stored int, or stores defaultValue + value when the key is missing.
		/// For example, AddInt("k", 10, 5) on an absent key stores 15, and a second identical call
		/// stores 20. The dirty flag is raised either way.
		/// </summary>
		public static void AddInt(string key, int defaultValue, int value)
		{
			if (playerPrefsHashtable_int.ContainsKey(key))
				playerPrefsHashtable_int[key] = playerPrefsHashtable_int[key] + value;
			else
				playerPrefsHashtable_int.Add(key, defaultValue + value);
			hashTableChanged = true;
		}

		/// <summary>
		/// Same accumulation on the cloud int table.
		/// </summary>
		public static void AddCloudInt(string key, int defaultValue, int value)
		{
			if (playerPrefsCloudHashtable_int.ContainsKey(key))
				playerPrefsCloudHashtable_int[key] = playerPrefsCloudHashtable_int[key] + value;
			else
				playerPrefsCloudHashtable_int.Add(key, defaultValue + value);
			hashTableChanged = true;
		}

		/// <summary>
		/// Same accumulation on the local int table, without raising the dirty flag.
		/// </summary>
		public static void AddLocalInt(string key, int defaultValue, int value)
		{
			if (playerPrefsLocalHashtable_int.ContainsKey(key))
				playerPrefsLocalHashtable_int[key] = playerPrefsLocalHashtable_int[key] + value;
			else
				playerPrefsLocalHashtable_int.Add(key, defaultValue + value);
		}
		

		/// <summary>
		/// Cloud float keys with the given prefix, collected the same way as GetCloudInts.
		/// </summary>
		public static List<string> GetCloudFloats(string startsWidth)
		{
			List<string> floats = new List<string>(32);
			foreach (var key in playerPrefsCloudHashtable_float.Keys)
			{
				if (key.StartsWith(startsWidth))
				{
					floats.Add(key);
				}
			}
			return floats;
		}

		public static void SetFloat(string key, float value)
		{
			if (playerPrefsHashtable_float.ContainsKey(key))
				playerPrefsHashtable_float[key] = value;
			else
				playerPrefsHashtable_float.Add(key, value);
			hashTableChanged = true;
		}

		public static void SetCloudFloat(string key, float value)
		{
			if (playerPrefsCloudHashtable_float.ContainsKey(key))
				playerPrefsCloudHashtable_float[key] = value;
			else
				playerPrefsCloudHashtable_float.Add(key, value);
			hashTableChanged = true;
		}

		public static void SetLocalFloat(string key, float value)
		{
			if (playerPrefsLocalHashtable_float.ContainsKey(key))
				playerPrefsLocalHashtable_float[key] = value;
			else
				playerPrefsLocalHashtable_float.Add(key, value);
		}

		/// <summary>
		/// Float accumulation; a missing key starts from defaultValue before value is added.
		/// </summary>
		public static void AddFloat(string key, float defaultValue, float value)
		{
			if (playerPrefsHashtable_float.ContainsKey(key))
				playerPrefsHashtable_float[key] = playerPrefsHashtable_float[key] + value;
			else
				playerPrefsHashtable_float.Add(key, defaultValue + value);
			hashTableChanged = true;
		}

		public static void AddCloudFloat(string key, float defaultValue, float value)
		{
			if (playerPrefsCloudHashtable_float.ContainsKey(key))
				playerPrefsCloudHashtable_float[key] = playerPrefsCloudHashtable_float[key] + value;
			else
				playerPrefsCloudHashtable_float.Add(key, defaultValue + value);
			hashTableChanged = true;
		}

		public static void AddLocalFloat(string key, float defaultValue, float value)
		{
			if (playerPrefsLocalHashtable_float.ContainsKey(key))
				playerPrefsLocalHashtable_float[key] = playerPrefsLocalHashtable_float[key] + value;
			else
				playerPrefsLocalHashtable_float.Add(key, defaultValue + value);
		}

		/// <summary>
		/// Writes 1 or 0 to the int table, which is separate from the bool table; read it back with
		/// GetBoolAsInt, not GetBool.
		/// </summary>
		public static void SetBoolAsInt(string key, bool value)
		{
			SetInt(key, value ? 1 : 0);
		}
		
		public static void SetBool(string key, bool value)
		{
			if (playerPrefsHashtable_bool.ContainsKey(key))
				playerPrefsHashtable_bool[key] = value;
			else
				playerPrefsHashtable_bool.Add(key, value);
			hashTableChanged = true;
		}



		/// <summary>
		/// Stores 1 or 0 in the cloud int table, separate from the cloud bool table.
		/// </summary>
		public static void SetCloudBoolAsInt(string key, bool value)
		{
			SetCloudInt(key, value ? 1 : 0);
		}
		
		public static void SetCloudBool(string key, bool value)
		{
			if (playerPrefsCloudHashtable_bool.ContainsKey(key))
				playerPrefsCloudHashtable_bool[key] = value;
			else
				playerPrefsCloudHashtable_bool.Add(key, value);
			hashTableChanged = true;
		}

		public static void SetLocalBool(string key, bool value)
		{
			if (playerPrefsLocalHashtable_bool.ContainsKey(key))
				playerPrefsLocalHashtable_bool[key] = value;
			else
				playerPrefsLocalHashtable_bool.Add(key, value);
		}



		public static void SetLong(string key, long value)
		{
			if (playerPrefsHashtable_long.ContainsKey(key))
				playerPrefsHashtable_long[key] = value;
			else
				playerPrefsHashtable_long.Add(key, value);
			hashTableChanged = true;
		}

		public static void SetCloudLong(string key, long value)
		{
			if (playerPrefsCloudHashtable_long.ContainsKey(key))
				playerPrefsCloudHashtable_long[key] = value;
			else
				playerPrefsCloudHashtable_long.Add(key, value);
			hashTableChanged = true;
		}
		
		public static void SetLocalLong(string key, long value)
		{
			if (playerPrefsLocalHashtable_long.ContainsKey(key))
				playerPrefsLocalHashtable_long[key] = value;
			else
				playerPrefsLocalHashtable_long.Add(key, value);
		}


		/// <summary>
		/// Defaulting read: a missing key is inserted with defaultValue and the dirty flag raised,
		/// so the default is saved at the next flush and later reads return it whatever default
		/// they pass. For example, GetString("n", "a") followed by GetString("n", "b") returns "a"
		/// both times.
		/// </summary>
		public static string GetString(string key, string defaultValue)
		{
			if (playerPrefsHashtable_string.ContainsKey(key))
				return playerPrefsHashtable_string[key];
			else
			{
				playerPrefsHashtable_string.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Do not initiate replicated values with this method!
		/// </summary>

		public static string GetStringWithoutInit(string key, string defaultValue = "")
		{
			if (playerPrefsHashtable_string.ContainsKey(key))
				return playerPrefsHashtable_string[key];
			else
			{
				return defaultValue;
			}
		}

		public static List<string> GetCloudStrings(string startsWidth)
		{
			List<string> strings = new List<string>(32);
			foreach (var key in playerPrefsCloudHashtable_string.Keys)
			{
				if (key.StartsWith(startsWidth))
				{
					strings.Add(key);
				}
			}
			return strings;
		}

		/// <summary>
		/// Same insert-on-miss rule on the cloud table; the inserted default travels inside the
		/// cloud blob.
		/// </summary>
		public static string GetCloudString(string key, string defaultValue = "")
		{
			if (playerPrefsCloudHashtable_string.ContainsKey(key))
				return playerPrefsCloudHashtable_string[key];
			else
			{
				playerPrefsCloudHashtable_string.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Read-only: a missing key returns defaultValue without touching the table.
		/// </summary>
		public static string GetCloudStringWithoutInit(string key, string defaultValue = "")
		{
			if (playerPrefsCloudHashtable_string.ContainsKey(key))
				return playerPrefsCloudHashtable_string[key];
			else
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Local defaulting read inserts the default but, like every local write, leaves the dirty
		/// flag alone.
		/// </summary>
		public static string GetLocalString(string key, string defaultValue = "")
		{
			if (playerPrefsLocalHashtable_string.ContainsKey(key))
				return playerPrefsLocalHashtable_string[key];
			else
			{
				playerPrefsLocalHashtable_string.Add(key, defaultValue);
				return defaultValue;
			}
		}
		
		public static string GetLocalStringWithoutInit(string key, string defaultValue)
		{
			if (playerPrefsLocalHashtable_string.ContainsKey(key))
				return playerPrefsLocalHashtable_string[key];
			else
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Int defaulting read; a missing key is inserted and marks the data changed, as in
		/// GetString.
		/// </summary>
		public static int GetInt(string key, int defaultValue)
		{
			if (playerPrefsHashtable_int.ContainsKey(key))
				return playerPrefsHashtable_int[key];
			else
			{
				playerPrefsHashtable_int.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Non-inserting int read; the table and the dirty flag stay as they were.
		/// </summary>
		public static int GetIntWithoutInit(string key, int defaultValue)
		{
			if (playerPrefsHashtable_int.ContainsKey(key))
				return playerPrefsHashtable_int[key];
			else
			{
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Cloud int defaulting read; the inserted default is saved inside the next cloud blob.
		/// </summary>
		public static int GetCloudInt(string key, int defaultValue)
		{
			if (playerPrefsCloudHashtable_int.ContainsKey(key))
				return playerPrefsCloudHashtable_int[key];
			else
			{
				playerPrefsCloudHashtable_int.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		public static int GetCloudIntWithoutInit(string key, int defaultValue)
		{
			if (playerPrefsCloudHashtable_int.ContainsKey(key))
				return playerPrefsCloudHashtable_int[key];
			else
			{
				return defaultValue;
			}
		}

		public static int GetLocalInt(string key, int defaultValue)
		{
			if (playerPrefsLocalHashtable_int.ContainsKey(key))
				return playerPrefsLocalHashtable_int[key];
			else
			{
				playerPrefsLocalHashtable_int.Add(key, defaultValue);
				return defaultValue;
			}
		}
		
		public static int GetLocalIntWithoutInit(string key, int defaultValue)
		{
			if (playerPrefsLocalHashtable_int.ContainsKey(key))
				return playerPrefsLocalHashtable_int[key];
			else
			{
				return defaultValue;
			}
		}



		/// <summary>
		/// Long defaulting read with the same insert-on-miss rule.
		/// </summary>
		public static long GetLong(string key, long defaultValue)
		{
			if (playerPrefsHashtable_long.ContainsKey(key))
				return playerPrefsHashtable_long[key];
			else
			{
				playerPrefsHashtable_long.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		public static long GetLongWithoutInit(string key, long defaultValue)
		{
			if (playerPrefsHashtable_long.ContainsKey(key))
				return playerPrefsHashtable_long[key];
			else
			{
				return defaultValue;
			}
		}

		public static long GetCloudLong(string key, long defaultValue)
		{
			if (playerPrefsCloudHashtable_long.ContainsKey(key))
				return playerPrefsCloudHashtable_long[key];
			else
			{
				playerPrefsCloudHashtable_long.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		public static long GetCloudLongWithoutInit(string key, long defaultValue)
		{
			if (playerPrefsCloudHashtable_long.ContainsKey(key))
				return playerPrefsCloudHashtable_long[key];
			else
			{
				return defaultValue;
			}
		}

		public static long GetLocalLong(string key, long defaultValue)
		{
			if (playerPrefsLocalHashtable_long.ContainsKey(key))
				return playerPrefsLocalHashtable_long[key];
			else
			{
				playerPrefsLocalHashtable_long.Add(key, defaultValue);
				return defaultValue;
			}
		}
		
		public static long GetLocalLongWithoutInit(string key, long defaultValue)
		{
			if (playerPrefsLocalHashtable_long.ContainsKey(key))
				return playerPrefsLocalHashtable_long[key];
			else
			{
				return defaultValue;
			}
		}




		/// <summary>
		/// Float defaulting read with the same insert-on-miss rule.
		/// </summary>
		public static float GetFloat(string key, float defaultValue)
		{
			if (playerPrefsHashtable_float.ContainsKey(key))
				return playerPrefsHashtable_float[key];
			else
			{
				playerPrefsHashtable_float.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		public static float GetFloatWithoutInit(string key, float defaultValue)
		{
			if (playerPrefsHashtable_float.ContainsKey(key))
				return playerPrefsHashtable_float[key];
			else
			{
				return defaultValue;
			}
		}
		
		public static float GetCloudFloat(string key, float defaultValue)
		{
			if (playerPrefsCloudHashtable_float.ContainsKey(key))
				return playerPrefsCloudHashtable_float[key];
			else
			{
				playerPrefsCloudHashtable_float.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}
		
		public static float GetCloudFloatWithoutInit(string key, float defaultValue)
		{
			if (playerPrefsCloudHashtable_float.ContainsKey(key))
				return playerPrefsCloudHashtable_float[key];
			else
			{
				return defaultValue;
			}
		}

		public static float GetLocalFloat(string key, float defaultValue)
		{
			if (playerPrefsLocalHashtable_float.ContainsKey(key))
				return playerPrefsLocalHashtable_float[key];
			else
			{
				playerPrefsLocalHashtable_float.Add(key, defaultValue);
				return defaultValue;
			}
		}
		
		public static float GetLocalFloatWithoutInit(string key, float defaultValue)
		{
			if (playerPrefsLocalHashtable_float.ContainsKey(key))
				return playerPrefsLocalHashtable_float[key];
			else
			{
				return defaultValue;
			}
		}







		/// <summary>
		/// Reads the bool table only; values written with SetBoolAsInt live in the int table and
		/// are not found here.
		/// </summary>
		public static bool GetBool(string key, bool defaultValue)
		{
			if (playerPrefsHashtable_bool.ContainsKey(key))
				return playerPrefsHashtable_bool[key];
			else
			{
				playerPrefsHashtable_bool.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}

		/// <summary>
		/// Reads the int table: any positive stored int is true, and zero or a negative int is
		/// false. A missing key is inserted as 1 or 0 through GetInt.
		/// </summary>
		public static bool GetBoolAsInt(string key, bool defaultValue)
		{
			return GetInt(key, defaultValue ? 1 : 0) > 0;
		}

		public static bool GetBoolWithoutInit(string key, bool defaultValue)
		{
			if (playerPrefsHashtable_bool.ContainsKey(key))
				return playerPrefsHashtable_bool[key];
			else
			{
				return defaultValue;
			}
		}
		
		/// <summary>
		/// Same int-based test without inserting the default.
		/// </summary>
		public static bool GetBoolAsIntWithoutInit(string key, bool defaultValue)
		{
			return GetIntWithoutInit( key, defaultValue ? 1 : 0) > 0;
		}




		public static bool GetCloudBool(string key, bool defaultValue)
		{
			if (playerPrefsCloudHashtable_bool.ContainsKey(key))
				return playerPrefsCloudHashtable_bool[key];
			else
			{
				playerPrefsCloudHashtable_bool.Add(key, defaultValue);
				hashTableChanged = true;
				return defaultValue;
			}
		}

		/// <summary>
		/// Cloud variant of the int-based bool test; a missing key is inserted through GetCloudInt.
		/// </summary>
		public static bool GetCloudBoolAsInt(string key, bool defaultValue)
		{
			return GetCloudInt(key, defaultValue ? 1 : 0) > 0;
		}
		
		public static bool GetCloudBoolWithoutInit(string key, bool defaultValue)
		{
			if (playerPrefsCloudHashtable_bool.ContainsKey(key))
				return playerPrefsCloudHashtable_bool[key];
			else
			{
				return defaultValue;
			}
		}
		
		public static bool GetCloudBoolAsIntWithoutInit(string key, bool defaultValue)
		{
			return GetCloudIntWithoutInit( key, defaultValue ? 1 : 0) > 0;
		}


		public static bool GetLocalBool(string key, bool defaultValue)
		{
			if (playerPrefsLocalHashtable_bool.ContainsKey(key))
				return playerPrefsLocalHashtable_bool[key];
			else
			{
				playerPrefsLocalHashtable_bool.Add(key, defaultValue);
				return defaultValue;
			}
		}
		
		public static bool GetLocalBoolWithoutInit(string key, bool defaultValue)
		{
			if (playerPrefsLocalHashtable_bool.ContainsKey(key))
				return playerPrefsLocalHashtable_bool[key];
			else
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Removals do not raise the dirty flag, so a delete reaches the file only when another
		/// change triggers a write. Removing an absent key does nothing.
		/// </summary>
		public static void DeleteStringKey(string key)
		{
			playerPrefsHashtable_string.Remove(key);
		}

		public static void DeleteIntKey(string key)
		{
			playerPrefsHashtable_int.Remove(key);
		}

		public static void DeleteFloatKey(string key)
		{
			playerPrefsHashtable_float.Remove(key);
		}

		public static void DeleteLongKey(string key)
		{
			playerPrefsHashtable_long.Remove(key);
		}
		public static void DeleteBoolKey(string key)
		{
			playerPrefsHashtable_bool.Remove(key);
		}


		/// <summary>
		/// A cloud removal reaches disk only when a flush with the flag set re-serializes the cloud
		/// tables.
		/// </summary>
		public static void DeleteCloudStringKey(string key)
		{
			playerPrefsCloudHashtable_string.Remove(key);
		}

		public static void DeleteCloudIntKey(string key)
		{
			playerPrefsCloudHashtable_int.Remove(key);
		}

		public static void DeleteCloudFloatKey(string key)
		{
			playerPrefsCloudHashtable_float.Remove(key);
		}

		public static void DeleteCloudLongKey(string key)
		{
			playerPrefsCloudHashtable_long.Remove(key);
		}
		public static void DeleteCloudBoolKey(string key)
		{
			playerPrefsCloudHashtable_bool.Remove(key);
		}
		
		public static void DeleteLocalStringKey(string key)
		{
			playerPrefsLocalHashtable_string.Remove(key);
		}

		public static void DeleteLocalIntKey(string key)
		{
			playerPrefsLocalHashtable_int.Remove(key);
		}

		public static void DeleteLocalFloatKey(string key)
		{
			playerPrefsLocalHashtable_float.Remove(key);
		}

		public static void DeleteLocalLongKey(string key)
		{
			playerPrefsLocalHashtable_long.Remove(key);
		}
		public static void DeleteLocalBoolKey(string key)
		{
			playerPrefsLocalHashtable_bool.Remove(key);
		}

		/// <summary>
		/// Empties all fifteen dictionaries, local ones included, without raising the dirty flag.
		/// The file keeps its old contents until a later change causes a flush.
		/// </summary>
		public static void DeleteAllFromAllTypes()
		{
			playerPrefsHashtable_string.Clear();
			playerPrefsHashtable_int.Clear();
			playerPrefsHashtable_float.Clear();
			playerPrefsHashtable_long.Clear();
			playerPrefsHashtable_bool.Clear();

			playerPrefsCloudHashtable_string.Clear();
			playerPrefsCloudHashtable_int.Clear();
			playerPrefsCloudHashtable_float.Clear();
			playerPrefsCloudHashtable_long.Clear();
			playerPrefsCloudHashtable_bool.Clear();
			
			playerPrefsLocalHashtable_string.Clear();
			playerPrefsLocalHashtable_int.Clear();
			playerPrefsLocalHashtable_float.Clear();
			playerPrefsLocalHashtable_long.Clear();
			playerPrefsLocalHashtable_bool.Clear();
		}

		/// <summary>
		/// Reports whether the encrypted file existed at startup; nothing updates the value
		/// afterwards.
		/// </summary>
		public static bool WasReadPlayerPrefsFileEncrypted()
		{
			return wasEncrypted;
		}

		public static void EnableEncryption(bool enabled)
		{
		}

		/// <summary>
		/// Hands off to ZalteVioInstance.Flush. FlushImmediately instead calls InternalFlush
		/// directly with false.
		/// </summary>
		public static void Flush()
		{
			ZalteVioInstance.Flush();
		}

		
		public static void FlushImmediately()
		{
			InternalFlush(false);
		}

		/// <summary>
		/// Writes only after initialization and only when something changed. Serialize first
		/// refreshes CLOUD_SAVE_DATA from the cloud tables and only then builds the main text, so
		/// the embedded blob is current. The whole main text is then encrypted, which means the
		/// cloud data is encrypted twice.
		/// </summary>
		public static void InternalFlush(bool useAsyncIfAvailable)
		{
			if (!initialized)
				return;

			if (hashTableChanged)
			{
				// Serialize turns player prefs to real Cloud Save
				Serialize();

				// serializedOutput is never empty here, because Serialize always places
				// CLOUD_SAVE_DATA in the string table first, so Encrypt returns ciphertext rather
				// than "".
				string serializedOutput2 = Encrypt(serializedOutput);

				StreamWriter writer = null;
				// File.CreateText creates or truncates the file. Any exception it throws is
				// swallowed and handled by the null check below.
				try 
				{
					writer = File.CreateText(secureFileNameMass);
				}
				catch (System.Exception) 
				{
				}
				if(writer == null)
                {
					// On failure the callbacks get false and hashTableChanged stays true, so a
					// later flush tries again.
					InternalFlushAction_?.Invoke(false);
					return;
                }
				writer.Write(serializedOutput2);
				writer.Close();

				
				// Cleared only after a successful write; the callbacks then receive the caller's
				// async flag.
				serializedOutput = "";
				hashTableChanged = false;
				InternalFlushAction_?.Invoke(useAsyncIfAvailable);
			}
		}

		/// <summary>
		/// Removing before adding keeps one subscription per delegate, so a handler registered
		/// twice still runs once per flush.
		/// </summary>
		public static void RegisterInternalFlushAction(Action<bool> _event)
		{
			InternalFlushAction_ -= _event;
			InternalFlushAction_ += _event;
		}

		public static void UnregisterInternalFlushAction(Action<bool> _event)
		{
			InternalFlushAction_ -= _event;
		}


		private static Dictionary<Type, string> typeStrings = new Dictionary<Type, string>();

		/// <summary>
		/// Caches type.ToString() per type; for example, typeof(int) gives "System.Int32". These
		/// names are exactly what DeserializePlayerPrefs and GetTypeValue compare against.
		/// </summary>
		public static string GetTypeString(Type type)
		{
			if (typeStrings.ContainsKey(type))
				return typeStrings[type];
			else
			{
				string s = new StringBuilder().Append(type).ToString();
				typeStrings[type] = s;
				return s;
			}
		}

		/// <summary>
		/// Builds the main text as "key : value : typeName" entries joined by " ; ", in the order
		/// bool, int, string, float, long. For example, a bool "m" = true and an int "c" = 5 give
		/// "m : True : System.Boolean ; c : 5 : System.Int32". Keys and values are escaped; type
		/// names are not. The result goes to serializedOutput.
		/// </summary>
		private static void Serialize()
		{
			// Must run before the string table is enumerated so that the fresh blob is included;
			// if the key is missing, SetString adds it.
			SetCloudSave(SerializeCloud());

			StringBuilder output = new StringBuilder();
			bool firstLine = true;
			IDictionaryEnumerator boolEnumerator = playerPrefsHashtable_bool.GetEnumerator();
			// firstLine is shared by all five loops, so " ; " appears only between entries and
			// never at the start or end.
			while (boolEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(boolEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				// bool.ToString gives "True" or "False", which Convert.ToBoolean reads back.
				output.Append(EscapeNonSeperators(boolEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				// The type name comes from the runtime type of the boxed value, here
				// "System.Boolean".
				output.Append(GetTypeString(boolEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator intEnumerator = playerPrefsHashtable_int.GetEnumerator();
			while (intEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(intEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(intEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(intEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator stringEnumerator = playerPrefsHashtable_string.GetEnumerator();
			while (stringEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(stringEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(stringEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(stringEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator floatEnumerator = playerPrefsHashtable_float.GetEnumerator();
			while (floatEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(floatEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				// Floats are written with the invariant culture, so a culture's decimal comma
				// never appears; Convert.ToSingle reads them back with the same culture.
				output.Append(EscapeNonSeperators(((float)floatEnumerator.Value).ToString(CultureInfo.InvariantCulture), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(floatEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator longEnumerator = playerPrefsHashtable_long.GetEnumerator();
			while (longEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(longEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(longEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(longEnumerator.Value.GetType()));
				firstLine = false;
			}
			serializedOutput = output.ToString();
		}


		/// <summary>
		/// Same format and type order as Serialize, but over the cloud tables, and returns the
		/// Base64 ciphertext. Empty tables give "" because Encrypt returns early. Base64 text
		/// contains no ";" or ":", so it passes through escaping unchanged when stored under
		/// CLOUD_SAVE_DATA.
		/// </summary>
		public static string SerializeCloud()
		{
			StringBuilder output = new StringBuilder();
			bool firstLine = true;
			IDictionaryEnumerator boolEnumerator = playerPrefsCloudHashtable_bool.GetEnumerator();
			while (boolEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(boolEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(boolEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(boolEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator intEnumerator = playerPrefsCloudHashtable_int.GetEnumerator();
			while (intEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(intEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(intEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(intEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator stringEnumerator = playerPrefsCloudHashtable_string.GetEnumerator();
			while (stringEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(stringEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(stringEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(stringEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator floatEnumerator = playerPrefsCloudHashtable_float.GetEnumerator();
			while (floatEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(floatEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(((float)floatEnumerator.Value).ToString(CultureInfo.InvariantCulture), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(floatEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator longEnumerator = playerPrefsCloudHashtable_long.GetEnumerator();
			while (longEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(longEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(longEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(longEnumerator.Value.GetType()));
				firstLine = false;
			}
			return Encrypt(output.ToString());
		}

		/// <summary>
		/// Builds encrypted main text like Serialize, but without refreshing CLOUD_SAVE_DATA first.
		/// The embedded cloud blob is therefore the one from the last Serialize or
		/// LoadCloudFromEncryptedString. The output is the format LoadFromEncryptedString accepts,
		/// and no state changes.
		/// </summary>
		public static string GetEncryptedSerializedOutput()
		{
			StringBuilder output = new StringBuilder();
			bool firstLine = true;
			IDictionaryEnumerator boolEnumerator = playerPrefsHashtable_bool.GetEnumerator();
			while (boolEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(boolEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(boolEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(boolEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator intEnumerator = playerPrefsHashtable_int.GetEnumerator();
			while (intEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(intEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(intEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(intEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator stringEnumerator = playerPrefsHashtable_string.GetEnumerator();
			while (stringEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(stringEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(stringEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(stringEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator floatEnumerator = playerPrefsHashtable_float.GetEnumerator();
			while (floatEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(floatEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(((float)floatEnumerator.Value).ToString(CultureInfo.InvariantCulture), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(floatEnumerator.Value.GetType()));
				firstLine = false;
			}
			IDictionaryEnumerator longEnumerator = playerPrefsHashtable_long.GetEnumerator();
			while (longEnumerator.MoveNext())
			{
				if (!firstLine)
					output.Append(PARAMETERS_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(longEnumerator.Key.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(EscapeNonSeperators(longEnumerator.Value.ToString(), seperators, seperatorsToReplace));
				output.Append(KEY_VALUE_SEPERATOR_SPACED);
				output.Append(GetTypeString(longEnumerator.Value.GetType()));
				firstLine = false;
			}
			return Encrypt(output.ToString());
		}

		/// <summary>
		/// Splitting on " ; " drops empty pieces. Each piece split on " : " must give at least
		/// three parts or it is skipped, and parts after the third are ignored. Tables are assigned
		/// by indexer, so a later duplicate key overwrites an earlier one.
		/// </summary>
		private static void Deserialize()
		{
			string[] arrSeperator = { PARAMETERS_SEPERATOR_SPACED };
			string[] parameters = serializedInput.Split(arrSeperator, StringSplitOptions.RemoveEmptyEntries);
			foreach (string parameter in parameters)
			{
				string[] arrValSeperator = { KEY_VALUE_SEPERATOR_SPACED };
				string[] keyValue = parameter.Split(arrValSeperator, StringSplitOptions.None);
				if (keyValue.Length >= 3)
				{
					// De-escaping happens after splitting, so escaped separators stay inside their
					// piece until now.
					string key = DeEscapeNonSeperators(keyValue[0], seperators, seperatorsToReplace);
					string typeName = keyValue[2];
					string value = DeEscapeNonSeperators(keyValue[1], seperators, seperatorsToReplace);
					DeserializePlayerPrefs(key, typeName, value);
				}
			}
			// Must come after the main parse, because the blob is read from the string table just
			// filled.
			DeserializeCloud(MassDecrypt(GetCloudSave()));
		}



		/// <summary>
		/// Type names other than the five listed are skipped silently. Text that does not parse as
		/// the named number or bool makes Convert throw, and nothing here catches it; called from
		/// the static constructor, that surfaces as a type initialization failure.
		/// </summary>
		private static void DeserializePlayerPrefs(string key, string typeName, string value)
		{
			if (typeName == "System.String")
				playerPrefsHashtable_string[key] = value;
			else if (typeName == "System.Int32")
				playerPrefsHashtable_int[key] = Convert.ToInt32(value);
			else if (typeName == "System.Boolean")
				playerPrefsHashtable_bool[key] = Convert.ToBoolean(value);
			else if (typeName == "System.Single")
				playerPrefsHashtable_float[key] = Convert.ToSingle(value, CultureInfo.InvariantCulture);
			else if (typeName == "System.Int64")
				playerPrefsHashtable_long[key] = Convert.ToInt64(value);
		}

		/// <summary>
		/// Cloud counterpart writing the cloud tables, with the same type matching and the same
		/// exception behavior.
		/// </summary>
		private static void DeserializeCloudPlayerPrefs(string key, string typeName, string value)
		{
			if (typeName == "System.String")
				playerPrefsCloudHashtable_string[key] = value;
			else if (typeName == "System.Int32")
				playerPrefsCloudHashtable_int[key] = Convert.ToInt32(value);
			else if (typeName == "System.Boolean")
				playerPrefsCloudHashtable_bool[key] = Convert.ToBoolean(value);
			else if (typeName == "System.Single")
				playerPrefsCloudHashtable_float[key] = Convert.ToSingle(value, CultureInfo.InvariantCulture);
			else if (typeName == "System.Int64")
				playerPrefsCloudHashtable_long[key] = Convert.ToInt64(value);
		}

		/// <summary>
		/// Parses a decrypted cloud text into the cloud tables; "" gives no pieces, so nothing is
		/// added. It does not clear the tables first. LoadCloudFromEncryptedString clears them
		/// before calling it, and at startup they are still empty.
		/// </summary>
		private static void DeserializeCloud(string serializedCloudInput)
		{
			string[] arrSeperator = { PARAMETERS_SEPERATOR_SPACED };
			string[] parameters = serializedCloudInput.Split(arrSeperator, StringSplitOptions.RemoveEmptyEntries);
			foreach (string parameter in parameters)
			{
				string[] arrValSeperator = {  KEY_VALUE_SEPERATOR_SPACED };
				string[] keyValue = parameter.Split(arrValSeperator, StringSplitOptions.None);
				if (keyValue.Length >= 3)
				{
					string key = DeEscapeNonSeperators(keyValue[0], seperators, seperatorsToReplace);
					string typeName = keyValue[2];
					string value = DeEscapeNonSeperators(keyValue[1], seperators, seperatorsToReplace);
					DeserializeCloudPlayerPrefs(key, typeName, value);
				}
			}
		}

		/// <summary>
		/// Backslashes are doubled before separators get their backslash, so the escapes just added
		/// are not doubled. For example, "a:b\c" becomes "a\:b\\c".
		/// </summary>
		public static string EscapeNonSeperators(string inputToEscape, string[] seperators, string[] seperatorsToReplace)
		{
			inputToEscape = inputToEscape.Replace("\\", "\\\\");
			for (int i = 0; i < seperators.Length; i++)
			{
				inputToEscape = inputToEscape.Replace(seperators[i], seperatorsToReplace[i]);
			}
			return inputToEscape;
		}

		/// <summary>
		/// Restores separators first, then halves doubled backslashes, reversing
		/// EscapeNonSeperators; "a\:b\\c" returns to "a:b\c".
		/// </summary>
		public static string DeEscapeNonSeperators(string inputToDeEscape, string[] seperators, string[] seperatorsToReplace)
		{
			for (int i = 0; i < seperators.Length; i++)
			{
				inputToDeEscape = inputToDeEscape.Replace(seperatorsToReplace[i], seperators[i]);
			}
			inputToDeEscape = inputToDeEscape.Replace("\\\\", "\\");
			return inputToDeEscape;
		}

		/// <summary>
		/// DES-encrypts the text, which StreamWriter encodes as UTF-8 by default, using newBytes as
		/// both key and IV, and returns Base64. Null or "" returns "" without encrypting.
		/// FlushFinalBlock writes the padded last block. GetBuffer is limited to Length so the
		/// unused tail of the stream's internal buffer is not encoded.
		/// </summary>
		public static string Encrypt(string originalString)
		{
			if (string.IsNullOrEmpty(originalString))
			{
				return "";
			}
			DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(newBytes, newBytes), CryptoStreamMode.Write);
			StreamWriter writer = new StreamWriter(cryptoStream);
			writer.Write(originalString);
			writer.Flush();
			cryptoStream.FlushFinalBlock();
			writer.Flush();
			return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);

		}

		/// <summary>
		/// Inverse of Encrypt. Null, empty, non-Base64 text, a different key or bad padding all
		/// yield "", which every caller here treats as no data.
		/// </summary>
		public static string MassDecrypt(string cryptedString)
		{
			if (string.IsNullOrEmpty(cryptedString))
			{
				return "";
			}
			String unencryptedString = "";
			try
			{
				DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider();
				MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString));
				CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(newBytes, newBytes), CryptoStreamMode.Read);
				StreamReader reader = new StreamReader(cryptoStream);
				unencryptedString = reader.ReadToEnd();
			}
			catch (System.Exception)
			{
				unencryptedString = "";
			}
			return unencryptedString;
		}

		/// <summary>
		/// Converts text to a boxed value using the same type names and cultures as the
		/// deserializers. An unknown type name returns null, and text Convert cannot parse throws.
		/// </summary>
		public static System.Object GetTypeValue(string typeName, string value)
		{
			if (typeName == "System.String")
				return value;
			else if (typeName == "System.Int32")
				return Convert.ToInt32(value);
			else if (typeName == "System.Boolean")
				return Convert.ToBoolean(value);
			else if (typeName == "System.Single")
				return Convert.ToSingle(value, CultureInfo.InvariantCulture);
			else if (typeName == "System.Int64")
				return Convert.ToInt64(value);

			return null;
		}
	}
}
