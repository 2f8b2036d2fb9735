/*
 * Integer error codes. Negative values cover connection, authentication, feature, data and
 * implementation failures. Positive values are grouped by source: 666 to 6666 for GAE, 66666 for
 * the matchmaker, 1000 to 1030 for platform login and lobby failures, and 10000 for missing user
 * platform data.
 */
namespace SolvaVo.Networking
{
    public class ErrorCode
    {
        public const int CONNECTION_FAILURE = -100;
        public const int USER_ABORTED = -110;
        public const int AUTHENTICATION_FAILED = -120;
        public const int DATA_PARSING_FAILURE = -1000;
        public const int FEATURE_BLOCKED = -125;
        public const int NETWORK_NOT_AVAILABLE = -130;
        public const int PARTY_IS_FULL = -140;
        public const int DATA_INVALID = -1010;
        public const int DOWNLOAD_DATA_ERROR = -1020;
        public const int NOT_IMPLEMENTED = -2000;
        /// <summary>
        /// At -10, this is the negative code closest to zero and sits apart from the -100 to -140
        /// connection group.
        /// </summary>
        public const int QUEUE_IS_BUSY = -10;
        public const int GAE_ERROR_CODE_DATASTORE_EXCEPTION_ERROR = 666;
        public const int GAE_ERROR_CODE_APPLICATION_NOT_VALID = 700;
        public const int GAE_ERROR_CODE_DEFAULT = 6666;
        public const int MATCHMAKER_ERROR_CODE_DEFAULT = 66666;
        public const int PLATFORM_NOT_LOGGED_IN_ERROR = 1000;
        public const int PLATFORM_CREATE_LOBBY_FAILED = 1010;
        public const int PLATFORM_REQUEST_LOBBY_LIST_FAILED = 1020;
        public const int PLATFORM_JOIN_LOBBY_FAILED = 1030;
        public const int USER_PLATFORM_DATA_NOT_AVAILABLE = 10000;
    }
}
