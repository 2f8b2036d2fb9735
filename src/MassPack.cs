/*
 * Gives the game one static facade over platform services, backed by a single MassPack component.
 * The services are device and locale data, Steam social features through Unity's Social API,
 * purchases, ads, free coins, cloud files, notifications, analytics, Facebook, server purchase
 * checks, resource loading and screen-change tracking. Awake runs Initialize, which loads the
 * config asset first and then fills the platform and device data that later steps and most public
 * calls read. Most public static methods fetch the singleton, store the caller's delegates in
 * private event fields, and then either call platform code or raise the error delegate with a code
 * at once. These fields are assigned rather than added to, so a newer call to the same method
 * replaces the delegates of an earlier call still waiting. Update polls the screen each frame and
 * notifies listeners when size, full-screen mode or safe area change.
 */
using BrataDor.SteamPlatform;
using BrataDor.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.SocialPlatforms;


/// <summary>
/// Awake, OnEnable, OnApplicationPause, OnDestroy and Update are Unity messages, so set-up and
/// resolution tracking run only while this component sits on an active GameObject. Most state lives
/// on the instance, but the safe-area cache, the generated controller names, the pause state and
/// the analytics flags are static and outlive any single instance.
/// </summary>
public class MassPack : SolvaVo.Collections.Singleton<MassPack>
{
	/// <summary>
	/// Holds the identity and environment values that DefaultDeviceServerDataForm sends to servers.
	/// SetActivePlatform and SetActiveDevice fill it during Initialize, and SetPushNotificationId
	/// updates the push id later.
	/// </summary>
	public class DeviceData
	{
		/// <summary>
		/// These defaults repeat the literal text of DEVICE_PLATFORM_UNKNOWN and
		/// DEVICE_TYPE_UNKNOWN below. Keep the two sets equal, because platform checks compare
		/// these strings exactly and nothing ties them together at compile time.
		/// </summary>
		public string platform_ = "DevicePlatformUnknown";
		public string type_ = "DeviceTypeUnknown";
		public string uniqueId_;
		public string pushId_;
		public string platformName_;
		public string model_;
		public string name_;
		public string os_;
		/// <summary>
		/// Offset from UTC in whole seconds, set once at start-up by SetActiveDevice. For example,
		/// UTC+2 gives 7200 and UTC-05:30 gives -19800.
		/// </summary>
		public int timeZone_;

		public DeviceData()
		{
		}
    }

	/// <summary>
	/// Platform and type strings are stored in DeviceData, sent to the server as form fields and
	/// compared with exact string equality. Their spelling is therefore part of the data contract,
	/// and renaming one changes what the server receives.
	/// </summary>
	public const string DEVICE_PLATFORM_UNKNOWN = "DevicePlatformUnknown";
	public const string DEVICE_PLATFORM_IOS = "DevicePlatformIos";
	public const string DEVICE_PLATFORM_ANDROID = "DevicePlatformAndroid";
	public const string DEVICE_PLATFORM_AMAZON = "DevicePlatformAmazon";
	public const string DEVICE_PLATFORM_APPLE_TV = "DevicePlatformAppleTv";
	public const string DEVICE_PLATFORM_PC_STEAM = "DevicePlatformPcSteam";
	public const string DEVICE_PLATFORM_MAC_STEAM = "DevicePlatformMacSteam";
	public const string DEVICE_PLATFORM_LINUX_STEAM = "DevicePlatformLinuxSteam";
	public const string DEVICE_PLATFORM_PS4 = "DevicePlatformPs4";
	public const string DEVICE_PLATFORM_PS_VITA = "DevicePlatformPsVita";
	public const string DEVICE_PLATFORM_NINTENDO_SWITCH = "DevicePlatformNintendoSwitch";
	public const string DEVICE_PLATFORM_XBOX_ONE = "DevicePlatformXboxOne";
	public const string DEVICE_PLATFORM_UWA = "DevicePlatformUwa";
	public const string DEVICE_PLATFORM_PC_GALAXY = "DevicePlatformPcGalaxy";
	public const string DEVICE_PLATFORM_MAC_GALAXY = "DevicePlatformMacGalaxy";
	public const string DEVICE_PLATFORM_LINUX_GALAXY = "DevicePlatformLinuxGalaxy";
	public const string DEVICE_PLATFORM_GAMECORE_XBOX_ONE = "DevicePlatformGameCoreXboxOne";
	public const string DEVICE_PLATFORM_GAMECORE_XBOX_SERIES = "DevicePlatformGameCoreXboxSeries";
	public const string DEVICE_PLATFORM_PS5 = "DevicePlatformPs5";
	public const string DEVICE_TYPE_UNKNOWN = "DeviceTypeUnknown";
	public const string DEVICE_TYPE_PHONE = "DeviceTypePhone";
	public const string DEVICE_TYPE_TABLET = "DeviceTypeTablet";
	public const string DEVICE_TYPE_CONSOLE = "DeviceTypeConsole";
	public const string DEVICE_TYPE_HANDHELD_CONSOLE = "DeviceTypeHandheldConsole";
	public const string DEVICE_TYPE_PC = "DeviceTypePc";
	public const string DEVICE_TYPE_MAC = "DeviceTypeMac";
	public const string DEVICE_TYPE_LINUX = "DeviceTypeLinux";
	public const string MASS_PACK_CONFIG_ASSET_FILE_NAME = "MassPackConfig.asset";
	public const string MASS_PACK_CONFIG_ASSET_DIRECTORY = "Assets/MassPackPlatformConfig/MassPack/";
	/// <summary>
	/// Equals MASS_PACK_CONFIG_ASSET_DIRECTORY followed by MASS_PACK_CONFIG_ASSET_FILE_NAME; change
	/// all three together.
	/// </summary>
	public const string MASS_PACK_CONFIG_ASSET_PATH = "Assets/MassPackPlatformConfig/MassPack/MassPackConfig.asset";
	public const string MASS_PACK_CONFIG_ASSET_BUNDLE_NAME = "masspackconfig";
	public const string MASS_PACK_CONFIG_NAME = "MassPackConfig";
	/// <summary>
	/// Given to Resources.Load by LoadMassPackConfig, so it is relative to a Resources folder and
	/// carries no file extension.
	/// </summary>
	public const string MASS_PACK_CONFIG_RESOURCES_PATH = "MassPack/MassPackConfig";
	public const string DEFAULT_PLATFORM_USER_NAME = "Player";
	public const int RESPONSE_RESULT_OK = 0;
	/// <summary>
	/// The value 0 is shared by RESPONSE_RESULT_OK and this code, so a caller must know which
	/// operation produced the number before reading it as success.
	/// </summary>
	public const int DOWNLOAD_ASSET_BUNDLE_CONFIG_ERROR_TIME_NOT_PASSED_FROM_LAST_PATCH = 0;
	public const int DOWNLOAD_ASSET_BUNDLE_CONFIG_ERROR_NOT_ENABLED = -10;
	public const int DOWNLOAD_ASSET_BUNDLE_CONFIG_ERROR_INVALID_URL = 10;
	public const int DOWNLOAD_ASSET_BUNDLE_CONFIG_ERROR_DOWNLOADING_CONFIG = 20;
	public const int DOWNLOAD_ASSET_BUNDLE_CONFIG_ERROR_INVALID_CONFIG = 30;
	/// <summary>
	/// Sentinel for an unreadable mouse speed; isMouseSpeedSupported compares the plugin's result
	/// against it exactly.
	/// </summary>
	public const float SET_MOUSE_SPEED_NOT_AVAILABLE = -1f;

	private MassPackConfig massPackConfig_;
	private Action eventGameCenterLogout_;
	private bool gameCenterCanAuthenticate_;
	/// <summary>
	/// Built in _InitializeIAP from the config's IAP ids. It is created before the config null
	/// check, so after Initialize, lookups see an empty list rather than null.
	/// </summary>
	private List<MassPack.MassPackIAPProduct> IAPProducts_;
	private MassPack.FreeCoinsState chartboostFreeCoinsState_;
	private MassPack.FreeCoinsState tapjoyFreeCoinsState_;
	private MassPack.FreeCoinsState unityAdsFreeCoinsState_;
	/// <summary>
	/// Counts completed reward views passed to freeCoinsAdWatched. Only Unity Ads and Chartboost
	/// views increase it.
	/// </summary>
	public int freeCoinsAdsWatched_;
	private bool isFacebookInitialized_;
	private Action eventsResolutionChange_;
	/// <summary>
	/// Last width, height and mode seen by CheckResolutionChange. They start at their defaults, so
	/// the first Update after start-up with a non-zero Screen.width finds a difference and raises
	/// the resolution event.
	/// </summary>
	private int screenWidth_;
	private int screenHeight_;
	private FullScreenMode screenIsFullscreenMode_;
	/// <summary>
	/// Safe area in 0..1 viewport units, shared by all instances. Read it only once
	/// safeAreaViewportCached_ is true.
	/// </summary>
	private static Rect safeAreaViewport_;
	private Action eventBackButtonPressed_;
	/// <summary>
	/// Whole seconds from GetSystemSeconds, stamped on each successful asset bundle config
	/// download.
	/// </summary>
	private long lastDownloadAssetBundleConfigTime_;
	/// <summary>
	/// Prevents a second unload coroutine from starting while one is still running.
	/// </summary>
	private bool isUnloadUnusedAssetsActive;

	/// <summary>
	/// Maps a controller number to the id generated for it. The dictionary is static, so
	/// GetLocalUserData returns the same id for a controller on every call, even after a new
	/// instance is created.
	/// </summary>
	protected static Dictionary<int, string> randomControllerName = new Dictionary<int, string>();

    public enum GameControllerType
	{
		TOUCH = 0,
		APPLE_TV_REMOTE = 1,
		PLAYSTATION_GAMEPAD = 2,
		XBOX_GAMEPAD = 3,
		UNKNOWN_GAMEPAD = 4
	}
	/// <summary>
	/// Time scale and volume saved by _MopubUnityPause so that resume can put back the values that
	/// applied before the pause. mopubIsPaused_ records whether those saved values are currently in
	/// force.
	/// </summary>
	protected static float mopubLastTimeScale_ = 1f;
	protected static bool mopubIsPaused_ = false;
	protected static float mopubMuteVolume_ = 1f;

	/// <summary>
	/// SetAnalyticsOptIn writes the opt-in flag and StartAnalytics reads it, clearing
	/// analyticsStarted whenever opt-in is off.
	/// </summary>
	protected static bool analyticsOptIn = false;
	protected static bool analyticsStarted = false;
	/// <summary>
	/// Maps a permission name to whether it was granted. Names that are absent read as not granted
	/// in _IsFacebookUserPermission.
	/// </summary>
	protected static Dictionary<string, bool> userFacebookPermissions_ = new Dictionary<string, bool>();
	private static string TAPJOY_ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
	private static string TAPJOY_ENABLE_LOGGING_ANDROID = "enable_logging";

	/// <summary>
	/// StringToFreeCoinsType maps config text to these values. UNKNOWN also fills the gaps that
	/// _SetFreeCoinsShowAd leaves in freeCoinsShowAd_.
	/// </summary>
	public enum FreeCoinsType
	{
		UNITY_ADS = 0,
		CHARTBOOST = 1,
		TAPJOY = 2,
		UNKNOWN = 3
	}

	/// <summary>
	/// Load state for each ad network. TapjoyFreeCoinsInitialize starts loading only from
	/// NOT_LOADED and treats SHOWING as already active.
	/// </summary>
	public enum FreeCoinsState
	{
		NOT_LOADED = 0,
		LOADING = 1,
		LOADED = 2,
		SHOWING = 3
	}
	/// <summary>
	/// Becomes true once CheckResolutionChange has stored a viewport; after that,
	/// GetSafeAreaViewportCached returns the stored value instead of recomputing it.
	/// </summary>
	private static bool safeAreaViewportCached_ = false;

