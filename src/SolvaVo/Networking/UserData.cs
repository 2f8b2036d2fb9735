/*
 * A plain data record for a user's key, platform and controller. String constants name the JSON
 * key that each field or request option uses, and integer constants give platform codes and
 * find-filter codes. Static helpers map a device platform name to a platform code and a platform
 * code to a display name.
 */
namespace SolvaVo.Networking
{
	public class UserData
	{
		public string key_id = null;
		public const string key_idKey = "key_id";

		public string platform_id = null;
		public const string platform_idKey = "platform_id";
		public string platform_name = null;
		public const string platform_nameKey = "platform_name";
		public int platform_type = 0;
		public const string platform_typeKey = "platform_type";

		/// <summary>
		/// Codes step by tens per platform family, with GameCore Xbox at 41 next to Xbox One at 40.
		/// </summary>
		public const int PlatformTypeInvalid = 0;
		public const int PlatformTypeSteam = 10;
		public const int PlatformTypePsn = 20;
		public const int PlatformTypeNintendo = 30;
		public const int PlatformTypeXboxOne = 40;
		public const int PlatformTypeGameCoreXbox = 41;
		public const int PlatformTypeGalaxy = 50;
		
		public const int FindFilterAll = 0; // everyone
		public const int FindFilterOnlyLobby = 10;// 10 only from same lobby (idle, etc.)
		public const int FindFilterOnlyLevel = 20;// same level 

		public int controller_id = 0;
		public const string controller_idKey = "controller_id";

		// party
		public const string party_typeKey = "party_type";


		public const string crossplayKey = "crossplay"; // 0 - disable, 1 - enable
		public const string filterKey = "filter"; // 0-all, 10 - only from own lobby, 20 - only from own level

		public const string level_idKey = "level_id";

		// server is supplied
		public const string party_KeyIdKey = "key_id";

		public const string ipKey = "ip";
		public const string portKey = "port";

		public const string localIpKey = "local_ip";
		public const string localPortKey = "local_port";


		public static int GetCurrentPlatformType()
		{
			// Gets the current device's platform name from MassPack and maps it through
			// GetPlatformTypeFromDevicePlatform.
			return GetPlatformTypeFromDevicePlatform(MassPack.GetDeviceData().platform_);
		}

		public static string GetPlatformTypeString(int platformType)
		{
			// Only the Steam, Psn and Nintendo codes have names. The Xbox One, GameCore Xbox and
			// Galaxy codes fall to the default branch and return "Invalid", as unknown codes do.
			switch(platformType)
			{
			case PlatformTypeSteam:
				return "Steam";
			case PlatformTypePsn:
				return "Psn";
			case PlatformTypeNintendo:
				return "Nintendo";
			case PlatformTypeInvalid:
			default:
				return "Invalid";
			}
		}

		public static int GetPlatformTypeFromDevicePlatform(string device_platform) // na bazie MassPack.DevicePlatformNames
		{
			// The match is exact and case-sensitive. Example: "DevicePlatformPs5" returns 20,
			// while any unlisted name returns 0.
			switch(device_platform)
			{
			case "DevicePlatformPcSteam":
			case "DevicePlatformMacSteam":
			case "DevicePlatformLinuxSteam":
				return PlatformTypeSteam;
			case "DevicePlatformPs4":
			case "DevicePlatformPs5":
			case "DevicePlatformPsVita":
				return PlatformTypePsn;
			case "DevicePlatformNintendoSwitch":
				return PlatformTypeNintendo;
			case "DevicePlatformXboxOne":
				return PlatformTypeXboxOne;
			case "DevicePlatformGameCoreXboxOne":
			case "DevicePlatformGameCoreXboxSeries":
				return PlatformTypeGameCoreXbox;
			case "DevicePlatformPcGalaxy":
			case "DevicePlatformMacGalaxy":
			case "DevicePlatformLinuxGalaxy":
				return PlatformTypeGalaxy;
			default:
				return PlatformTypeInvalid;
			}
		}

		public string device_platform;
	}
}
