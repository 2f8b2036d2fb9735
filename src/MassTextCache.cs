/*
 * Holds integer handles for localized strings in static read-only fields. Each named pack is first
 * resolved to an ID through MassText.GetPackId, then each text key is resolved within a pack
 * through MassText.GetTextId, so callers pass stored IDs instead of looking strings up by name at
 * each use. All these lookups run once, as part of the type's static initialization, before any of
 * the fields is first read. Two helpers replace placeholder tokens in an already fetched string
 * with the localized platform names from the SYSTEM pack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;
using SFX;
using SolvaVo.Networking;

/// <summary>
/// Every member is static, so nothing here depends on creating an instance.
/// </summary>
public class MassTextCache
{
    /// <summary>
    /// These tokens are matched verbatim and case-sensitively by the helpers below. Each helper
    /// replaces only its own token, so a string that holds both tokens needs both calls.
    /// </summary>
    public const string SOCIAL_PLATFORM = "$social_platform$";
    public const string CLOUD_PLATFORM = "$cloud_platform$";

    /// <summary>
    /// Replaces every occurrence of the social-platform token with the name fetched through
    /// MassText.Text on each call. For example, "Sign in to $social_platform$" comes back with the
    /// name in place of the token, and text without the token comes back unchanged. A null text
    /// throws, because Replace is called on it.
    /// </summary>
    public static string SocialPlatformText(string text)
    {
        // SYSTEM_PACK_ID and SYSTEM_SOCIAL_PLATFORM_NAME are static fields of this class, so they
        // are already resolved by the time any call gets here.
        return text.Replace(SOCIAL_PLATFORM, MassText.Text(SYSTEM_PACK_ID, SYSTEM_SOCIAL_PLATFORM_NAME));
    }

    /// <summary>
    /// Works the same way as SocialPlatformText, but uses the cloud token and the cloud-platform
    /// name key.
    /// </summary>
    public static string CloudPlatformText(string text)
    {
        return text.Replace(CLOUD_PLATFORM, MassText.Text(SYSTEM_PACK_ID, SYSTEM_CLOUD_PLATFORM_NAME));
    }

    /// <summary>
    /// The pack IDs sit above every text ID for a reason: C# runs static field initializers in
    /// textual order. If a pack field were moved below a text field that uses it, that text lookup
    /// would read the pack field's default of 0 instead of the resolved pack.
    /// </summary>
    public static readonly int MENU_PACK_ID = MassText.GetPackId("MENU");
    public static readonly int POPUP_PACK_ID = MassText.GetPackId("POPUP");
    /// <summary>
    /// Both helpers and the whole SYSTEM section depend on this ID.
    /// </summary>
    public static readonly int SYSTEM_PACK_ID = MassText.GetPackId("SYSTEM");
    public static readonly int PARTY_PACK_ID = MassText.GetPackId("PARTY");
    public static readonly int SETTINGS_PACK_ID = MassText.GetPackId("SETTINGS");

    // MENU
    public static readonly int MENU_YES_TEXT_ID = MassText.GetTextId(MENU_PACK_ID, "YES");
    /// <summary>
    /// Each MENU entry is resolved against MENU_PACK_ID. Whatever GetTextId returns for a key the
    /// pack lacks is stored as is, because nothing here checks the result.
    /// </summary>
    public static readonly int MENU_NO_TEXT_ID = MassText.GetTextId(MENU_PACK_ID, "NO");
    public static readonly int MENU_OK_TEXT_ID = MassText.GetTextId(MENU_PACK_ID, "OK");
    public static readonly int MENU_CANCEL_TEXT_ID = MassText.GetTextId(MENU_PACK_ID, "CANCEL");
    public static readonly int MENU_SUMMARY_TEAM_EFFORT_ID = MassText.GetTextId(MENU_PACK_ID, "SUMMARY_TEAM_EFFORT");

    //  POPUP
    public static readonly int POPUP_RESTART_TITLE_ID = MassText.GetTextId(POPUP_PACK_ID, "RESTART_TITLE");
    /// <summary>
    /// Titles and bodies are resolved into separate fields, so each popup pair is two independent
    /// IDs, and adding a popup means adding both fields here.
    /// </summary>
    public static readonly int POPUP_RESTART_TEXT_ID = MassText.GetTextId(POPUP_PACK_ID, "RESTART_TEXT");
    public static readonly int POPUP_RETURN_TO_MENU_TITLE_ID = MassText.GetTextId(POPUP_PACK_ID, "RETURN_TO_MENU_TITLE");
    public static readonly int POPUP_RETURN_TO_MENU_TEXT_ID = MassText.GetTextId(POPUP_PACK_ID, "RETURN_TO_MENU_TEXT");
    public static readonly int POPUP_RESTART_LEVEL_TITLE_ID = MassText.GetTextId(POPUP_PACK_ID, "RESTART_LEVEL_TITLE");
    public static readonly int POPUP_RESTART_LEVEL_TEXT_ID = MassText.GetTextId(POPUP_PACK_ID, "RESTART_LEVEL_TEXT");
    /// <summary>
    /// This ID is resolved in the POPUP pack even though its field name lacks the POPUP_ prefix.
    /// </summary>
    public static readonly int RETURN_TO_MENU_WITH_SAVE_TEXT_ID = MassText.GetTextId(POPUP_PACK_ID, "RETURN_TO_MENU_WITH_SAVE_TEXT");
    public static readonly int POPUP_QUIT_TO_DESKTOP_TITLE_ID = MassText.GetTextId(POPUP_PACK_ID, "QUIT_TO_DESKTOP_TITLE");
    public static readonly int POPUP_QUIT_TO_DESKTOP_TEXT_ID = MassText.GetTextId(POPUP_PACK_ID, "QUIT_TO_DESKTOP_TEXT");
    public static readonly int POPUP_QUIT_TO_DESKTOP_WITH_SAVE_TEXT_ID = MassText.GetTextId(POPUP_PACK_ID, "QUIT_TO_DESKTOP_WITH_SAVE_TEXT");
    public static readonly int POPUP_NO_CONTROLLER_TITLE_ID = MassText.GetTextId(POPUP_PACK_ID, "NO_CONTROLLER_TITLE");
    public static readonly int POPUP_NO_CONTROLLER_DESCRIPTION_ID = MassText.GetTextId(POPUP_PACK_ID, "NO_CONTROLLER_DESCRIPTION");
    public static readonly int POPUP_NO_PARTY_MEMBER_TITLE_ID = MassText.GetTextId(POPUP_PACK_ID, "NO_PARTY_MEMBER_TITLE");
    public static readonly int POPUP_NO_PARTY_MEMBER_DESCRIPTION_ID = MassText.GetTextId(POPUP_PACK_ID, "NO_PARTY_MEMBER_DESCRIPTION");
    /// <summary>
    /// These last three hold text IDs like the others; only their field names drop the _ID suffix.
    /// </summary>
    public static readonly int POPUP_RETURN_TO_START_MENU = MassText.GetTextId(POPUP_PACK_ID, "RETURN_TO_START_MENU");
    public static readonly int POPUP_NO_MAIN_USER_TITLE = MassText.GetTextId(POPUP_PACK_ID, "NO_MAIN_USER_TITLE");
    public static readonly int POPUP_NO_MAIN_USER_DESCRIPTION = MassText.GetTextId(POPUP_PACK_ID, "NO_MAIN_USER_DESCRIPTION");

    //  SYSTEM
    public static readonly int SYSTEM_SOCIAL_PLATFORM_ERROR_AGE_RESTRICTION = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_ERROR_AGE_RESTRICTION");
    /// <summary>
    /// The social-platform error IDs, like every SYSTEM entry, come from the same pack as the
    /// platform names the helpers insert.
    /// </summary>
    public static readonly int SYSTEM_SOCIAL_PLATFORM_ERROR_NOT_LOGGED_IN = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_ERROR_NOT_LOGGED_IN");
    public static readonly int SYSTEM_SOCIAL_PLATFORM_ERROR_DEFAULT = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_ERROR_DEFAULT");
    public static readonly int SYSTEM_CLOUD_SAVE_NAME = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_NAME");
    public static readonly int SYSTEM_CLOUD_SAVE_TITLE = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_TITLE");
    public static readonly int SYSTEM_CONNECTING_PROGRESS = MassText.GetTextId(SYSTEM_PACK_ID, "CONNECTING_PROGRESS");
    public static readonly int SYSTEM_DOWNLOADING_PROGRESS = MassText.GetTextId(SYSTEM_PACK_ID, "DOWNLOADING_PROGRESS");
    public static readonly int SYSTEM_UPLOADING_PROGRESS = MassText.GetTextId(SYSTEM_PACK_ID, "UPLOADING_PROGRESS");
    public static readonly int SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_SUCCESS = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_SYNCHRONIZATION_SUCCESS");
    public static readonly int SYSTEM_CLOUD_FIRST_TIME_SYNCHRONIZATION = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_FIRST_TIME_SYNCHRONIZATION");
    public static readonly int SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE");
    /// <summary>
    /// These YES and NO answers are separate keys in the SYSTEM pack, not the generic MENU YES and
    /// NO IDs.
    /// </summary>
    public static readonly int SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE_YES = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE_YES");
    public static readonly int SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE_NO = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_SYNCHRONIZATION_ERROR_OVERWRITE_NO");
    public static readonly int SYSTEM_CLOUD_SAVE_SYNCHRONIZATION_ERROR_DEFAULT = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_SAVE_SYNCHRONIZATION_ERROR_DEFAULT");
    public static readonly int SOCIAL_PLATFORM_ERROR_NO_CONNECTION = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_ERROR_NO_CONNECTION");
    public static readonly int SOCIAL_PLATFORM_SIGN_IN_CHECK = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_SIGN_IN_CHECK");
    public static readonly int SOCIAL_PLATFORM_SIGN_IN_CHECK_AGAIN = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_SIGN_IN_CHECK_AGAIN");
    /// <summary>
    /// The lookup uses the key string, not the field name, so renaming this field leaves the
    /// resolved text unchanged.
    /// </summary>
    public static readonly int SOCIAL_PLATFORM_ERROR_FEATURE_BLOCKED = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_ERROR_PSN_PLUS_REQIRED");
    /// <summary>
    /// The two platform-name keys are fixed to their Steam-suffixed variants, so both helpers fill
    /// the tokens from these keys.
    /// </summary>
    public static readonly int SYSTEM_SOCIAL_PLATFORM_NAME = MassText.GetTextId(SYSTEM_PACK_ID, "SOCIAL_PLATFORM_NAME_STEAM");
    public static readonly int SYSTEM_CLOUD_PLATFORM_NAME = MassText.GetTextId(SYSTEM_PACK_ID, "CLOUD_PLATFORM_NAME_STEAM");
    public static readonly int SYSTEM_PURCHASE_SUCCESS = MassText.GetTextId(SYSTEM_PACK_ID, "PURCHASE_SUCCESS");
    public static readonly int SYSTEM_PURCHASE_FAILURE = MassText.GetTextId(SYSTEM_PACK_ID, "PURCHASE_FAILURE");
    public static readonly int SYSTEM_CONNECTING_TO_SOCIAL_PLATFORM = MassText.GetTextId(SYSTEM_PACK_ID, "CONNECTING_TO_SOCIAL_PLATFORM");
    public static readonly int SYSTEM_CHECKING_FOR_UPDATES = MassText.GetTextId(SYSTEM_PACK_ID, "CHECKING_FOR_UPDATES");
    public static readonly int SYSTEM_DOWNLOADING_UPDATES = MassText.GetTextId(SYSTEM_PACK_ID, "DOWNLOADING_UPDATES");
    public static readonly int SYSTEM_DOWNLOADING_UPDATES_FAILED = MassText.GetTextId(SYSTEM_PACK_ID, "DOWNLOADING_UPDATES_FAILED");
    public static readonly int SYSTEM_LOADING = MassText.GetTextId(SYSTEM_PACK_ID, "LOADING");
    public static readonly int SYSTEM_UPDATING_PURCHASES = MassText.GetTextId(SYSTEM_PACK_ID, "UPDATING_PURCHASES");
    public static readonly int SYSTEM_LEADERBOARD_EMPTY = MassText.GetTextId(SYSTEM_PACK_ID, "LEADERBOARD_EMPTY");
    public static readonly int SYSTEM_INITIALIZING_CONTROLLER_ERROR = MassText.GetTextId(SYSTEM_PACK_ID, "INITIALIZING_CONTROLLER_ERROR");
    public static readonly int SYSTEM_INITIALIZING_CONTROLLER_TITLE = MassText.GetTextId(SYSTEM_PACK_ID, "INITIALIZING_CONTROLLER_TITLE");

    //  PARTY

    public static readonly int PARTY_CREATE_PARTY = MassText.GetTextId(PARTY_PACK_ID, "CREATE_PARTY");
    /// <summary>
    /// The PARTY entries through PARTY_DISBANDED all resolve against PARTY_PACK_ID.
    /// </summary>
    public static readonly int PARTY_MANAGE_PARTY = MassText.GetTextId(PARTY_PACK_ID, "MANAGE_PARTY");
    public static readonly int PARTY_JOIN_PARTY = MassText.GetTextId(PARTY_PACK_ID, "JOIN_PARTY");
    public static readonly int PARTY_LEAVE_PARTY = MassText.GetTextId(PARTY_PACK_ID, "LEAVE_PARTY");
    public static readonly int PARTY_LEAVE_PARTY_POPUP = MassText.GetTextId(PARTY_PACK_ID, "LEAVE_PARTY_POPUP");
    public static readonly int PARTY_DISBAND_PARTY = MassText.GetTextId(PARTY_PACK_ID, "DISBAND_PARTY");
    public static readonly int PARTY_DISBAND_PARTY_POPUP = MassText.GetTextId(PARTY_PACK_ID, "DISBAND_PARTY_POPUP");
    public static readonly int PARTY_LEAVE_PARTY_ACTION = MassText.GetTextId(PARTY_PACK_ID, "LEAVE_PARTY_ACTION");
    public static readonly int PARTY_LEAVE_PARTY_ACTION_POPUP = MassText.GetTextId(PARTY_PACK_ID, "LEAVE_PARTY_ACTION_POPUP");
    public static readonly int PARTY_DISBAND_PARTY_ACTION = MassText.GetTextId(PARTY_PACK_ID, "DISBAND_PARTY_ACTION");
    public static readonly int PARTY_DISBAND_PARTY_ACTION_POPUP = MassText.GetTextId(PARTY_PACK_ID, "DISBAND_PARTY_ACTION_POPUP");
    public static readonly int PARTY_NO_PARTY_FOUND = MassText.GetTextId(PARTY_PACK_ID, "NO_PARTY_FOUND");
    public static readonly int PARTY_FILTER_ALL = MassText.GetTextId(PARTY_PACK_ID, "FILTER_ALL");
    public static readonly int PARTY_FILTER_LOBBY_ONLY = MassText.GetTextId(PARTY_PACK_ID, "FILTER_LOBBY_ONLY");
    public static readonly int PARTY_FILTER_PLAYING_ONLY = MassText.GetTextId(PARTY_PACK_ID, "FILTER_PLAYING_ONLY");
    public static readonly int PARTY_STATUS_IN_LOBBY = MassText.GetTextId(PARTY_PACK_ID, "PARTY_STATUS_IN_LOBBY");
    /// <summary>
    /// Error IDs for lobby and connection failures are stored the same way. Choosing which one to
    /// show is left to the callers.
    /// </summary>
    public static readonly int PARTY_ERROR_USER_ABORTED = MassText.GetTextId(PARTY_PACK_ID, "ERROR_USER_ABORTED");
    public static readonly int PARTY_ERROR_DEFAULT = MassText.GetTextId(PARTY_PACK_ID, "PARTY_ERROR_DEFAULT");
    public static readonly int PARTY_ERROR_QUEUE_IS_BUSY = MassText.GetTextId(PARTY_PACK_ID, "ERROR_QUEUE_IS_BUSY");
    public static readonly int PARTY_PLATFORM_CREATE_LOBBY_FAILED = MassText.GetTextId(PARTY_PACK_ID, "PLATFORM_CREATE_LOBBY_FAILED");
    public static readonly int PARTY_PLATFORM_REQUEST_LOBBY_LIST_FAILED = MassText.GetTextId(PARTY_PACK_ID, "PLATFORM_REQUEST_LOBBY_LIST_FAILED");
    public static readonly int PARTY_PLATFORM_JOIN_LOBBY_FAILED = MassText.GetTextId(PARTY_PACK_ID, "PLATFORM_JOIN_LOBBY_FAILED");
    public static readonly int PARTY_AUTHENTICATION_FAILED = MassText.GetTextId(PARTY_PACK_ID, "AUTHENTICATION_FAILED");
    public static readonly int PARTY_CLIENT_DISCONNECTED = MassText.GetTextId(PARTY_PACK_ID, "CLIENT_DISCONNECTED");
    public static readonly int PARTY_DISBANDED = MassText.GetTextId(PARTY_PACK_ID, "PARTY_DISBANDED");

    /// <summary>
    /// These two party-related IDs are looked up among the SETTINGS pack's keys, not the PARTY
    /// pack's.
    /// </summary>
    public static readonly int PARTY_IS_FULL = MassText.GetTextId(SETTINGS_PACK_ID, "PARTY_IS_FULL");
    public static readonly int PARTY_JOIN_FAILED = MassText.GetTextId(SETTINGS_PACK_ID, "PARTY_JOIN_FAILED");
}