	public static MassPack.DeviceLocalization GetDeviceLocalization()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetDeviceLocalization();
	}

	/// <summary>
	/// Asks Steam for the language first and falls back to Unity's system language only when Steam
	/// reports unknown. A Steam answer therefore always wins over the operating system setting.
	/// </summary>
	private MassPack.DeviceLocalization _GetDeviceLocalization()
	{
		MassPack.DeviceLocalization massPackDeviceLocalization = MassPack.DeviceLocalization.unknown;
		massPackDeviceLocalization = SteamManager.GetDeviceLocalization();
		if (massPackDeviceLocalization == MassPack.DeviceLocalization.unknown)
		{
			return MassPack.GetUnityDeviceLocalization();
		}
		return massPackDeviceLocalization;
	}

	/// <summary>
	/// Looks up Application.systemLanguage in unityLocalizationDictionary. Languages missing from
	/// the table, such as SystemLanguage.Unknown, give unknown rather than an exception.
	/// </summary>
	private static MassPack.DeviceLocalization GetUnityDeviceLocalization()
	{
		MassPack.DeviceLocalization deviceLocalization;
		if (MassPack.unityLocalizationDictionary.TryGetValue(Application.systemLanguage, out deviceLocalization))
		{
			return deviceLocalization;
		}
		return MassPack.DeviceLocalization.unknown;
	}

	/// <summary>
	/// Generic Chinese maps to chinese_simplified and Korean maps to koreana. No entry produces
	/// english_us, french_canada, portuguese_brazilian or spanish_latam, so the fallback path never
	/// returns those regional values.
	/// </summary>
	private static Dictionary<SystemLanguage, MassPack.DeviceLocalization> unityLocalizationDictionary = new Dictionary<SystemLanguage, MassPack.DeviceLocalization>
	{
		{
			SystemLanguage.Afrikaans,
			MassPack.DeviceLocalization.afrikaans
		},
		{
			SystemLanguage.Arabic,
			MassPack.DeviceLocalization.arabic
		},
		{
			SystemLanguage.Basque,
			MassPack.DeviceLocalization.basque
		},
		{
			SystemLanguage.Belarusian,
			MassPack.DeviceLocalization.belarusian
		},
		{
			SystemLanguage.Bulgarian,
			MassPack.DeviceLocalization.bulgarian
		},
		{
			SystemLanguage.Catalan,
			MassPack.DeviceLocalization.catalan
		},
		{
			SystemLanguage.ChineseSimplified,
			MassPack.DeviceLocalization.chinese_simplified
		},
		{
			SystemLanguage.ChineseTraditional,
			MassPack.DeviceLocalization.chinese_traditional
		},
		{
			SystemLanguage.Chinese,
			MassPack.DeviceLocalization.chinese_simplified
		},
		{
			SystemLanguage.Czech,
			MassPack.DeviceLocalization.czech
		},
		{
			SystemLanguage.Danish,
			MassPack.DeviceLocalization.danish
		},
		{
			SystemLanguage.Dutch,
			MassPack.DeviceLocalization.dutch
		},
		{
			SystemLanguage.English,
			MassPack.DeviceLocalization.english
		},
		{
			SystemLanguage.Estonian,
			MassPack.DeviceLocalization.estonian
		},
		{
			SystemLanguage.Faroese,
			MassPack.DeviceLocalization.faroese
		},
		{
			SystemLanguage.Finnish,
			MassPack.DeviceLocalization.finnish
		},
		{
			SystemLanguage.French,
			MassPack.DeviceLocalization.french
		},
		{
			SystemLanguage.German,
			MassPack.DeviceLocalization.german
		},
		{
			SystemLanguage.Greek,
			MassPack.DeviceLocalization.greek
		},
		{
			SystemLanguage.Hebrew,
			MassPack.DeviceLocalization.hebrew
		},
		{
			SystemLanguage.Hungarian,
			MassPack.DeviceLocalization.hungarian
		},
		{
			SystemLanguage.Icelandic,
			MassPack.DeviceLocalization.icelandic
		},
		{
			SystemLanguage.Indonesian,
			MassPack.DeviceLocalization.indonesian
		},
		{
			SystemLanguage.Italian,
			MassPack.DeviceLocalization.italian
		},
		{
			SystemLanguage.Japanese,
			MassPack.DeviceLocalization.japanese
		},
		{
			SystemLanguage.Korean,
			MassPack.DeviceLocalization.koreana
		},
		{
			SystemLanguage.Latvian,
			MassPack.DeviceLocalization.latvian
		},
		{
			SystemLanguage.Lithuanian,
			MassPack.DeviceLocalization.lithuanian
		},
		{
			SystemLanguage.Norwegian,
			MassPack.DeviceLocalization.norwegian
		},
		{
			SystemLanguage.Polish,
			MassPack.DeviceLocalization.polish
		},
		{
			SystemLanguage.Portuguese,
			MassPack.DeviceLocalization.portuguese
		},
		{
			SystemLanguage.Romanian,
			MassPack.DeviceLocalization.romanian
		},
		{
			SystemLanguage.Russian,
			MassPack.DeviceLocalization.russian
		},
		{
			SystemLanguage.SerboCroatian,
			MassPack.DeviceLocalization.serbo_croatian
		},
		{
			SystemLanguage.Slovak,
			MassPack.DeviceLocalization.slovak
		},
		{
			SystemLanguage.Slovenian,
			MassPack.DeviceLocalization.slovenian
		},
		{
			SystemLanguage.Spanish,
			MassPack.DeviceLocalization.spanish
		},
		{
			SystemLanguage.Swedish,
			MassPack.DeviceLocalization.swedish
		},
		{
			SystemLanguage.Thai,
			MassPack.DeviceLocalization.thai
		},
		{
			SystemLanguage.Turkish,
			MassPack.DeviceLocalization.turkish
		},
		{
			SystemLanguage.Ukrainian,
			MassPack.DeviceLocalization.ukrainian
		},
		{
			SystemLanguage.Vietnamese,
			MassPack.DeviceLocalization.vietnamese
		}
	};

	/// <summary>
	/// Returns TOUCH whatever controllers are connected.
	/// </summary>
	public static MassPack.GameControllerType GetCurrentGameController()
	{
		return MassPack.GameControllerType.TOUCH;
	}

	/// <summary>
	/// Members after unknown (-1) take implicit values counting up from 0, so afrikaans is 0 and
	/// english is 11. Inserting a member renumbers every member after it, which matters wherever
	/// these numbers are stored or compared as integers.
	/// </summary>
	public enum DeviceLocalization
	{
		unknown = -1,
		afrikaans,
		arabic,
		basque,
		belarusian,
		bulgarian,
		catalan,
		chinese_simplified,
		chinese_traditional,
		czech,
		danish,
		dutch,
		english,
		english_us,
		estonian,
		faroese,
		finnish,
		french,
		french_canada,
		german,
		greek,
		hebrew,
		hungarian,
		icelandic,
		indonesian,
		italian,
		japanese,
		koreana,
		latvian,
		lithuanian,
		norwegian,
		polish,
		portuguese,
		portuguese_brazilian,
		romanian,
		russian,
		serbo_croatian,
		slovak,
		slovenian,
		spanish,
		spanish_latam,
		swedish,
		thai,
		turkish,
		ukrainian,
		vietnamese
	}

	/// <summary>
	/// The id, type and platform id come from the config. SetData fills title, price, description,
	/// currency and the purchased flag later. An empty price_ is what _IAPProductsLoaded treats as
	/// not yet loaded.
	/// </summary>
	public class MassPackIAPProduct
	{
		public string id_;

		public MassPackConfig.IAPType type_;

		public string platformId_;

		public string title_;

		public string price_;

		public string description_;

		public string currencyCode_;

		public bool purchased_;

		public void SetData(string _title, string _price, string _description, string _currencyCode, bool _purchased)
		{
			title_ = _title;
			price_ = _price;
			description_ = _description;
			currencyCode_ = _currencyCode;
			purchased_ = _purchased;
		}
	}

	/// <summary>
	/// One purchase in progress or restored: the config id, the store id, and the receipt and
	/// signature that _ServerVerifyIapPurchase posts to the server.
	/// </summary>
	public class MassPackIAP
	{
		public string id_;

		public string platformId_;

		public string receipt_;

		public string signature_;
	}

	/// <summary>
	/// Result codes for the store-page calls. ShowIapProduct and ShowIapCatalog report
	/// ERROR_NOT_SUPPORTED (10).
	/// </summary>
	public class ShowIapResponse
	{
		public const int SUCCESS = 0;
		public const int ERROR_NOT_SUPPORTED = 10;
		public const int ERROR_GAME_CENTER_NOT_AVAILABLE = 20;
		public const int ERROR_IAP_ID_INVALID = 30;
		public const int ERROR_PLATFORM_METHOD_CANNOT_USE = 40;
		public const int ERROR_PLATFORM_IS_BUSY = 50;
		public const int ERROR_FULL_APP_DATA_INVALID = 60;
		public const int ERROR_PLATFORM_ERROR_CODE = 70;
	}

	/// <summary>
	/// Matches the config text exactly and case-sensitively. Any other value, null included, falls
	/// to the default branch and gives UNKNOWN.
	/// </summary>
	public static MassPack.FreeCoinsType StringToFreeCoinsType(string _text)
	{
		switch (_text)
		{
		case "UnityAds":
			return MassPack.FreeCoinsType.UNITY_ADS;
		case "Chartboost":
			return MassPack.FreeCoinsType.CHARTBOOST;
		case "Tapjoy":
			return MassPack.FreeCoinsType.TAPJOY;
		default:
			return MassPack.FreeCoinsType.UNKNOWN;
		}
	}

	/// <summary>
	/// Entry type of the list handed to the friends-scores success delegate.
	/// </summary>
	public class FacebookFriendScore
	{
		public string id_;

		public string name_;

		public long score_;
	}
	private string facebookMessageText_ = "";
	private string facebookTitleText_ = "";

	/// <summary>
	/// Reads straight from the loaded config on each call; nothing is cached here.
	/// </summary>
	public string _GetFacebookInviteTitle()
	{
		return this.massPackConfig_.GetFacebookInviteTitle();
	}

	public static string GetFacebookInviteTitle()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetFacebookInviteTitle();
	}

	public string _GetFacebookInviteMessage()
	{
		return this.massPackConfig_.GetFacebookInviteMessage();
	}

	public static string GetFacebookInviteMessage()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetFacebookInviteMessage();
	}

	/// <summary>
	/// A public field, so other code may edit or replace it. Every platform check and server form
	/// reads through this reference.
	/// </summary>
	public MassPack.DeviceData deviceData_ = new MassPack.DeviceData();
	/// <summary>
	/// The purchase that server verification reports on. StartActiveIAP and SetActiveIAPRestore
	/// replace it.
	/// </summary>
	private MassPack.MassPackIAP activeIAP_ = new MassPack.MassPackIAP();
	/// <summary>
	/// Restored purchases collected by AddActiveIAPRestore. SetActiveIAPRestore selects one of them
	/// by index.
	/// </summary>
	private List<MassPack.MassPackIAP> activeIAPRestore_ = new List<MassPack.MassPackIAP>();
	/// <summary>
	/// Indexed by ad slot position; _SetFreeCoinsShowAd pads any gaps with UNKNOWN.
	/// </summary>
	private List<MassPack.FreeCoinsType> freeCoinsShowAd_ = new List<MassPack.FreeCoinsType>();

	/// <summary>
	/// Only Unity Ads and Chartboost completions count. Tapjoy and UNKNOWN leave
	/// freeCoinsAdsWatched_ unchanged.
	/// </summary>
	private void freeCoinsAdWatched(MassPack.FreeCoinsType _type)
	{
		if (_type == MassPack.FreeCoinsType.UNITY_ADS || _type == MassPack.FreeCoinsType.CHARTBOOST)
		{
			this.freeCoinsAdsWatched_++;
		}
	}

	public static bool GetNativeReverseSubmitCancel()
	{
		return false;
	}

	/// <summary>
	/// Returns false while the Steam overlay is open, even when the Unity window has focus, so
	/// callers see the overlay as a loss of focus.
	/// </summary>
	public static bool ApplicationIsFocused()
	{
		return !SteamManager.IsOverlayShowing() && Application.isFocused;
	}

	/// <summary>
	/// Goes through InstanceOnDisable and returns null when that gives no object. The neighbouring
	/// accessors use Instance directly.
	/// </summary>
	public static MassPackConfig GetMassPackConfig()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.InstanceOnDisable;
		if (massPack != null)
		{
			return massPack.massPackConfig_;
		}
		return null;
	}

	/// <summary>
	/// Returns the live object, not a copy, so a caller's changes show up in every later platform
	/// check and server form.
	/// </summary>
	public static MassPack.DeviceData GetDeviceData()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_;
	}

	/// <summary>
	/// Exact comparison with the text set by SetActivePlatform. The Android and Amazon checks below
	/// work the same way.
	/// </summary>
	public static bool IsDevicePlatformIos()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_.Equals(DEVICE_PLATFORM_IOS);
	}

	public static bool IsDevicePlatformAndroid()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_.Equals(DEVICE_PLATFORM_ANDROID);
	}

	public static bool IsDevicePlatformAmazon()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_.Equals(DEVICE_PLATFORM_AMAZON);
	}

	/// <summary>
	/// These three version accessors read the loaded config asset directly and expect LoadConfig to
	/// have found it.
	/// </summary>
	public static string BundleVersion()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.massPackConfig_.BundleVersion;
	}

	public static string BundleVersionCode()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.massPackConfig_.BundleVersionCode;
	}

	public static string CompilationCode()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.massPackConfig_.compilationCode;
	}

	/// <summary>
	/// Unity calls Awake once, before this object's OnEnable, so every service is set up before the
	/// listeners in OnEnable attach.
	/// </summary>
	private void Awake()
	{
		this.Initialize();
	}

	private void OnDestroy()
	{
		// Clears the singleton's stored reference when this component is destroyed.
		SolvaVo.Collections.Singleton<MassPack>.instance = null;
	}

	/// <summary>
	/// LoadConfig must run first, because every later step reads massPackConfig_. SetActivePlatform
	/// must come before any service that branches on deviceData_.platform_. SetActivePlatform reads
	/// the config without a null check, so a missing config asset throws there, while most later
	/// Initialize steps check for null and skip. The IAP and free-coin steps start requests with
	/// null delegates, so their results reach no listener.
	/// </summary>
	public void Initialize()
	{
		this.LoadConfig();
		this.SetActivePlatform();
		this.SetActiveDevice();
		this.InitializeNotification();
		this.InitializeGameCenter();
		this._InitializeIAP();
		this.InitializeAnalytics();
		this.InitializeFacebook();
		this.InitializeTapjoy();
		this.InitializeFreeCoins();
		this.InitializeChartboost();
		this.InitializeMopub();
		this.InitializeCrashlytics();
		this.InitializeIcloud();
		this.InitializeAssetBundleResources();
		this._LoadDownloadAssetBundleConfigData();
	}

	/// <summary>
	/// Runs on every enable, not only the first. Tapjoy listeners are therefore removed before
	/// being added again, and notifications are cleared each time.
	/// </summary>
	private void OnEnable()
	{
		this.OnEnableTapjoy();
		this.OnEnableNotification();
		this.OnEnableIcloud();
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// Unity passes true when the app goes to the background and false when it returns. Only the
	/// return clears notifications.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		this.OnApplicationPauseNotification(pause);
		this.OnApplicationPauseIcloud(pause);
	}

	public static void ApplicationQuit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Only the six Steam and Galaxy build targets set a value. Any other build platform leaves
	/// platform_ at the DeviceData default of DevicePlatformUnknown, which makes every platform
	/// check below fail.
	/// </summary>
	private void SetActivePlatform()
	{
		switch (this.massPackConfig_.buildPlatform_)
		{
		case MassPackConfig.BuildPlatform.PC_STEAM:
			this.deviceData_.platform_ = DEVICE_PLATFORM_PC_STEAM;
			break;
		case MassPackConfig.BuildPlatform.MAC_STEAM:
			this.deviceData_.platform_ = DEVICE_PLATFORM_MAC_STEAM;
			break;
		case MassPackConfig.BuildPlatform.LINUX_STEAM:
			this.deviceData_.platform_ = DEVICE_PLATFORM_LINUX_STEAM;
			break;
		case MassPackConfig.BuildPlatform.PC_GALAXY:
			this.deviceData_.platform_ = DEVICE_PLATFORM_PC_GALAXY;
			break;
		case MassPackConfig.BuildPlatform.MAC_GALAXY:
			this.deviceData_.platform_ = DEVICE_PLATFORM_MAC_GALAXY;
			break;
		case MassPackConfig.BuildPlatform.LINUX_GALAXY:
			this.deviceData_.platform_ = DEVICE_PLATFORM_LINUX_GALAXY;
			break;
		}
	}

	/// <summary>
	/// The device type is set to DEVICE_TYPE_PC whatever the hardware. The time zone offset is
	/// taken for the current local time, so it includes any daylight saving in effect at start-up
	/// and is not refreshed later.
	/// </summary>
	private void SetActiveDevice()
	{
		this.deviceData_.uniqueId_ = SystemInfo.deviceUniqueIdentifier;
		this.deviceData_.platformName_ = Application.platform.ToString();
		this.deviceData_.model_ = SystemInfo.deviceModel;
		this.deviceData_.name_ = SystemInfo.deviceName;
		this.deviceData_.os_ = SystemInfo.operatingSystem;
		this.deviceData_.timeZone_ = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalSeconds;
		this.deviceData_.type_ = DEVICE_TYPE_PC;
	}

	/// <summary>
	/// For example, a streaming assets path of C:\Game\StreamingAssets becomes
	/// C:/Game/StreamingAssets/masspackconfig.
	/// </summary>
	public static string MassPackConfigAssetBundlePath()
	{
		return MassPack.PathCombine(Application.streamingAssetsPath, MASS_PACK_CONFIG_ASSET_BUNDLE_NAME);
	}

	public static MassPackConfig LoadMassPackConfig()
	{
		// Resources.Load returns null when nothing of that type exists at the path, and the
		// as-cast also gives null for an asset of a different type.
		return Resources.Load(MASS_PACK_CONFIG_RESOURCES_PATH, typeof(MassPackConfig)) as MassPackConfig;
	}

	private void LoadConfig()
	{
		this.massPackConfig_ = MassPack.LoadMassPackConfig();
	}

	/// <summary>
	/// Path.Combine inserts the platform separator, and replacing backslashes afterwards gives
	/// forward slashes on every platform. If path2 is rooted, Path.Combine returns path2 alone.
	/// </summary>
	public static string PathCombine(string path1, string path2)
	{
		return System.IO.Path.Combine(path1, path2).Replace('\\', '/');
	}

	/// <summary>
	/// Null and empty input come back unchanged; only non-empty text has its backslashes turned
	/// into forward slashes.
	/// </summary>
	public static string PathSanitize(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return path;
		}
		return path.Replace('\\', '/');
	}

	/// <summary>
	/// Reading Instance is the only effect of this call; DoNothing gives that read a method to
	/// call.
	/// </summary>
	public static void Initialization()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance.DoNothing();
	}

	private void DoNothing()
	{
	}

	/// <summary>
	/// Counts whole seconds on the local clock from DateTime's zero point. Integer division by
	/// 10,000,000 drops the fraction, so 25,000,000 ticks gives 2. Because the clock is local, a
	/// change of clock or time zone moves this value.
	/// </summary>
	public static long GetSystemSeconds()
	{
		return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
	}

	/// <summary>
	/// Steam starts only when the config enables the game-center service. Setting Social.Active
	/// sends Unity's Social calls, which every GameCenter* method below uses, to the Steam
	/// platform.
	/// </summary>
	private void InitializeGameCenter()
	{
		if (this.massPackConfig_ != null && this.isGameCenterAvailable())
		{
			SteamManager.Init(this.massPackConfig_.SteamId_);
			Social.Active = SteamSocialPlatform.Instance;
		}
	}

	private bool isGameCenterAvailable()
	{
		return this.massPackConfig_.isGameCenterEnabled();
	}

	public static bool CheckIsGameCenterAvailable()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance.isGameCenterAvailable();
	}

	public static bool IsGameCenterAuthenticated()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._IsGameCenterAuthenticated();
	}

	private bool _IsGameCenterAuthenticated()
	{
		// Reads Unity's Social.localUser, which reflects the platform set as Social.Active in
		// InitializeGameCenter.
		return Social.localUser.authenticated;
	}

	public static void EventGameCenterLogout()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._EventGameCenterLogout();
	}

	private void _EventGameCenterLogout()
	{
		if (this.eventGameCenterLogout_ != null)
		{
			this.eventGameCenterLogout_();
		}
	}

	public static void AddEventGameCenterLogout(Action _event)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._AddEventGameCenterLogout(_event);
	}

	/// <summary>
	/// Removing first makes registration idempotent: adding the same delegate twice leaves one
	/// subscription, and removing one that was never added does nothing.
	/// </summary>
	private void _AddEventGameCenterLogout(Action _event)
	{
		this.eventGameCenterLogout_ -= _event;
		this.eventGameCenterLogout_ += _event;
	}

	public static void RemoveEventGameCenterLogout(Action _event)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._RemoveEventGameCenterLogout(_event);
	}

	private void _RemoveEventGameCenterLogout(Action _event)
	{
		this.eventGameCenterLogout_ -= _event;
	}

	public static string GetGameCenterLeaderdoardId(string _id)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetGameCenterLeaderdoardId(_id);
	}

	/// <summary>
	/// Translates the game's logical id into the id configured for the platform. The achievement
	/// and stat lookups below work the same way.
	/// </summary>
	private string _GetGameCenterLeaderdoardId(string _id)
	{
		return this.massPackConfig_.GetGameCenterLeaderdoardId(_id);
	}

	public static string GetGameCenterAchievementId(string _id)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetGameCenterAchievementId(_id);
	}

	private string _GetGameCenterAchievementId(string _id)
	{
		return this.massPackConfig_.GetGameCenterAchievementId(_id);
	}

	public static string GetGameCenterStatId(string _id)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetGameCenterStatId(_id);
	}

	private string _GetGameCenterStatId(string _id)
	{
		return this.massPackConfig_.GetGameCenterStatId(_id);
	}

	/// <summary>
	/// Like every event field here, this one is overwritten by its public entry point, so only the
	/// latest caller's delegate is notified.
	/// </summary>
	private event Action<string, string> eventsMassPackGameCenterInitializeSuccess_;

	private void EventMassPackGameCenterInitializeSuccess(string _id, string _name)
	{
		if (this.eventsMassPackGameCenterInitializeSuccess_ != null)
		{
			this.eventsMassPackGameCenterInitializeSuccess_(_id, _name);
		}
	}

	private event Action<int> eventsMassPackGameCenterInitializeError_;

	private void EventMassPackGameCenterInitializeError(int _errorCode)
	{
		if (this.eventsMassPackGameCenterInitializeError_ != null)
		{
			this.eventsMassPackGameCenterInitializeError_(_errorCode);
		}
	}

	/// <summary>
	/// Only DEVICE_PLATFORM_PC_STEAM reaches the Steam path. Mac and Linux Steam builds, and every
	/// other platform, get error code 0 at once.
	/// </summary>
	public static void GameCenterInitialize(Action<string, string> _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackGameCenterInitializeSuccess_ = _successAction;
		massPack.eventsMassPackGameCenterInitializeError_ = _errorAction;
		if (massPack.deviceData_.platform_ == DEVICE_PLATFORM_PC_STEAM)
		{
			massPack.GameCenterInitializeSteam();
			return;
		}
		massPack.EventMassPackGameCenterInitializeError(0);
	}

	private event Action<string> eventsMassPackGameCenterShowLeaderboardSuccess_;

	private void EventMassPackGameCenterShowLeaderboardSuccess(string _id)
	{
		if (this.eventsMassPackGameCenterShowLeaderboardSuccess_ != null)
		{
			this.eventsMassPackGameCenterShowLeaderboardSuccess_(_id);
		}
	}

	private event Action<int> eventsMassPackGameCenterShowLeaderboardError_;

	private void EventMassPackGameCenterShowLeaderboardError(int _errorCode)
	{
		if (this.eventsMassPackGameCenterShowLeaderboardError_ != null)
		{
			this.eventsMassPackGameCenterShowLeaderboardError_(_errorCode);
		}
	}

	/// <summary>
	/// A null id asks for the general leaderboard view rather than a single board.
	/// </summary>
	public static void GameCenterShowLeaderboards(Action<string> _successAction = null, Action<int> _errorAction = null)
	{
		MassPack.GameCenterShowLeaderboard(null, _successAction, _errorAction);
	}

	public static void GameCenterShowLeaderboard(string _id, Action<string> _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackGameCenterShowLeaderboardSuccess_ = _successAction;
		massPack.eventsMassPackGameCenterShowLeaderboardError_ = _errorAction;
		if (massPack.deviceData_.platform_ == DEVICE_PLATFORM_PC_STEAM)
		{
			massPack.GameCenterShowLeaderboardSteam(_id);
			return;
		}
		massPack.EventMassPackGameCenterShowLeaderboardError(0);
	}

	private event Action eventsMassPackGameCenterShowAchievementsSuccess_;

	private void EventMassPackGameCenterShowAchievementsSuccess()
	{
		if (this.eventsMassPackGameCenterShowAchievementsSuccess_ != null)
		{
			this.eventsMassPackGameCenterShowAchievementsSuccess_();
		}
	}

	private event Action<int> eventsMassPackGameCenterShowAchievementsError_;

	private void EventMassPackGameCenterShowAchievementsError(int _errorCode)
	{
		if (this.eventsMassPackGameCenterShowAchievementsError_ != null)
		{
			this.eventsMassPackGameCenterShowAchievementsError_(_errorCode);
		}
	}

	public static void GameCenterShowAchievements(Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackGameCenterShowAchievementsSuccess_ = _successAction;
		massPack.eventsMassPackGameCenterShowAchievementsError_ = _errorAction;
		if (massPack.deviceData_.platform_ == DEVICE_PLATFORM_PC_STEAM)
		{
			massPack.GameCenterShowAchievementsSteam();
			return;
		}
		massPack.EventMassPackGameCenterShowAchievementsError(0);
	}

	private event Action<string, long> eventsMassPackGameCenterReportLeaderboardScoreSuccess_;

	private void EventMassPackGameCenterReportLeaderboardScoreSuccess(string _id, long _score)
	{
		if (this.eventsMassPackGameCenterReportLeaderboardScoreSuccess_ != null)
		{
			this.eventsMassPackGameCenterReportLeaderboardScoreSuccess_(_id, _score);
		}
	}

	private event Action<int> eventsMassPackGameCenterReportLeaderboardScoreError_;

	private void EventMassPackGameCenterReportLeaderboardScoreError(int _errorCode)
	{
		if (this.eventsMassPackGameCenterReportLeaderboardScoreError_ != null)
		{
			this.eventsMassPackGameCenterReportLeaderboardScoreError_(_errorCode);
		}
	}

	/// <summary>
	/// The Facebook send runs before the delegates are stored, and only for positive scores. A
	/// score of 0 or less then ends with error -1 before any platform check. For example, 0 fails,
	/// while 1 reaches Steam on PC Steam.
	/// </summary>
	public static void GameCenterReportLeaderboardScore(string _id, long _score, Action<string, long> _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		if (_score > 0L)
		{
			MassPack.FacebookSendScore(_id, _score);
		}
		massPack.eventsMassPackGameCenterReportLeaderboardScoreSuccess_ = _successAction;
		massPack.eventsMassPackGameCenterReportLeaderboardScoreError_ = _errorAction;
		if (_score <= 0L)
		{
			massPack.EventMassPackGameCenterReportLeaderboardScoreError(-1);
			return;
		}
		if (massPack.deviceData_.platform_ == DEVICE_PLATFORM_PC_STEAM)
		{
			massPack.GameCenterReportLeaderboardScoreSteam(_id, _score);
			return;
		}
		massPack.EventMassPackGameCenterReportLeaderboardScoreError(0);
	}

	private event Action<string, double> eventsMassPackGameCenterReportAchievementProgressSuccess_;

	private void EventMassPackGameCenterReportAchievementProgressSuccess(string _id, double _progress)
	{
		if (this.eventsMassPackGameCenterReportAchievementProgressSuccess_ != null)
		{
			this.eventsMassPackGameCenterReportAchievementProgressSuccess_(_id, _progress);
		}
	}

	private event Action<string, int> eventsMassPackGameCenterReportAchievementProgressError_;

	private void EventMassPackGameCenterReportAchievementProgressError(string _id, int _errorCode)
	{
		if (this.eventsMassPackGameCenterReportAchievementProgressError_ != null)
		{
			this.eventsMassPackGameCenterReportAchievementProgressError_(_id, _errorCode);
		}
	}

	/// <summary>
	/// Rejects only when neither value is positive: progress 0 with max 100 passes, while progress
	/// 0 with max 0 fails with -1. NaN fails every greater-than test, so a pair of NaN values is
	/// also rejected.
	/// </summary>
	public static void GameCenterReportAchievementProgress(string _id, double _progress, double _progressMax, Action<string, double> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackGameCenterReportAchievementProgressSuccess_ = _successAction;
		massPack.eventsMassPackGameCenterReportAchievementProgressError_ = _errorAction;
		if (!(_progress > 0d) && !(_progressMax > 0d))
		{
			massPack.EventMassPackGameCenterReportAchievementProgressError(_id, -1);
			return;
		}
		if (massPack.deviceData_.platform_ == DEVICE_PLATFORM_PC_STEAM)
		{
			massPack.GameCenterReportAchievementProgressSteam(_id, _progress, _progressMax);
			return;
		}
		massPack.EventMassPackGameCenterReportAchievementProgressError(_id, 0);
	}

	/// <summary>
	/// Unlike achievements, a stat needs a positive progress value of its own, so 0 gives error -1.
	/// </summary>
	public static void GameCenterReportStatProgress(string _id, double _progress, Action<string, double> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackGameCenterReportStatProgressSuccess_ = _successAction;
		massPack.eventsMassPackGameCenterReportStatProgressError_ = _errorAction;
		if (!(_progress > 0d))
		{
			massPack.EventMassPackGameCenterReportStatProgressError(_id, -1);
			return;
		}
		if (massPack.deviceData_.platform_ == DEVICE_PLATFORM_PC_STEAM)
		{
			massPack.GameCenterReportStatProgressSteam(_id, _progress);
			return;
		}
		massPack.EventMassPackGameCenterReportStatProgressError(_id, 0);
	}

	private event Action<string, double> eventsMassPackGameCenterReportStatProgressSuccess_;

	private void EventMassPackGameCenterReportStatProgressSuccess(string _id, double _progress)
	{
		if (this.eventsMassPackGameCenterReportStatProgressSuccess_ != null)
		{
			this.eventsMassPackGameCenterReportStatProgressSuccess_(_id, _progress);
		}
	}

	private event Action<string, int> eventsMassPackGameCenterReportStatProgressError_;

	private void EventMassPackGameCenterReportStatProgressError(string _id, int _errorCode)
	{
		if (this.eventsMassPackGameCenterReportStatProgressError_ != null)
		{
			this.eventsMassPackGameCenterReportStatProgressError_(_id, _errorCode);
		}
	}

	/// <summary>
	/// Calls SteamManager directly, with no platform or config check.
	/// </summary>
	public static void GameCenterCancelLoadScores()
	{
		SteamManager.CancelSteamDownloadScoreQueue();
	}

	/// <summary>
	/// On PC Steam, the Steam lookup is tried first with controllerId minus one. When it fails, or
	/// on any other platform, a generated id is used instead, and platformName is set to the
	/// default player name. The method returns true on both paths, so callers cannot tell a real
	/// account from a generated one by the result.
	/// </summary>
	public static bool GetLocalUserData(int controllerId, out string platformId, out string platformName)
	{
		string platform = SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_;
		if (platform == DEVICE_PLATFORM_PC_STEAM && SteamManager.GetLocalUserData(controllerId - 1, out platformId, out platformName))
		{
			return true;
		}
		if (!MassPack.randomControllerName.TryGetValue(controllerId, out platformId))
		{
			// Reseeds the shared UnityEngine.Random state from the clock. The int cast keeps the
			// low 32 bits of the seconds count, so the seed changes every second. Any other code
			// drawing from UnityEngine.Random afterwards continues from this seed.
			UnityEngine.Random.InitState((int)MassPack.GetSystemSeconds());
			// The int overload excludes the upper bound, so the number runs from 1000000 to
			// 9999998 and always has seven digits.
			int randomNumber = UnityEngine.Random.Range(1000000, 9999999);
			// The id is the fixed prefix, the number, an underscore and the controller id;
			// controller 2 with number 4821730 ends in 4821730_2.
			platformId = "_在线中文输入_" + randomNumber + "_" + controllerId;
			MassPack.randomControllerName[controllerId] = platformId;
		}
		platformName = DEFAULT_PLATFORM_USER_NAME;
		return true;
	}

	/// <summary>
	/// These four helpers do the same config lookups as the public GetGameCenter* methods and serve
	/// the Steam paths below.
	/// </summary>
	private string GetGameCenterLeaderdoardIdSteam(string _id)
	{
		return this.massPackConfig_.GetGameCenterLeaderdoardId(_id);
	}

	private string GetGameCenterAchievementIdSteam(string _id)
	{
		return this.massPackConfig_.GetGameCenterAchievementId(_id);
	}

	private string GetGameCenterStatIdSteam(string _id)
	{
		return this.massPackConfig_.GetGameCenterStatId(_id);
	}

	private MassPackConfig.StatFormat GetGameCenterStatFormatSteam(string _id)
	{
		return this.massPackConfig_.GetGameCenterStatFormat(_id);
	}

	private void GameCenterInitializeSteam()
	{
		this._GameCenterInitializeSteam();
	}

	/// <summary>
	/// The Steam paths share one scheme of error codes: -1 when the config disables the service, 10
	/// when sign-in fails or the user is not signed in, 15 when no platform id is configured for
	/// the logical id, and 20 when the platform call itself fails. The public entry points use 0
	/// for a platform that has no handler.
	/// </summary>
	private void _GameCenterInitializeSteam()
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterInitializeError(-1);
			return;
		}
		if (Social.localUser.authenticated)
		{
			this.EventMassPackGameCenterInitializeSuccess(Social.localUser.id, Social.localUser.userName);
			return;
		}
		// The initialize, leaderboard and achievements flows share gameCenterCanAuthenticate_. It
		// is set just before Authenticate and cleared by the first callback that runs, so a
		// repeated callback returns without raising anything. A second request made before the
		// first completes sets the same flag again.
		this.gameCenterCanAuthenticate_ = true;
		Social.localUser.Authenticate((bool success) =>
		{
			if (!this.gameCenterCanAuthenticate_)
			{
				return;
			}
			this.gameCenterCanAuthenticate_ = false;
			if (success)
			{
				this.EventMassPackGameCenterInitializeSuccess(Social.localUser.id, Social.localUser.userName);
			}
			else
			{
				this.EventMassPackGameCenterInitializeError(10);
			}
		});
	}

	private void GameCenterShowLeaderboardSteam(string _id)
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterShowLeaderboardError(-1);
			return;
		}
		// The id is mapped before authentication, so the success delegate receives the platform id
		// rather than the logical one. A null mapping is passed on here; the report methods reject
		// it with 15.
		_id = this.GetGameCenterLeaderdoardIdSteam(_id);
		if (Social.localUser.authenticated)
		{
			this._GameCenterShowLeaderboardSteam(_id);
			return;
		}
		this.gameCenterCanAuthenticate_ = true;
		Social.localUser.Authenticate((bool success) =>
		{
			if (!this.gameCenterCanAuthenticate_)
			{
				return;
			}
			this.gameCenterCanAuthenticate_ = false;
			if (success)
			{
				this._GameCenterShowLeaderboardSteam(_id);
			}
			else
			{
				this.EventMassPackGameCenterShowLeaderboardError(10);
			}
		});
	}

	/// <summary>
	/// Success is raised before the UI opens, so it means the request was handed to the Social API,
	/// not that the user saw the board.
	/// </summary>
	private void _GameCenterShowLeaderboardSteam(string _id)
	{
		this.EventMassPackGameCenterShowLeaderboardSuccess(_id);
		Social.ShowLeaderboardUI();
	}

	private void GameCenterShowAchievementsSteam()
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterShowAchievementsError(-1);
			return;
		}
		if (Social.localUser.authenticated)
		{
			this._GameCenterShowAchievementsSteam();
			return;
		}
		this.gameCenterCanAuthenticate_ = true;
		Social.localUser.Authenticate((bool success) =>
		{
			if (!this.gameCenterCanAuthenticate_)
			{
				return;
			}
			this.gameCenterCanAuthenticate_ = false;
			if (success)
			{
				this._GameCenterShowAchievementsSteam();
			}
			else
			{
				this.EventMassPackGameCenterShowAchievementsError(10);
			}
		});
	}

	private void _GameCenterShowAchievementsSteam()
	{
		this.EventMassPackGameCenterShowAchievementsSuccess();
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Unlike the show methods, reporting does not start a sign-in: a user who is not signed in
	/// gets error 10 at once.
	/// </summary>
	private void GameCenterReportLeaderboardScoreSteam(string _id, long _score)
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterReportLeaderboardScoreError(-1);
			return;
		}
		_id = this.GetGameCenterLeaderdoardIdSteam(_id);
		// The config has no platform id for this logical id, so nothing is sent to Steam.
		if (_id == null)
		{
			this.EventMassPackGameCenterReportLeaderboardScoreError(15);
			return;
		}
		if (Social.localUser.authenticated)
		{
			this._GameCenterReportLeaderboardScoreSteam(_id, _score);
			return;
		}
		this.EventMassPackGameCenterReportLeaderboardScoreError(10);
	}

	private void _GameCenterReportLeaderboardScoreSteam(string _id, long _score)
	{
		// The callback captures the mapped id and the score, so the success delegate receives the
		// platform id together with the value that was sent.
		Social.ReportScore(_score, _id, (bool success) =>
		{
			if (success)
			{
				this.EventMassPackGameCenterReportLeaderboardScoreSuccess(_id, _score);
			}
			else
			{
				this.EventMassPackGameCenterReportLeaderboardScoreError(20);
			}
		});
	}

	/// <summary>
	/// This overload reports through Unity's Social.ReportProgress with a single value.
	/// GameCenterReportAchievementProgress calls the three-argument overload below, which also
	/// sends the maximum.
	/// </summary>
	private void GameCenterReportAchievementProgressSteam(string _id, double _progress)
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterReportAchievementProgressError(_id, -1);
			return;
		}
		_id = this.GetGameCenterAchievementIdSteam(_id);
		if (_id == null)
		{
			this.EventMassPackGameCenterReportAchievementProgressError(_id, 15);
			return;
		}
		if (Social.localUser.authenticated)
		{
			this._GameCenterReportAchievementProgressSteam(_id, _progress);
			return;
		}
		this.EventMassPackGameCenterReportAchievementProgressError(_id, 10);
	}

	private void _GameCenterReportAchievementProgressSteam(string _id, double _progress)
	{
		Social.ReportProgress(_id, _progress, (bool success) =>
		{
			if (success)
			{
				this.EventMassPackGameCenterReportAchievementProgressSuccess(_id, _progress);
			}
			else
			{
				this.EventMassPackGameCenterReportAchievementProgressError(_id, 20);
			}
		});
	}

	private void GameCenterReportAchievementProgressSteam(string _id, double _progress, double _progressMax)
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterReportAchievementProgressError(_id, -1);
			return;
		}
		_id = this.GetGameCenterAchievementIdSteam(_id);
		if (_id == null)
		{
			this.EventMassPackGameCenterReportAchievementProgressError(_id, 15);
			return;
		}
		if (Social.localUser.authenticated)
		{
			this._GameCenterReportAchievementProgressSteam(_id, _progress, _progressMax);
			return;
		}
		this.EventMassPackGameCenterReportAchievementProgressError(_id, 10);
	}

	private void _GameCenterReportAchievementProgressSteam(string _id, double _progress, double _progressMax)
	{
		// Unity's Social.ReportProgress takes a single progress value, so the maximum is sent
		// through SteamSocialPlatform directly.
		SteamSocialPlatform.Instance.ReportProgress(_id, _progress, _progressMax, (bool success) =>
		{
			if (success)
			{
				this.EventMassPackGameCenterReportAchievementProgressSuccess(_id, _progress);
			}
			else
			{
				this.EventMassPackGameCenterReportAchievementProgressError(_id, 20);
			}
		});
	}

	private void GameCenterReportStatProgressSteam(string _id, double _progress)
	{
		if (!this.isGameCenterAvailable())
		{
			this.EventMassPackGameCenterReportStatProgressError(_id, -1);
			return;
		}
		// The format is looked up with the logical id, so it must be read before _id is replaced
		// by the platform id.
		MassPackConfig.StatFormat statFormat = this.GetGameCenterStatFormatSteam(_id);
		_id = this.GetGameCenterStatIdSteam(_id);
		if (_id == null)
		{
			this.EventMassPackGameCenterReportStatProgressError(_id, 15);
			return;
		}
		if (Social.localUser.authenticated)
		{
			this._GameCenterReportStatProgressSteam(_id, _progress, statFormat);
			return;
		}
		this.EventMassPackGameCenterReportStatProgressError(_id, 10);
	}

	private void _GameCenterReportStatProgressSteam(string _id, double _progress, MassPackConfig.StatFormat _format)
	{
		// Stats also bypass the Social API and pass the configured format along with the value.
		SteamSocialPlatform.Instance.ReportStatProgress(_id, _progress, _format, (bool success) =>
		{
			if (success)
			{
				this.EventMassPackGameCenterReportStatProgressSuccess(_id, _progress);
			}
			else
			{
				this.EventMassPackGameCenterReportStatProgressError(_id, 20);
			}
		});
	}

	private void InitializeIcloud()
	{
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformIcloud();
		}
	}

	/// <summary>
	/// Reading IcloudManager's Instance is the whole effect, and it happens only when the config
	/// enables the service.
	/// </summary>
	private void InitializePlatformIcloud()
	{
		if (this._isIcloudAvailable())
		{
			IcloudManager icloudManager = SolvaVo.Collections.Singleton<IcloudManager>.Instance;
		}
	}

	/// <summary>
	/// Subscribes to IcloudManager's static events. The handlers below pass each event on to the
	/// matching delegate stored by IcloudEnable.
	/// </summary>
	private void OnEnableIcloud()
	{
		IcloudManager.onReadFileSuccessEvent += this.IcloudManager_onReadFileSuccessEvent;
		IcloudManager.onReadFileFailureEvent += this.IcloudManager_onReadFileFailureEvent;
		IcloudManager.onWriteFileSuccessEvent += this.IcloudManager_onWriteFileSuccessEvent;
		IcloudManager.onWriteFileFailureEvent += this.IcloudManager_onWriteFileFailureEvent;
	}

	private void OnApplicationPauseIcloud(bool pause)
	{
	}

	private void IcloudManager_onReadFileSuccessEvent(string name, string text)
	{
		this.EventMassPackIcloudReadFileSuccess(name, text);
	}

	private void IcloudManager_onReadFileFailureEvent(string name, int errorCode)
	{
		this.EventMassPackIcloudReadFileError(name, errorCode);
	}

	private void IcloudManager_onWriteFileSuccessEvent(string name)
	{
		this.EventMassPackIcloudWriteFileSuccess(name);
	}

	private void IcloudManager_onWriteFileFailureEvent(string name, int errorCode)
	{
		this.EventMassPackIcloudWriteFileError(name, errorCode);
	}

	private bool _isIcloudAvailable()
	{
		return this.massPackConfig_.isIcloudEnabled();
	}

	public static bool isIcloudAvailable()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._isIcloudAvailable();
	}

	private bool _isIcloudManual()
	{
		return this.massPackConfig_.isIcloudManual();
	}

	public static bool isIcloudManual()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._isIcloudManual();
	}

	/// <summary>
	/// Short-circuits, so the native binding is not queried when the config disables the service;
	/// IcloudIsLoggedIn below does the same.
	/// </summary>
	public static bool IcloudIsSupported()
	{
		return MassPack.isIcloudAvailable() && IcloudBinding.IcloudIsSupported();
	}

	public static bool IcloudIsLoggedIn()
	{
		return MassPack.isIcloudAvailable() && IcloudBinding.IcloudIsLoggedIn();
	}

	public static void IcloudInitialize()
	{
		if (MassPack.isIcloudAvailable())
		{
			SolvaVo.Collections.Singleton<MassPack>.Instance._IcloudInitialize();
		}
	}

	private void _IcloudInitialize()
	{
		IcloudBinding.IcloudInitialize("");
	}

	/// <summary>
	/// The four delegates are stored before the binding is enabled, so any result that follows
	/// finds them in place. IcloudDisable sets them back to null.
	/// </summary>
	public static void IcloudEnable(Action<string, string> _successReadAction, Action<string, int> _errorReadAction, Action<string> _successWriteAction, Action<string, int> _errorWriteAction)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIcloudReadFileSuccess_ = _successReadAction;
		massPack.eventsMassPackIcloudReadFileError_ = _errorReadAction;
		massPack.eventsMassPackIcloudWriteFileSuccess_ = _successWriteAction;
		massPack.eventsMassPackIcloudWriteFileError_ = _errorWriteAction;
		IcloudBinding.IcloudEnable();
	}

	public static void IcloudDisable()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIcloudReadFileSuccess_ = null;
		massPack.eventsMassPackIcloudReadFileError_ = null;
		massPack.eventsMassPackIcloudWriteFileSuccess_ = null;
		massPack.eventsMassPackIcloudWriteFileError_ = null;
		IcloudBinding.IcloudDisable();
	}

	private event Action<string, string> eventsMassPackIcloudReadFileSuccess_;

	private void EventMassPackIcloudReadFileSuccess(string name, string text)
	{
		if (this.eventsMassPackIcloudReadFileSuccess_ != null)
		{
			this.eventsMassPackIcloudReadFileSuccess_(name, text);
		}
	}

	private event Action<string, int> eventsMassPackIcloudReadFileError_;

	private void EventMassPackIcloudReadFileError(string name, int _errorCode)
	{
		if (this.eventsMassPackIcloudReadFileError_ != null)
		{
			this.eventsMassPackIcloudReadFileError_(name, _errorCode);
		}
	}

	public static void IcloudReadFile(string fileName)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._IcloudReadFile(fileName);
	}

	/// <summary>
	/// When the config disables the service, the error delegate gets -1 at once. Otherwise the
	/// outcome arrives later through the IcloudManager events. _IcloudWriteFile follows the same
	/// pattern.
	/// </summary>
	private void _IcloudReadFile(string fileName)
	{
		if (!this._isIcloudAvailable())
		{
			this.EventMassPackIcloudReadFileError(fileName, -1);
			return;
		}
		IcloudBinding.IcloudReadFile(fileName);
	}

	private event Action<string> eventsMassPackIcloudWriteFileSuccess_;

	private void EventMassPackIcloudWriteFileSuccess(string name)
	{
		if (this.eventsMassPackIcloudWriteFileSuccess_ != null)
		{
			this.eventsMassPackIcloudWriteFileSuccess_(name);
		}
	}

	private event Action<string, int> eventsMassPackIcloudWriteFileError_;

	private void EventMassPackIcloudWriteFileError(string name, int _errorCode)
	{
		if (this.eventsMassPackIcloudWriteFileError_ != null)
		{
			this.eventsMassPackIcloudWriteFileError_(name, _errorCode);
		}
	}

	public static void IcloudWriteFile(string fileName, string fileText)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._IcloudWriteFile(fileName, fileText);
	}

	private void _IcloudWriteFile(string fileName, string fileText)
	{
		if (!this._isIcloudAvailable())
		{
			this.EventMassPackIcloudWriteFileError(fileName, -1);
			return;
		}
		IcloudBinding.IcloudWriteFile(fileName, fileText);
	}

	/// <summary>
	/// The list is created before the config check, so it exists even when the config asset is
	/// missing.
	/// </summary>
	private void _InitializeIAP()
	{
		this.IAPProducts_ = new List<MassPack.MassPackIAPProduct>();
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformIAP();
		}
	}

	/// <summary>
	/// Entries with a null or empty platform id are skipped, so no product in the list lacks one.
	/// The request at the end passes no delegates, so its outcome reaches nobody.
	/// </summary>
	private void InitializePlatformIAP()
	{
		foreach (MassPackConfig.IAPIds iapId in this.massPackConfig_.IAPId_)
		{
			MassPack.MassPackIAPProduct product = new MassPack.MassPackIAPProduct();
			product.id_ = iapId.id_;
			product.platformId_ = iapId.platformId_;
			product.type_ = iapId.type_;
			if (!string.IsNullOrEmpty(product.platformId_))
			{
				this.IAPProducts_.Add(product);
			}
		}
		MassPack.IAPRequestProducts(null, null);
	}

	public static void AddIapProduct(MassPackConfig.IAPIds iapId)
	{
	}

	private bool isIAPAvailable()
	{
		return this.massPackConfig_.isIAPEnabled();
	}

	private List<MassPack.MassPackIAPProduct> _GetIAPAllProducts()
	{
		return this.IAPProducts_;
	}

	public static List<MassPack.MassPackIAPProduct> GetIAPAllProducts()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetIAPAllProducts();
	}

	/// <summary>
	/// Linear search that returns the first match and null when nothing matches; with duplicate
	/// ids, later entries are never returned. The platform-id search below works the same way.
	/// </summary>
	private MassPack.MassPackIAPProduct _GetIAPProduct(string _id)
	{
		foreach (MassPack.MassPackIAPProduct product in this.IAPProducts_)
		{
			if (product.id_.Equals(_id))
			{
				return product;
			}
		}
		return null;
	}

	private MassPack.MassPackIAPProduct _GetIAPProductFromPlatformId(string _platformId)
	{
		foreach (MassPack.MassPackIAPProduct product in this.IAPProducts_)
		{
			if (product.platformId_.Equals(_platformId))
			{
				return product;
			}
		}
		return null;
	}

	public static MassPack.MassPackIAPProduct GetIAPProduct(string _id)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetIAPProduct(_id);
	}

	/// <summary>
	/// True only when every product has a non-empty price, and an empty list counts as loaded. For
	/// example, products priced 0.99 and empty give false.
	/// </summary>
	private bool _IAPProductsLoaded()
	{
		foreach (MassPack.MassPackIAPProduct product in this.IAPProducts_)
		{
			if (string.IsNullOrEmpty(product.price_))
			{
				return false;
			}
		}
		return true;
	}

	public static bool IAPProductsLoaded()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._IAPProductsLoaded();
	}

	/// <summary>
	/// Updates every product with this platform id, not just the first, unlike
	/// _GetIAPProductFromPlatformId.
	/// </summary>
	private void SetIAPProductData(string _platformId, string _title, string _price, string _description, string _currencyCode, bool _purchased)
	{
		foreach (MassPack.MassPackIAPProduct product in this.IAPProducts_)
		{
			if (product.platformId_.Equals(_platformId))
			{
				product.SetData(_title, _price, _description, _currencyCode, _purchased);
			}
		}
	}

	private void DebugPrintIAPProducts()
	{
	}

	public MassPack.MassPackIAP GetActiveIAP()
	{
		return this.activeIAP_;
	}

	private void ResetActiveIAP()
	{
		// Creates a fresh object instead of clearing fields, so references handed out earlier by
		// GetActiveIAP keep their old values.
		this.activeIAP_ = new MassPack.MassPackIAP();
	}

	/// <summary>
	/// Begins a purchase record that holds only the config id. SetActiveIAPReceipt adds the receipt
	/// and signature later, before server verification reads them.
	/// </summary>
	public void StartActiveIAP(string _id)
	{
		this.ResetActiveIAP();
		this.activeIAP_.id_ = _id;
	}

	public void SetActiveIAPReceipt(string _receipt, string _signature)
	{
		this.activeIAP_.receipt_ = _receipt;
		this.activeIAP_.signature_ = _signature;
	}

	public List<MassPack.MassPackIAP> GetActiveIAPRestore()
	{
		return this.activeIAPRestore_;
	}

	private void ResetActiveIAPRestore()
	{
		this.activeIAPRestore_ = new List<MassPack.MassPackIAP>();
	}

	/// <summary>
	/// Only the upper bound is checked, so _number must not be negative. The chosen entry becomes
	/// activeIAP_ by reference, so a receipt set through SetActiveIAPReceipt afterwards also
	/// changes that entry in the restore list.
	/// </summary>
	private bool _SetActiveIAPRestore(int _number)
	{
		if (_number >= this.activeIAPRestore_.Count)
		{
			return false;
		}
		this.activeIAP_ = this.activeIAPRestore_[_number];
		return true;
	}

	public static bool SetActiveIAPRestore(int _number)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._SetActiveIAPRestore(_number);
	}

	/// <summary>
	/// Restores with an empty or unknown platform id are dropped without notice. The stored id_ is
	/// the config id of the first product matching the platform id.
	/// </summary>
	public void AddActiveIAPRestore(string _platformId, string _receipt, string _signature)
	{
		if (string.IsNullOrEmpty(_platformId))
		{
			return;
		}
		MassPack.MassPackIAPProduct product = this._GetIAPProductFromPlatformId(_platformId);
		if (product == null)
		{
			return;
		}
		MassPack.MassPackIAP restoredIAP = new MassPack.MassPackIAP();
		restoredIAP.id_ = product.id_;
		restoredIAP.platformId_ = _platformId;
		restoredIAP.receipt_ = _receipt;
		restoredIAP.signature_ = _signature;
		this.activeIAPRestore_.Add(restoredIAP);
	}

	public void SetActiveIAPRestoreResponse(string _platformId, bool _responseSuccess, string _response)
	{
	}

	public static bool IAPAvailable()
	{
		string platform = SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_;
		return false;
	}

	public static bool IAPRestoreAvailable()
	{
		string platform = SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_;
		return false;
	}

	private event Action eventsMassPackIAPRequestProductsSuccess_;

	private void EventMassPackIAPRequestProductsSuccess()
	{
		if (this.eventsMassPackIAPRequestProductsSuccess_ != null)
		{
			this.eventsMassPackIAPRequestProductsSuccess_();
		}
	}

	private event Action<int> eventsMassPackIAPRequestProductsError_;

	private void EventMassPackIAPRequestProductsError(int _errorCode)
	{
		if (this.eventsMassPackIAPRequestProductsError_ != null)
		{
			this.eventsMassPackIAPRequestProductsError_(_errorCode);
		}
	}

	public static void IAPRequestProducts(Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack.IAPRequestProducts(false, _successAction, _errorAction);
	}

	/// <summary>
	/// A config that disables purchases gives -10. With _force false and every price present,
	/// success fires at once. Any other case past the enabled check reports 0.
	/// </summary>
	public static void IAPRequestProducts(bool _force, Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIAPRequestProductsSuccess_ = _successAction;
		massPack.eventsMassPackIAPRequestProductsError_ = _errorAction;
		if (!massPack.isIAPAvailable())
		{
			massPack.EventMassPackIAPRequestProductsError(-10);
			return;
		}
		if (!_force && massPack._IAPProductsLoaded())
		{
			massPack.EventMassPackIAPRequestProductsSuccess();
			return;
		}
		massPack.EventMassPackIAPRequestProductsError(0);
	}

	private event Action<string> eventsMassPackIAPBuyProductSuccess_;

	private void EventMassPackIAPBuyProductSuccess(string _id)
	{
		if (this.eventsMassPackIAPBuyProductSuccess_ != null)
		{
			this.eventsMassPackIAPBuyProductSuccess_(_id);
		}
	}

	private event Action<string, int> eventsMassPackIAPBuyProductError_;

	private void EventMassPackIAPBuyProductError(string _id, int _errorCode)
	{
		if (this.eventsMassPackIAPBuyProductError_ != null)
		{
			this.eventsMassPackIAPBuyProductError_(_id, _errorCode);
		}
	}

	public static void IAPBuyProductCancel()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIAPBuyProductSuccess_ = null;
		massPack.eventsMassPackIAPBuyProductError_ = null;
	}

	/// <summary>
	/// The active purchase is reset to this id before the error delegate receives 0, so a later
	/// GetActiveIAP returns this id.
	/// </summary>
	public static void IAPBuyProduct(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIAPBuyProductSuccess_ = _successAction;
		massPack.eventsMassPackIAPBuyProductError_ = _errorAction;
		massPack.StartActiveIAP(_id);
		massPack.EventMassPackIAPBuyProductError(_id, 0);
	}

	private event Action eventsMassPackIAPRestoreProductSuccess_;

	private void EventMassPackIAPRestoreProductSuccess()
	{
		if (this.eventsMassPackIAPRestoreProductSuccess_ != null)
		{
			this.eventsMassPackIAPRestoreProductSuccess_();
		}
	}

	private event Action<int> eventsMassPackIAPRestoreProductError_;

	private void EventMassPackIAPRestoreProductError(int _errorCode)
	{
		if (this.eventsMassPackIAPRestoreProductError_ != null)
		{
			this.eventsMassPackIAPRestoreProductError_(_errorCode);
		}
	}

	public static void IAPRestoreProductsCancel()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIAPRestoreProductSuccess_ = null;
		massPack.eventsMassPackIAPRestoreProductError_ = null;
	}

	public static void IAPRestoreProducts(Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackIAPRestoreProductSuccess_ = _successAction;
		massPack.eventsMassPackIAPRestoreProductError_ = _errorAction;
		massPack.EventMassPackIAPRestoreProductError(0);
	}

	/// <summary>
	/// When a delegate is given, the error delegate receives 10, which is
	/// ShowIapResponse.ERROR_NOT_SUPPORTED; the success delegate is not called. ShowIapCatalog
	/// behaves the same way.
	/// </summary>
	public static void ShowIapProduct(string iapId, Action _successAction = null, Action<int> _errorAction = null)
	{
		string platform = SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_;
		if (_errorAction != null)
		{
			_errorAction(10);
		}
	}

	public static void ShowIapCatalog(string iapId, Action _successAction = null, Action<int> _errorAction = null)
	{
		string platform = SolvaVo.Collections.Singleton<MassPack>.Instance.deviceData_.platform_;
		if (_errorAction != null)
		{
			_errorAction(10);
		}
	}

	/// <summary>
	/// Saves the time scale and volume only on the first pause, then sets both to zero; the
	/// mopubIsPaused_ guard stops a second pause from saving the zeros over them. On resume, a
	/// saved scale of 0 is replaced by 1 so the game does not stay frozen. For example, scale 0.5
	/// and volume 0.8 become 0 and 0, then 0.5 and 0.8 again.
	/// </summary>
	private static void _MopubUnityPause(bool pause)
	{
		if (pause && !MassPack.mopubIsPaused_)
		{
			MassPack.mopubLastTimeScale_ = Time.timeScale;
			Time.timeScale = 0f;
			MassPack.mopubMuteVolume_ = AudioListener.volume;
			AudioListener.volume = 0f;
			MassPack.mopubIsPaused_ = true;
			MassPack._mopubDisableUi(true);
		}
		else if (!pause && MassPack.mopubIsPaused_)
		{
			if (MassPack.mopubLastTimeScale_ == 0f)
			{
				MassPack.mopubLastTimeScale_ = 1f;
			}
			Time.timeScale = MassPack.mopubLastTimeScale_;
			AudioListener.volume = MassPack.mopubMuteVolume_;
			MassPack.mopubIsPaused_ = false;
			MassPack._mopubDisableUi(false);
		}
	}

	private static void _mopubDisableUi(bool pause)
	{
	}

	private void InitializeChartboost()
	{
	}

	private void InitializeMopub()
	{
	}

	/// <summary>
	/// Only iOS, Android and Amazon count as mobile, and every ad entry point below branches on
	/// this check.
	/// </summary>
	private static bool IsMobilePlatform(string _platform)
	{
		return _platform == DEVICE_PLATFORM_IOS || _platform == DEVICE_PLATFORM_ANDROID || _platform == DEVICE_PLATFORM_AMAZON;
	}

	private event Action eventsMassPackMopubInitializeSdkSuccess_;

	private void EventMassPackMopubInitializeSdkSuccess()
	{
		if (this.eventsMassPackMopubInitializeSdkSuccess_ != null)
		{
			this.eventsMassPackMopubInitializeSdkSuccess_();
		}
	}

	/// <summary>
	/// Success fires on both branches: directly on platforms that are not mobile, and through
	/// _MopubInitializeSdk on mobile ones.
	/// </summary>
	public static void MopubInitializeSdk(Action _successAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackMopubInitializeSdkSuccess_ = _successAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubInitializeSdk();
			return;
		}
		massPack.EventMassPackMopubInitializeSdkSuccess();
	}

	private event Action eventsMassPackMopubInitializeInterstitialAdsSuccess_;

	private void EventMassPackMopubInitializeInterstitialAdsSuccess()
	{
		if (this.eventsMassPackMopubInitializeInterstitialAdsSuccess_ != null)
		{
			this.eventsMassPackMopubInitializeInterstitialAdsSuccess_();
		}
	}

	private event Action<int> eventsMassPackMopubInitializeInterstitialAdsError_;

	private void EventMassPackMopubInitializeInterstitialAdsError(int _errorCode)
	{
		if (this.eventsMassPackMopubInitializeInterstitialAdsError_ != null)
		{
			this.eventsMassPackMopubInitializeInterstitialAdsError_(_errorCode);
		}
	}

	/// <summary>
	/// Platforms that are not mobile get 0 at once. Mobile platforms reach
	/// _MopubInitializeInterstitialAds, which reports 15. The rewarded and banner entry points
	/// below follow the same pattern.
	/// </summary>
	public static void MopubInitializeInterstitialAds(string _id = null, Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackMopubInitializeInterstitialAdsSuccess_ = _successAction;
		massPack.eventsMassPackMopubInitializeInterstitialAdsError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubInitializeInterstitialAds(_id);
			return;
		}
		massPack.EventMassPackMopubInitializeInterstitialAdsError(0);
	}

	private event Action<string> eventsMassPackShowInterstitialAdSuccess_;

	private void EventMassPackShowInterstitialAdSuccess(string _id)
	{
		if (this.eventsMassPackShowInterstitialAdSuccess_ != null)
		{
			this.eventsMassPackShowInterstitialAdSuccess_(_id);
		}
	}

	private event Action<string, int> eventsMassPackShowInterstitialAdError_;

	private void EventMassPackShowInterstitialAdError(string _id, int _errorCode)
	{
		if (this.eventsMassPackShowInterstitialAdError_ != null)
		{
			this.eventsMassPackShowInterstitialAdError_(_id, _errorCode);
		}
	}

	public static void MopubShowInterstitialAd(string _id, int _timeFromLastAdInSeconds, Action<string> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackShowInterstitialAdSuccess_ = _successAction;
		massPack.eventsMassPackShowInterstitialAdError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubShowInterstitialAd(_id, _timeFromLastAdInSeconds);
			return;
		}
		massPack.EventMassPackShowInterstitialAdError(_id, 0);
	}

	public static void MopubStartRewardedAds()
	{
	}

	private event Action<string> eventsMassPackMopubInitializeRewardedAdSuccess_;

	private void EventMassPackMopubInitializeRewardedAdSuccess(string _id)
	{
		if (this.eventsMassPackMopubInitializeRewardedAdSuccess_ != null)
		{
			this.eventsMassPackMopubInitializeRewardedAdSuccess_(_id);
		}
	}

	private event Action<string, int> eventsMassPackMopubInitializeRewardedAdError_;

	private void EventMassPackMopubInitializeRewardedAdError(string _id, int _errorCode)
	{
		if (this.eventsMassPackMopubInitializeRewardedAdError_ != null)
		{
			this.eventsMassPackMopubInitializeRewardedAdError_(_id, _errorCode);
		}
	}

	public static void MopubInitializeRewardedAdCancel()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackMopubInitializeRewardedAdSuccess_ = null;
		massPack.eventsMassPackMopubInitializeRewardedAdError_ = null;
	}

	public static void MopubInitializeRewardedAds(string _id = null, Action<string> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackMopubInitializeRewardedAdSuccess_ = _successAction;
		massPack.eventsMassPackMopubInitializeRewardedAdError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubInitializeRewardedAds(_id);
			return;
		}
		massPack.EventMassPackMopubInitializeRewardedAdError(_id, 0);
	}

	private event Action<string, bool, int> eventsMassPackShowRewardedAdSuccess_;

	private void EventMassPackShowRewardedAdSuccess(string _id, bool _isReward, int _rewardAmount)
	{
		if (this.eventsMassPackShowRewardedAdSuccess_ != null)
		{
			this.eventsMassPackShowRewardedAdSuccess_(_id, _isReward, _rewardAmount);
		}
	}

	private event Action<string, int> eventsMassPackShowRewardedAdError_;

	private void EventMassPackShowRewardedAdError(string _id, int _errorCode)
	{
		if (this.eventsMassPackShowRewardedAdError_ != null)
		{
			this.eventsMassPackShowRewardedAdError_(_id, _errorCode);
		}
	}

	public static void MopubShowRewardedAdCancel()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackShowRewardedAdSuccess_ = null;
		massPack.eventsMassPackShowRewardedAdError_ = null;
	}

	public static void MopubShowRewardedAd(string _id, Action<string, bool, int> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackShowRewardedAdSuccess_ = _successAction;
		massPack.eventsMassPackShowRewardedAdError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubShowRewardedAd(_id);
			return;
		}
		massPack.EventMassPackShowRewardedAdError(_id, 0);
	}

	private event Action<string> eventsMassPackShowBannerAdSuccess_;

	private void EventMassPackShowBannerAdSuccess(string _id)
	{
		if (this.eventsMassPackShowBannerAdSuccess_ != null)
		{
			this.eventsMassPackShowBannerAdSuccess_(_id);
		}
	}

	private event Action<string, int> eventsMassPackShowBannerAdError_;

	private void EventMassPackShowBannerAdError(string _id, int _errorCode)
	{
		if (this.eventsMassPackShowBannerAdError_ != null)
		{
			this.eventsMassPackShowBannerAdError_(_id, _errorCode);
		}
	}

	public static void MopubShowBannerAd(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackShowBannerAdSuccess_ = _successAction;
		massPack.eventsMassPackShowBannerAdError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubShowBannerAd(_id);
			return;
		}
		massPack.EventMassPackShowBannerAdError(_id, 0);
	}

	private event Action<string> eventsMassPackHideBannerAdSuccess_;

	private void EventMassPackHideBannerAdSuccess(string _id)
	{
		if (this.eventsMassPackHideBannerAdSuccess_ != null)
		{
			this.eventsMassPackHideBannerAdSuccess_(_id);
		}
	}

	private event Action<string, int> eventsMassPackHideBannerAdError_;

	private void EventMassPackHideBannerAdError(string _id, int _errorCode)
	{
		if (this.eventsMassPackHideBannerAdError_ != null)
		{
			this.eventsMassPackHideBannerAdError_(_id, _errorCode);
		}
	}

	public static void MopubHideBannerAd(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackHideBannerAdSuccess_ = _successAction;
		massPack.eventsMassPackHideBannerAdError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubHideBannerAd(_id);
			return;
		}
		massPack.EventMassPackHideBannerAdError(_id, 0);
	}

	private event Action<string> eventsMassPackDestroyBannerAdSuccess_;

	private void EventMassPackDestroyBannerAdSuccess(string _id)
	{
		if (this.eventsMassPackDestroyBannerAdSuccess_ != null)
		{
			this.eventsMassPackDestroyBannerAdSuccess_(_id);
		}
	}

	private event Action<string, int> eventsMassPackDestroyBannerAdError_;

	private void EventMassPackDestroyBannerAdError(string _id, int _errorCode)
	{
		if (this.eventsMassPackDestroyBannerAdError_ != null)
		{
			this.eventsMassPackDestroyBannerAdError_(_id, _errorCode);
		}
	}

	public static void MopubDestroyBannerAd(string _id, Action<string> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackDestroyBannerAdSuccess_ = _successAction;
		massPack.eventsMassPackDestroyBannerAdError_ = _errorAction;
		if (MassPack.IsMobilePlatform(massPack.deviceData_.platform_))
		{
			massPack._MopubDestroyBannerAd(_id);
			return;
		}
		massPack.EventMassPackDestroyBannerAdError(_id, 0);
	}

	/// <summary>
	/// On mobile platforms, the handlers from here on report 15 for every ad operation except
	/// starting the SDK, which reports success.
	/// </summary>
	private void _MopubInitializeSdk()
	{
		this.EventMassPackMopubInitializeSdkSuccess();
	}

	private void _MopubInitializeInterstitialAds(string _id)
	{
		this.EventMassPackMopubInitializeInterstitialAdsError(15);
	}

	private void _MopubShowInterstitialAd(string _id, int _timeFromLastAdInSeconds)
	{
		this.EventMassPackShowInterstitialAdError(_id, 15);
	}

	private void _MopubInitializeRewardedAds(string _id)
	{
		this.EventMassPackMopubInitializeRewardedAdError(_id, 15);
	}

	private void _MopubShowRewardedAd(string _id)
	{
		this.EventMassPackShowRewardedAdError(_id, 15);
	}

	private void _MopubShowBannerAd(string _id)
	{
		this.EventMassPackShowBannerAdError(_id, 15);
	}

	private void _MopubHideBannerAd(string _id)
	{
		this.EventMassPackHideBannerAdError(_id, 15);
	}

	private void _MopubDestroyBannerAd(string _id)
	{
		this.EventMassPackDestroyBannerAdError(_id, 15);
	}

	private void InitializeFreeCoins()
	{
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformFreeCoins();
		}
	}

	private void InitializePlatformFreeCoins()
	{
		// Passes null delegates, so the start-up result reaches nobody.
		MassPack.FreeCoinsInitialize(null, null);
	}

	private bool _isFreeCoinsAvailable()
	{
		return this.massPackConfig_.isFreeCoinsEnabled();
	}

	public static bool isFreeCoinsAvailable()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._isFreeCoinsAvailable();
	}

	public static void ResetFreeCoinsShowAd()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._ResetFreeCoinsShowAd();
	}

	private void _ResetFreeCoinsShowAd()
	{
		this.freeCoinsShowAd_.Clear();
	}

	public static void SetFreeCoinsShowAd(int _position, MassPack.FreeCoinsType _type)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._SetFreeCoinsShowAd(_position, _type);
	}

	/// <summary>
	/// Negative positions are ignored. Otherwise the list grows with UNKNOWN until the index
	/// exists; for example, an empty list with position 2 and TAPJOY becomes UNKNOWN, UNKNOWN,
	/// TAPJOY. Setting a slot that already exists overwrites it in place.
	/// </summary>
	private void _SetFreeCoinsShowAd(int _position, MassPack.FreeCoinsType _type)
	{
		if (_position < 0)
		{
			return;
		}
		while (this.freeCoinsShowAd_.Count <= _position)
		{
			this.freeCoinsShowAd_.Add(MassPack.FreeCoinsType.UNKNOWN);
		}
		this.freeCoinsShowAd_[_position] = _type;
	}

	private event Action eventsMassPackFreeCoinsInitializeSuccess_;

	private void EventMassPackFreeCoinsInitializeSuccess()
	{
		if (this.eventsMassPackFreeCoinsInitializeSuccess_ != null)
		{
			this.eventsMassPackFreeCoinsInitializeSuccess_();
		}
	}

	private event Action<int> eventsMassPackFreeCoinsInitializeError_;

	private void EventMassPackFreeCoinsInitializeError(int _errorCode)
	{
		if (this.eventsMassPackFreeCoinsInitializeError_ != null)
		{
			this.eventsMassPackFreeCoinsInitializeError_(_errorCode);
		}
	}

	/// <summary>
	/// When the config enables free coins, success follows TapjoyFreeCoinsInitialize whatever that
	/// returns. Only a disabled config gives error 0.
	/// </summary>
	public static void FreeCoinsInitialize(Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFreeCoinsInitializeSuccess_ = _successAction;
		massPack.eventsMassPackFreeCoinsInitializeError_ = _errorAction;
		if (!massPack._isFreeCoinsAvailable())
		{
			massPack.EventMassPackFreeCoinsInitializeError(0);
			return;
		}
		MassPack.TapjoyFreeCoinsInitialize();
		massPack.EventMassPackFreeCoinsInitializeSuccess();
	}

	private event Action<int> eventsMassPackFreeCoinsShowSuccess_;

	private void EventMassPackFreeCoinsShowSuccess(int _coinsAdded)
	{
		if (this.eventsMassPackFreeCoinsShowSuccess_ != null)
		{
			this.eventsMassPackFreeCoinsShowSuccess_(_coinsAdded);
		}
	}

	private event Action<int> eventsMassPackFreeCoinsShowError_;

	private void EventMassPackFreeCoinsShowError(int _errorCode)
	{
		if (this.eventsMassPackFreeCoinsShowError_ != null)
		{
			this.eventsMassPackFreeCoinsShowError_(_errorCode);
		}
	}

	private event Action<int> eventsMassPackFreeCoinsShowClose_;

	private void EventMassPackFreeCoinsShowClose(int _closeCode)
	{
		if (this.eventsMassPackFreeCoinsShowClose_ != null)
		{
			this.eventsMassPackFreeCoinsShowClose_(_closeCode);
		}
	}

	public static void FreeCoinsCancel()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFreeCoinsShowSuccess_ = null;
		massPack.eventsMassPackFreeCoinsShowError_ = null;
		massPack.eventsMassPackFreeCoinsShowClose_ = null;
	}

	/// <summary>
	/// Also false on Amazon devices, even when Tapjoy is available.
	/// </summary>
	public static bool IsTapjoyFreeCoinsAvailable()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		if (!massPack.isTapjoyAvailable())
		{
			return false;
		}
		return !massPack.deviceData_.platform_.Equals(DEVICE_PLATFORM_AMAZON);
	}

	/// <summary>
	/// Error 0 is raised only when TapjoyFreeCoinsShow returns false. Success and close are left to
	/// later events.
	/// </summary>
	public static void FreeCoinsShowTapjoy(Action<int> _successAction = null, Action<int> _errorAction = null, Action<int> _closeAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFreeCoinsShowSuccess_ = _successAction;
		massPack.eventsMassPackFreeCoinsShowError_ = _errorAction;
		massPack.eventsMassPackFreeCoinsShowClose_ = _closeAction;
		bool shown = false;
		if (MassPack.TapjoyFreeCoinsShow())
		{
			shown = true;
		}
		if (!shown)
		{
			massPack.EventMassPackFreeCoinsShowError(0);
		}
	}

	private void InitializeAnalytics()
	{
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformAnalytics();
		}
	}

	private void InitializePlatformAnalytics()
	{
		MassPack.AnalyticsInitialize();
	}

	private bool isAnalyticsAvailable()
	{
		return this.massPackConfig_.isAnalyticsEnabled();
	}

	public static void AnalyticsInitialize()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance.isAnalyticsAvailable();
	}

	public static void AnalyticsTrackTransaction(string productId, decimal price, string currency, string receipt, string signature)
	{
		if (!SolvaVo.Collections.Singleton<MassPack>.Instance.isAnalyticsAvailable())
		{
			return;
		}
		MassPack.StartAnalytics();
	}

	/// <summary>
	/// Clears analyticsStarted when the user has not opted in. With opt-in on, the flag is left as
	/// it is.
	/// </summary>
	private static void StartAnalytics()
	{
		if (MassPack.analyticsStarted && !MassPack.analyticsOptIn)
		{
			MassPack.analyticsStarted = false;
		}
	}

	public static void SetAnalyticsOptIn(bool optIn)
	{
		MassPack.analyticsOptIn = optIn;
	}

	public static bool GetAnalyticsOptIn()
	{
		return MassPack.analyticsOptIn;
	}

	public static void AnalyticsTrackCustomEvent(string customEventName, IDictionary<string, object> eventData)
	{
		if (!SolvaVo.Collections.Singleton<MassPack>.Instance.isAnalyticsAvailable())
		{
			return;
		}
		MassPack.StartAnalytics();
	}

	private void InitializeNotification()
	{
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformNotification();
		}
	}

	private void InitializePlatformNotification()
	{
		// Restores the push id that SetPushNotificationId saved under the key device_push_id,
		// using an empty string when none was saved.
		this.deviceData_.pushId_ = ZalteVio.GetString("device_push_id", "");
		MassPack.NotificationRegister();
	}

	private bool isNotificationAvailable()
	{
		return this.massPackConfig_.isNotificationEnabled();
	}

	private bool isPushNotificationAvailable()
	{
		// Push notifications need notifications enabled and the local-only option off. Local
		// notifications, in the method below, need only the first.
		return this.isNotificationAvailable() && !this.massPackConfig_.isOnlyLocalNotificationEnabled();
	}

	private bool isLocalNotificationAvailable()
	{
		return this.massPackConfig_.isNotificationEnabled();
	}

	private void OnEnableNotification()
	{
		this.NotificationClearNotifiactions();
	}

	private void OnDisableNotification()
	{
	}

	private void OnApplicationPauseNotification(bool pause)
	{
		if (!pause)
		{
			this.NotificationClearNotifiactions();
		}
	}

	/// <summary>
	/// Local registration runs before push registration.
	/// </summary>
	public static void NotificationRegister()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance.LocalNotificationRegister();
		SolvaVo.Collections.Singleton<MassPack>.Instance.PushNotificationRegister();
	}

	private void NotificationClearNotifiactions()
	{
		this.PushNotificationClearNotifiactions();
		this.LocalNotificationClearNotifiactions();
	}

	private void LocalNotificationRegister()
	{
		this.isNotificationAvailable();
	}

	private void PushNotificationRegister()
	{
		this.isNotificationAvailable();
	}

	private void LocalNotificationClearNotifiactions()
	{
		this.isNotificationAvailable();
	}

	private void PushNotificationClearNotifiactions()
	{
		this.isPushNotificationAvailable();
	}

	/// <summary>
	/// Refreshes the id first. Null and empty ids both come back as an empty string, so callers
	/// never receive null.
	/// </summary>
	public static string GetPushNotificationId()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.PushNotificationIdRefresh();
		if (string.IsNullOrEmpty(massPack.deviceData_.pushId_))
		{
			return "";
		}
		return massPack.deviceData_.pushId_;
	}

	public void PushNotificationIdRefresh()
	{
		this.isPushNotificationAvailable();
	}

	/// <summary>
	/// Saves the id under the key that InitializePlatformNotification reads at the next start-up.
	/// </summary>
	public void SetPushNotificationId(string _pushId)
	{
		this.deviceData_.pushId_ = _pushId;
		ZalteVio.SetString("device_push_id", this.deviceData_.pushId_);
	}

	public static void LocalNotificationSendMessageWithId(int _id, string _message, int _seconds, string _sound = "default", int _badge = 1)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._LocalNotificationSendMessageWithId(_id, _message, _seconds, _sound, _badge);
	}

	private void _LocalNotificationSendMessageWithId(int _id, string _message, int _seconds, string _sound, int _badge)
	{
		this.isLocalNotificationAvailable();
	}

	public static void LocalNotificationCancelMessageWithId(int _id)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._LocalNotificationCancelMessageWithId(_id);
	}

	private void _LocalNotificationCancelMessageWithId(int _id)
	{
		this.isLocalNotificationAvailable();
	}

	private void InitializeFacebook()
	{
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformFacebook();
		}
	}

	private void InitializePlatformFacebook()
	{
		MassPack.FacebookInit(null, null);
	}

	public static bool isFacebookLoggedIn()
	{
		return false;
	}

	public static string FacebookUserId()
	{
		return null;
	}

	/// <summary>
	/// Returns null for a null or empty id. Otherwise it joins the id and the size type into the
	/// Graph picture address; the type defaults to normal.
	/// </summary>
	public static string FacebookGetProfilePhotoUrl(string _facebookId, string _photoType = "normal")
	{
		if (string.IsNullOrEmpty(_facebookId))
		{
			return null;
		}
		return "https://graph.facebook.com/" + _facebookId + "/picture?type=" + _photoType;
	}

	/// <summary>
	/// Sets isFacebookInitialized_, which FacebookLogout, FacebookSendScore and
	/// FacebookGetProfilePhoto check before doing anything.
	/// </summary>
	private void _FBInitCompleted()
	{
		this.isFacebookInitialized_ = true;
		this.EventMassPackFacebookInitSuccess();
	}

	private event Action eventsMassPackFacebookInitSuccess_;

	private void EventMassPackFacebookInitSuccess()
	{
		if (this.eventsMassPackFacebookInitSuccess_ != null)
		{
			this.eventsMassPackFacebookInitSuccess_();
		}
	}

	private event Action<int> eventsMassPackFacebookInitError_;

	private void EventMassPackFacebookInitError(int _errorCode)
	{
		if (this.eventsMassPackFacebookInitError_ != null)
		{
			this.eventsMassPackFacebookInitError_(_errorCode);
		}
	}

	/// <summary>
	/// Reads the config's Facebook flag, then passes 0 to the error delegate whatever the flag
	/// holds.
	/// </summary>
	public static void FacebookInit(Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFacebookInitSuccess_ = _successAction;
		massPack.eventsMassPackFacebookInitError_ = _errorAction;
		massPack.massPackConfig_.isFacebookEnabled();
		massPack.EventMassPackFacebookInitError(0);
	}

	public static string GetFacebookUserId()
	{
		bool initialized = SolvaVo.Collections.Singleton<MassPack>.Instance.isFacebookInitialized_;
		return "";
	}

	private event Action eventsMassPackFacebookLoginSuccess_;

	private void EventMassPackFacebookLoginSuccess()
	{
		if (this.eventsMassPackFacebookLoginSuccess_ != null)
		{
			this.eventsMassPackFacebookLoginSuccess_();
		}
	}

	private event Action<int> eventsMassPackFacebookLoginError_;

	private void EventMassPackFacebookLoginError(int _errorCode)
	{
		if (this.eventsMassPackFacebookLoginError_ != null)
		{
			this.eventsMassPackFacebookLoginError_(_errorCode);
		}
	}

	public static void FacebookLogin(Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFacebookLoginSuccess_ = _successAction;
		massPack.eventsMassPackFacebookLoginError_ = _errorAction;
		massPack.EventMassPackFacebookLoginError(0);
	}

	private event Action eventsMassPackFacebookLogoutSuccess_;

	private void EventMassPackFacebookLogoutSuccess()
	{
		if (this.eventsMassPackFacebookLogoutSuccess_ != null)
		{
			this.eventsMassPackFacebookLogoutSuccess_();
		}
	}

	/// <summary>
	/// Until initialization has completed, this does nothing, and the delegate is neither stored
	/// nor called.
	/// </summary>
	public static void FacebookLogout(Action _successAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		if (!massPack.isFacebookInitialized_)
		{
			return;
		}
		massPack.eventsMassPackFacebookLogoutSuccess_ = _successAction;
		massPack.EventMassPackFacebookLogoutSuccess();
	}

	/// <summary>
	/// Returns early unless Facebook is initialized and the id equals the config's
	/// FacebookScoreLeaderboardId_.
	/// </summary>
	public static void FacebookSendScore(string _id, long _score)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		if (!massPack.isFacebookInitialized_)
		{
			return;
		}
		if (!_id.Equals(massPack.massPackConfig_.FacebookScoreLeaderboardId_))
		{
			return;
		}
	}

	private event Action<List<MassPack.FacebookFriendScore>> eventsMassPackFacebookGetFriendsScoresSuccess_;

	private void EventMassPackFacebookGetFriendsScoresSuccess(List<MassPack.FacebookFriendScore> _friendScoreList)
	{
		if (this.eventsMassPackFacebookGetFriendsScoresSuccess_ != null)
		{
			this.eventsMassPackFacebookGetFriendsScoresSuccess_(_friendScoreList);
		}
	}

	private event Action<int> eventsMassPackFacebookGetFriendsScoresError_;

	private void EventMassPackFacebookGetFriendsScoresError(int _errorCode)
	{
		if (this.eventsMassPackFacebookGetFriendsScoresError_ != null)
		{
			this.eventsMassPackFacebookGetFriendsScoresError_(_errorCode);
		}
	}

	public static void FacebookGetFriendsScores(Action<List<MassPack.FacebookFriendScore>> _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFacebookGetFriendsScoresSuccess_ = _successAction;
		massPack.eventsMassPackFacebookGetFriendsScoresError_ = _errorAction;
		massPack.EventMassPackFacebookGetFriendsScoresError(0);
	}

	private event Action eventsMassPackFacebookInviteSuccess_;

	private void EventMassPackFacebookInviteSuccess()
	{
		if (this.eventsMassPackFacebookInviteSuccess_ != null)
		{
			this.eventsMassPackFacebookInviteSuccess_();
		}
	}

	private event Action<int> eventsMassPackFacebookInviteError_;

	private void EventMassPackFacebookInviteError(int _errorCode)
	{
		if (this.eventsMassPackFacebookInviteError_ != null)
		{
			this.eventsMassPackFacebookInviteError_(_errorCode);
		}
	}

	public static void FacebookInvite(string _title, string _message, Action _successAction = null, Action<int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFacebookInviteSuccess_ = _successAction;
		massPack.eventsMassPackFacebookInviteError_ = _errorAction;
		massPack.EventMassPackFacebookInviteError(0);
	}

	private event Action<string, Texture> eventsMassPackFacebookGetProfilePhotoSuccess_;

	private void EventMassPackFacebookGetProfilePhotoSuccess(string _id, Texture _photo)
	{
		if (this.eventsMassPackFacebookGetProfilePhotoSuccess_ != null)
		{
			this.eventsMassPackFacebookGetProfilePhotoSuccess_(_id, _photo);
		}
	}

	private event Action<string, int> eventsMassPackFacebookGetProfilePhotoError_;

	private void EventMassPackFacebookGetProfilePhotoError(string _id, int _errorCode)
	{
		if (this.eventsMassPackFacebookGetProfilePhotoError_ != null)
		{
			this.eventsMassPackFacebookGetProfilePhotoError_(_id, _errorCode);
		}
	}

	public static void FacebookGetProfilePhoto(string _id, Action<string, Texture> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackFacebookGetProfilePhotoSuccess_ = _successAction;
		massPack.eventsMassPackFacebookGetProfilePhotoError_ = _errorAction;
		if (!massPack.isFacebookInitialized_)
		{
			massPack.EventMassPackFacebookGetProfilePhotoError(_id, 0);
			return;
		}
		massPack._FacebookGetProfilePhoto(_id);
	}

	/// <summary>
	/// The id travels with the request, so the result handler can report which photo finished. An
	/// empty address, which comes only from an empty id, is reported as error 0 without any
	/// request.
	/// </summary>
	private void _FacebookGetProfilePhoto(string _id)
	{
		string photoUrl = MassPack.FacebookGetProfilePhotoUrl(_id, "normal");
		if (string.IsNullOrEmpty(photoUrl))
		{
			this.EventMassPackFacebookGetProfilePhotoError(_id, 0);
			return;
		}
		base.StartCoroutine(MassUtils.WaitForRequest(photoUrl, new MassUtils.DelegateWwwResult(this._FacebookGetProfilePhotoResult), _id));
	}

	/// <summary>
	/// Error text from the request gives 10, a texture gives success, and a response with neither
	/// gives 20.
	/// </summary>
	private void _FacebookGetProfilePhotoResult(WwwResult _result, string _id)
	{
		if (!string.IsNullOrEmpty(_result.Error))
		{
			this.EventMassPackFacebookGetProfilePhotoError(_id, 10);
			return;
		}
		if (_result.Texture != null)
		{
			this.EventMassPackFacebookGetProfilePhotoSuccess(_id, _result.Texture);
			return;
		}
		this.EventMassPackFacebookGetProfilePhotoError(_id, 20);
	}

	public static bool IsFacebookUserPermission(string _permission)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._IsFacebookUserPermission(_permission);
	}

	private bool _IsFacebookUserPermission(string _permission)
	{
		bool granted;
		if (MassPack.userFacebookPermissions_.TryGetValue(_permission, out granted))
		{
			return granted;
		}
		return false;
	}

	public static void GetFacebookUserPermissions()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._GetFacebookUserPermissions();
	}

	private void _GetFacebookUserPermissions()
	{
	}

	private void InitializeTapjoy()
	{
	}

	private bool isTapjoyAvailable()
	{
		return false;
	}

	/// <summary>
	/// Leaves the listeners untouched while Tapjoy is unavailable.
	/// </summary>
	private void OnEnableTapjoy()
	{
		if (!this.isTapjoyAvailable())
		{
			return;
		}
		this.RemoveTapjoyListeners();
		this.AddTapjoyListeners();
	}

	private void OnDisableTapjoy()
	{
		if (!this.isTapjoyAvailable())
		{
			return;
		}
		this.RemoveTapjoyListeners();
	}

	private void AddTapjoyListeners()
	{
	}

	private void RemoveTapjoyListeners()
	{
	}

	/// <summary>
	/// Returns false when Tapjoy is unavailable. From NOT_LOADED it starts Tapjoy and returns true,
	/// SHOWING also returns true, and LOADING or LOADED return false.
	/// </summary>
	public static bool TapjoyFreeCoinsInitialize()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		if (!massPack.isTapjoyAvailable())
		{
			return false;
		}
		switch (massPack.tapjoyFreeCoinsState_)
		{
		case MassPack.FreeCoinsState.NOT_LOADED:
			massPack.InitializeTapjoy();
			return true;
		case MassPack.FreeCoinsState.SHOWING:
			return true;
		default:
			return false;
		}
	}

	public static bool TapjoyFreeCoinsShow()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance.isTapjoyAvailable();
		return false;
	}

	private void _TapjoyPayPerEngagmentAction(string _actionId)
	{
		this.isTapjoyAvailable();
	}

	public static void PayPerEngagmentAction(string _actionId)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._TapjoyPayPerEngagmentAction(_actionId);
	}

	/// <summary>
	/// Keeps the IPv4 address of the last Wi-Fi interface that is up, so when there are several,
	/// the last one listed wins. Wired interfaces are skipped, and an empty string comes back when
	/// no such address exists.
	/// </summary>
	public static string GetIpv4()
	{
		string address = "";
		foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
		{
			if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Wireless80211 || networkInterface.OperationalStatus != OperationalStatus.Up)
			{
				continue;
			}
			foreach (UnicastIPAddressInformation addressInformation in networkInterface.GetIPProperties().UnicastAddresses)
			{
				if (addressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
				{
					address = addressInformation.Address.ToString();
				}
			}
		}
		return address;
	}

	/// <summary>
	/// Returns the first IPv4 address that the host name resolves to, or null when there is none.
	/// </summary>
	private static string GetIpv4Mobile()
	{
		foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
		{
			if (address.AddressFamily == AddressFamily.InterNetwork)
			{
				return address.ToString();
			}
		}
		return null;
	}

	/// <summary>
	/// Both connection checks compare GetIpv4 with the loopback text. An empty result also differs
	/// from that text, so the comparison passes in that case too.
	/// </summary>
	public static bool IsInternetConnection()
	{
		return NetworkInterface.GetIsNetworkAvailable() && MassPack.GetIpv4() != "127.0.0.1";
	}

	public static bool IsWifiInternetConnection()
	{
		return MassPack.GetIpv4() != "127.0.0.1";
	}

	private void InitializeCrashlytics()
	{
		if (this.massPackConfig_ != null)
		{
			this.InitializePlatformCrashlytics();
		}
	}

	private void InitializePlatformCrashlytics()
	{
		MassPack.CrashlyticsInitialize();
	}

	private bool isCrashlyticsAvailable()
	{
		return this.massPackConfig_.isCrashlyticsEnabled();
	}

	private static void CrashlyticsInitialize()
	{
	}

	public static void CrashlyticsCrash()
	{
	}

	public static string GetServerGameName()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetServerGameName();
	}

	private string _GetServerGameName()
	{
		return this.massPackConfig_.serverGameName_;
	}

	public static string GetServerGameVersion()
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetServerGameVersion();
	}

	private string _GetServerGameVersion()
	{
		return this.massPackConfig_.serverGameVersion_;
	}

	public static string GetCustomString(string id)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._GetCustomString(id);
	}

	private string _GetCustomString(string id)
	{
		return this.massPackConfig_.GetCustomString(id);
	}

	private event Action<string> eventsMassPackServerVerifyIapPurchaseSuccess_;

	private void EventMassPackServerVerifyIapPurchaseSuccess(string _id)
	{
		if (this.eventsMassPackServerVerifyIapPurchaseSuccess_ != null)
		{
			this.eventsMassPackServerVerifyIapPurchaseSuccess_(_id);
		}
	}

	private event Action<string, int, string> eventsMassPackServerVerifyIapPurchaseError_;

	private void EventMassPackServerVerifyIapPurchaseError(string _id, int _errorCode, string _errorText)
	{
		if (this.eventsMassPackServerVerifyIapPurchaseError_ != null)
		{
			this.eventsMassPackServerVerifyIapPurchaseError_(_id, _errorCode, _errorText);
		}
	}

	public static void ServerVerifyIapPurchaseCancel()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackServerVerifyIapPurchaseSuccess_ = null;
		massPack.eventsMassPackServerVerifyIapPurchaseError_ = null;
	}

	/// <summary>
	/// Always returns true. The outcome arrives through the delegates after the request, or at once
	/// with error 0 when no URL is configured.
	/// </summary>
	public static bool ServerVerifyIapPurchase(Action<string> _successAction = null, Action<string, int, string> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackServerVerifyIapPurchaseSuccess_ = _successAction;
		massPack.eventsMassPackServerVerifyIapPurchaseError_ = _errorAction;
		massPack._ServerVerifyIapPurchase();
		return true;
	}

	/// <summary>
	/// Each text field is added only when its value is non-empty, so missing values are left out
	/// rather than sent empty. Time zone, width and height are always sent. For example, a time
	/// zone of 3600 on a 1920 by 1080 screen adds 3600, 1920 and 1080 as text.
	/// </summary>
	public WWWForm DefaultDeviceServerDataForm()
	{
		WWWForm form = new WWWForm();
		// Refreshes the push id first, so the form carries the current value of
		// deviceData_.pushId_.
		this.PushNotificationIdRefresh();
		if (!string.IsNullOrEmpty(this.massPackConfig_.serverGameName_))
		{
			form.AddField("device_game_name", this.massPackConfig_.serverGameName_);
		}
		if (!string.IsNullOrEmpty(this.massPackConfig_.serverGameVersion_))
		{
			form.AddField("device_game_version", this.massPackConfig_.serverGameVersion_);
		}
		MassPack.DeviceData deviceData = MassPack.GetDeviceData();
		if (!string.IsNullOrEmpty(deviceData.platform_))
		{
			form.AddField("device_platform", deviceData.platform_);
		}
		if (!string.IsNullOrEmpty(deviceData.type_))
		{
			form.AddField("device_type", deviceData.type_);
		}
		if (!string.IsNullOrEmpty(deviceData.uniqueId_))
		{
			form.AddField("device_unique_id", deviceData.uniqueId_);
		}
		if (!string.IsNullOrEmpty(deviceData.pushId_))
		{
			form.AddField("device_push_id", deviceData.pushId_);
		}
		if (!string.IsNullOrEmpty(deviceData.platformName_))
		{
			form.AddField("device_platform_name", deviceData.platformName_);
		}
		if (!string.IsNullOrEmpty(deviceData.model_))
		{
			form.AddField("device_model", deviceData.model_);
		}
		if (!string.IsNullOrEmpty(deviceData.name_))
		{
			form.AddField("device_name", deviceData.name_);
		}
		if (!string.IsNullOrEmpty(deviceData.os_))
		{
			form.AddField("device_os", deviceData.os_);
		}
		form.AddField("device_time_zone", deviceData.timeZone_.ToString());
		form.AddField("device_width", Screen.width.ToString());
		form.AddField("device_height", Screen.height.ToString());
		return form;
	}

	/// <summary>
	/// The id, receipt and signature come from activeIAP_, so StartActiveIAP and
	/// SetActiveIAPReceipt, or SetActiveIAPRestore, must run before this.
	/// </summary>
	private void _ServerVerifyIapPurchase()
	{
		MassPack.MassPackIAP activeIAP = this.GetActiveIAP();
		string verifyUrl = this.massPackConfig_.serverVerifyIapPurchaseUrl_;
		if (string.IsNullOrEmpty(verifyUrl))
		{
			this.EventMassPackServerVerifyIapPurchaseError(activeIAP.id_, 0, "Invalid Url");
			return;
		}
		WWWForm form = this.DefaultDeviceServerDataForm();
		if (!string.IsNullOrEmpty(activeIAP.id_))
		{
			form.AddField("iap_id", activeIAP.id_);
		}
		if (!string.IsNullOrEmpty(activeIAP.receipt_))
		{
			form.AddField("iap_receipt", activeIAP.receipt_);
		}
		if (!string.IsNullOrEmpty(activeIAP.signature_))
		{
			form.AddField("iap_signature", activeIAP.signature_);
		}
		base.StartCoroutine(MassUtils.WaitForRequest(verifyUrl, form, new MassUtils.DelegateWwwResult(this._ServerVerifyIapPurchaseResult), (string)null));
	}

	/// <summary>
	/// Reads activeIAP_ again when the response arrives, so a purchase started in the meantime
	/// changes the id reported. A transport error gives 10 with its text, and a parsed body without
	/// a purchase entry gives 20 with the raw body.
	/// </summary>
	private void _ServerVerifyIapPurchaseResult(WwwResult _result, string _connectionId)
	{
		MassPack.MassPackIAP activeIAP = this.GetActiveIAP();
		if (!string.IsNullOrEmpty(_result.Error))
		{
			this.EventMassPackServerVerifyIapPurchaseError(activeIAP.id_, 10, _result.Error);
			return;
		}
		Dictionary<string, object> response = MassUtilsCollection.MiniJSON.Json.Deserialize(_result.Text) as Dictionary<string, object>;
		if (this._ParseVerifyIapPurchaseServerData(response))
		{
			this.EventMassPackServerVerifyIapPurchaseSuccess(activeIAP.id_);
			return;
		}
		this.EventMassPackServerVerifyIapPurchaseError(activeIAP.id_, 20, _result.Text);
	}

	/// <summary>
	/// Success depends only on a purchase entry being present in the parsed object; its contents
	/// are not examined.
	/// </summary>
	private bool _ParseVerifyIapPurchaseServerData(Dictionary<string, object> _dictionary)
	{
		return MassUtils.GetObjectFromDictionary(_dictionary, "purchase") != null;
	}

	public static bool CanDisplayStoreProductInApp(string _id)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._CanDisplayStoreProductInApp(_id);
	}

	private bool _CanDisplayStoreProductInApp(string _id)
	{
		return false;
	}

	public static void DisplayStoreProductInApp(string _id)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._DisplayStoreProductInApp(_id);
	}

	private void _DisplayStoreProductInApp(string _id)
	{
	}

	public static void ShowRateUs()
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._ShowRateUs();
	}

	private void _ShowRateUs()
	{
		this._ShowRateUs(this.massPackConfig_.GetRateUsId());
	}

	public static void ShowRateUs(string _id)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._ShowRateUs(_id);
	}

	/// <summary>
	/// Opens the store page only when _CanDisplayStoreProductInApp allows it, and in this class
	/// that returns false.
	/// </summary>
	private void _ShowRateUs(string _id)
	{
		if (this._CanDisplayStoreProductInApp(_id))
		{
			this._DisplayStoreProductInApp(_id);
		}
	}

	private void EventResolutionChange()
	{
		if (this.eventsResolutionChange_ != null)
		{
			this.eventsResolutionChange_();
		}
	}

	public static void AddEventResolutionChange(Action _action)
	{
		SolvaVo.Collections.Singleton<MassPack>.Instance._AddEventResolutionChange(_action);
	}

	private void _AddEventResolutionChange(Action _action)
	{
		this.eventsResolutionChange_ -= _action;
		this.eventsResolutionChange_ += _action;
	}

	public static void RemoveEventResolutionChange(Action _action)
	{
		// Checks the result of InstanceOnDisable for null, so listeners can unregister even when
		// it gives no object.
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.InstanceOnDisable;
		if (massPack != null)
		{
			massPack._RemoveEventResolutionChange(_action);
		}
	}

	private void _RemoveEventResolutionChange(Action _action)
	{
		this.eventsResolutionChange_ -= _action;
	}

	/// <summary>
	/// Runs every frame from Update. A change of width, height or full-screen mode stores the new
	/// values, recomputes the viewport and raises the event. Otherwise only the safe area is
	/// compared, which catches insets that move while the size stays the same. Either way, at most
	/// one event fires per frame.
	/// </summary>
	private void CheckResolutionChange()
	{
		if (this.screenWidth_ != Screen.width || this.screenHeight_ != Screen.height || this.screenIsFullscreenMode_ != Screen.fullScreenMode)
		{
			this.screenWidth_ = Screen.width;
			this.screenHeight_ = Screen.height;
			this.screenIsFullscreenMode_ = Screen.fullScreenMode;
			MassPack.safeAreaViewport_ = MassPack.GetSafeAreaViewport();
			MassPack.safeAreaViewportCached_ = true;
			this.EventResolutionChange();
			return;
		}
		Rect viewport = MassPack.GetSafeAreaViewport();
		// Exact float comparison, so any recomputed value that differs at all counts as a change.
		if (MassPack.safeAreaViewport_.x != viewport.x || MassPack.safeAreaViewport_.y != viewport.y || MassPack.safeAreaViewport_.width != viewport.width || MassPack.safeAreaViewport_.height != viewport.height)
		{
			MassPack.safeAreaViewport_ = viewport;
			MassPack.safeAreaViewportCached_ = true;
			this.EventResolutionChange();
		}
	}

	/// <summary>
	/// Unity calls Update once per frame while the component is enabled, so resolution events stop
	/// while it is disabled.
	/// </summary>
	private void Update()
	{
		this.CheckResolutionChange();
	}

	public void EventBackButtonPressed()
	{
		if (this.eventBackButtonPressed_ != null)
		{
			this.eventBackButtonPressed_();
		}
	}

	/// <summary>
	/// Removing before adding keeps a listener from being registered twice.
	/// </summary>
	public void AddBackButtonPressedListener(Action _eventBackButtonPressed)
	{
		this.RemoveBackButtonPressedListener(_eventBackButtonPressed);
		this.eventBackButtonPressed_ += _eventBackButtonPressed;
	}

	public void RemoveBackButtonPressedListener(Action _eventBackButtonPressed)
	{
		this.eventBackButtonPressed_ -= _eventBackButtonPressed;
	}

	public void showNativeAlertDialog(string _title, string _text, string _buttonOkText, Action _nativeButtonDialogOk, string _buttonCancelText, Action _nativeButtonDialogCancel)
	{
	}

	private void InitializeAssetBundleResources()
	{
	}

	private event Action eventsMassPackResourcesPreloadSuccess_;

	/// <summary>
	/// Progress 1 is always reported before success, so a progress listener also sees completion
	/// when loading finishes at once.
	/// </summary>
	private void EventMassPackResourcesPreloadSuccess()
	{
		this.EventMassPackResourcesPreloadProgress(1f);
		if (this.eventsMassPackResourcesPreloadSuccess_ != null)
		{
			this.eventsMassPackResourcesPreloadSuccess_();
		}
	}

	private event Action<int> eventsMassPackResourcesPreloadError_;

	private void EventMassPackResourcesPreloadError(int _errorCode)
	{
		if (this.eventsMassPackResourcesPreloadError_ != null)
		{
			this.eventsMassPackResourcesPreloadError_(_errorCode);
		}
	}

	private event Action<float> eventsMassPackResourcesPreloadProgress_;

	private void EventMassPackResourcesPreloadProgress(float _progress)
	{
		if (this.eventsMassPackResourcesPreloadProgress_ != null)
		{
			this.eventsMassPackResourcesPreloadProgress_(_progress);
		}
	}

	public static void CancelResourcesPreload()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackResourcesPreloadSuccess_ = null;
		massPack.eventsMassPackResourcesPreloadError_ = null;
		massPack.eventsMassPackResourcesPreloadProgress_ = null;
	}

	public static void ResourcesPreload(Action _successAction = null, Action<int> _errorAction = null, Action<float> _progressAction = null)
	{
		MassPack.ResourcesPreload((List<string>)null, _successAction, _errorAction, _progressAction);
	}

	/// <summary>
	/// Stores the three delegates, then reports progress 1 and success before returning.
	/// </summary>
	public static void ResourcesPreload(List<string> _resourcesList, Action _successAction = null, Action<int> _errorAction = null, Action<float> _progressAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackResourcesPreloadSuccess_ = _successAction;
		massPack.eventsMassPackResourcesPreloadError_ = _errorAction;
		massPack.eventsMassPackResourcesPreloadProgress_ = _progressAction;
		massPack.EventMassPackResourcesPreloadSuccess();
	}

	public static void ResourcesPreloadInBackground(List<string> _resourcesList)
	{
	}

	public static bool AreResourcesPreloaded(List<string> _resourcesList)
	{
		return SolvaVo.Collections.Singleton<MassPack>.Instance._AreResourcesPreloaded(_resourcesList);
	}

	private bool _AreResourcesPreloaded(List<string> _resourcesList)
	{
		return true;
	}

	/// <summary>
	/// Uses the base Object type, so an asset of any type at the path matches.
	/// </summary>
	public static UnityEngine.Object ResourcesLoad(string path)
	{
		return MassPack.ResourcesLoad(path, typeof(UnityEngine.Object));
	}

	/// <summary>
	/// Passes straight through to Resources.Load, which gives null when nothing matches.
	/// </summary>
	public static UnityEngine.Object ResourcesLoad(string path, Type systemTypeInstance)
	{
		return Resources.Load(path, systemTypeInstance);
	}

	private void _LoadDownloadAssetBundleConfigData()
	{
	}

	private void _SaveDownloadAssetBundleConfigData(string _objectDownloadAssetBundleConfigDataOk)
	{
	}

	private event Action eventsMassPackDownloadAssetBundleConfigSuccess_;

	/// <summary>
	/// Order of steps: progress 1, then the time stamp, then the success delegate.
	/// </summary>
	private void EventMassPackDownloadAssetBundleConfigSuccess()
	{
		this.EventMassPackDownloadAssetBundleConfigProgress(1f);
		this.lastDownloadAssetBundleConfigTime_ = MassPack.GetSystemSeconds();
		if (this.eventsMassPackDownloadAssetBundleConfigSuccess_ != null)
		{
			this.eventsMassPackDownloadAssetBundleConfigSuccess_();
		}
	}

	private event Action<int> eventsMassPackDownloadAssetBundleConfigError_;

	private void EventMassPackDownloadAssetBundleConfigError(int _errorCode)
	{
		if (this.eventsMassPackDownloadAssetBundleConfigError_ != null)
		{
			this.eventsMassPackDownloadAssetBundleConfigError_(_errorCode);
		}
	}

	private event Action<float> eventsMassPackDownloadAssetBundleConfigProgress_;

	private void EventMassPackDownloadAssetBundleConfigProgress(float _progress)
	{
		if (this.eventsMassPackDownloadAssetBundleConfigProgress_ != null)
		{
			this.eventsMassPackDownloadAssetBundleConfigProgress_(_progress);
		}
	}

	/// <summary>
	/// Stores the three delegates and reports success before returning.
	/// </summary>
	public static void DownloadAssetBundleConfig(int _timeFromLastConnectionInSeconds, Action _successAction = null, Action<int> _errorAction = null, Action<float> _progressAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackDownloadAssetBundleConfigSuccess_ = _successAction;
		massPack.eventsMassPackDownloadAssetBundleConfigError_ = _errorAction;
		massPack.eventsMassPackDownloadAssetBundleConfigProgress_ = _progressAction;
		massPack.EventMassPackDownloadAssetBundleConfigSuccess();
	}

	private event Action<string, Texture> eventsMassPackGetImageSuccess_;

	private void EventMassPackGetImageSuccess(string _id, Texture _photo)
	{
		if (this.eventsMassPackGetImageSuccess_ != null)
		{
			this.eventsMassPackGetImageSuccess_(_id, _photo);
		}
	}

	private event Action<string, int> eventsMassPackGetImageError_;

	private void EventMassPackGetImageError(string _id, int _errorCode)
	{
		if (this.eventsMassPackGetImageError_ != null)
		{
			this.eventsMassPackGetImageError_(_id, _errorCode);
		}
	}

	public static void GetImage(string _id, string _url, Action<string, Texture> _successAction = null, Action<string, int> _errorAction = null)
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.Instance;
		massPack.eventsMassPackGetImageSuccess_ = _successAction;
		massPack.eventsMassPackGetImageError_ = _errorAction;
		massPack._GetImage(_id, _url);
	}

	/// <summary>
	/// Reports error 0 without a request. _GetImageResult below maps request outcomes the same way
	/// as the profile photo handler: 10 on error text, success on a texture, 20 otherwise.
	/// </summary>
	private void _GetImage(string _id, string _url)
	{
		this.EventMassPackGetImageError(_id, 0);
	}

	private void _GetImageResult(WwwResult _result, string _id)
	{
		if (!string.IsNullOrEmpty(_result.Error))
		{
			this.EventMassPackGetImageError(_id, 10);
			return;
		}
		if (_result.Texture != null)
		{
			this.EventMassPackGetImageSuccess(_id, _result.Texture);
			return;
		}
		this.EventMassPackGetImageError(_id, 20);
	}

	/// <summary>
	/// Compares the reading exactly with SET_MOUSE_SPEED_NOT_AVAILABLE.
	/// </summary>
	public static bool isMouseSpeedSupported()
	{
		return MassPack.GetMouseSpeed() != SET_MOUSE_SPEED_NOT_AVAILABLE;
	}

	public static float GetMouseSpeed()
	{
		return BrataDor.WindowsPlatform.WindowsSystemParametersPlugin.GetMouseSpeed();
	}

	public static void SetMouseSpeed(float _mouseSpeed)
	{
		BrataDor.WindowsPlatform.WindowsSystemParametersPlugin.SetMouseSpeed(_mouseSpeed);
	}

	public static Rect GetSafeArea()
	{
		return Screen.safeArea;
	}

	/// <summary>
	/// Until CheckResolutionChange has stored a viewport, each call computes a fresh one.
	/// </summary>
	public static Rect GetSafeAreaViewportCached()
	{
		if (MassPack.safeAreaViewportCached_)
		{
			return MassPack.safeAreaViewport_;
		}
		return MassPack.GetSafeAreaViewport();
	}

	/// <summary>
	/// Divides the pixel safe area by the screen size. For example, a 1920 by 1080 screen with safe
	/// area x 0, y 40, width 1920, height 1000 gives x 0, y about 0.037, width 1 and height about
	/// 0.926.
	/// </summary>
	public static Rect GetSafeAreaViewport()
	{
		Rect safeArea = Screen.safeArea;
		float width = Screen.width;
		float height = Screen.height;
		safeArea.x /= width;
		safeArea.y /= height;
		safeArea.width /= width;
		safeArea.height /= height;
		return safeArea;
	}

	/// <summary>
	/// The null-conditional call does nothing when InstanceOnDisable gives no object.
	/// </summary>
	public static void UnloadUnusedAssets()
	{
		SolvaVo.Collections.Singleton<MassPack>.InstanceOnDisable?._UnloadUnusedAssets();
	}

	public static bool IsUnloadUnusedAssetsActive()
	{
		MassPack massPack = SolvaVo.Collections.Singleton<MassPack>.InstanceOnDisable;
		return massPack != null && massPack.isUnloadUnusedAssetsActive;
	}

	/// <summary>
	/// The flag makes repeated calls do nothing while an unload runs, and it is cleared only after
	/// the coroutine's last step.
	/// </summary>
	private void _UnloadUnusedAssets()
	{
		if (this.isUnloadUnusedAssetsActive)
		{
			return;
		}
		this.isUnloadUnusedAssetsActive = true;
		base.StartCoroutine(this._UnloadUnusedAssetsCoroutine());
	}

	/// <summary>
	/// Waits for Unity to release unreferenced assets, then collects, waits for pending finalizers
	/// and collects again, so objects released by those finalizers are reclaimed in the same pass.
	/// </summary>
	private IEnumerator _UnloadUnusedAssetsCoroutine()
	{
		yield return Resources.UnloadUnusedAssets();
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		this.isUnloadUnusedAssetsActive = false;
	}
}
