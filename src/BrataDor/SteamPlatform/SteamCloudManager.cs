/*
 * Serves cloud file reads and writes from Steam Remote Storage and answers each one before
 * returning, through one of IcloudManager's direct success or failure handlers. Both paths first
 * ask GetErrorCode, which needs IcloudEnable to have been called and the user to be authenticated.
 * A missing file or a failed write then adds its own error code. Text is stored as UTF-8 bytes.
 */
using System.Text;
using SolvaVo.Collections;
using Steamworks;

namespace BrataDor.SteamPlatform
{
    /// <summary>
    /// The cloud files behind IcloudBinding, kept in Steam Cloud. Each read or write reports once,
    /// at once, through IcloudManager's events, with an IcloudBinding error code on failure.
    /// </summary>
    public static class SteamCloudManager
    {
        /// <summary>
        /// False until IcloudEnable is called, so every read and write fails as disabled before
        /// then.
        /// </summary>
        static bool enabled_;

        public static bool IcloudIsSupported()
        {
            return SteamManager.Initialized;
        }

        public static bool IcloudIsLoggedIn()
        {
            return SteamManager.IsAuthenticated();
        }

        /// <summary>
        /// Steam Cloud needs no set-up beyond the Steam API itself.
        /// </summary>
        public static void IcloudInitialize(string _id)
        {
        }

        public static void IcloudEnable()
        {
            enabled_ = true;
        }

        public static void IcloudDisable()
        {
            enabled_ = false;
        }

        public static void IcloudReadFile(string fileName)
        {
            IcloudManager icloudManager = Singleton<IcloudManager>.Instance;
            int errorCode = GetErrorCode();
            // A missing file fails as no data before any buffer is made.
            if (errorCode == 0 && !SteamRemoteStorage.FileExists(fileName))
            {
                errorCode = IcloudBinding.ERROR_CODE_SERVER_NO_DATA;
            }
            if (errorCode != 0)
            {
                icloudManager.onReadFileFailureDirect(fileName, errorCode);
                return;
            }

            byte[] data = new byte[SteamRemoteStorage.GetFileSize(fileName)];
            // Only the byte count FileRead returns is decoded, so a read of 0 bytes gives an empty
            // string.
            int size = SteamRemoteStorage.FileRead(fileName, data, data.Length);
            icloudManager.onReadFileSuccessDirect(fileName, Encoding.UTF8.GetString(data, 0, size));
        }

        public static void IcloudWriteFile(string fileName, string fileText)
        {
            IcloudManager icloudManager = Singleton<IcloudManager>.Instance;
            int errorCode = GetErrorCode();
            // A null text is written as an empty file.
            byte[] data = Encoding.UTF8.GetBytes(fileText ?? "");
            if (errorCode == 0 && !SteamRemoteStorage.FileWrite(fileName, data, data.Length))
            {
                errorCode = IcloudBinding.ERROR_CODE_SERVER_DEFAULT;
            }
            if (errorCode != 0)
            {
                icloudManager.onWriteFileFailureDirect(fileName, errorCode);
                return;
            }

            icloudManager.onWriteFileSuccessDirect(fileName);
        }

        static int GetErrorCode()
        {
            // When both hold, disabled is reported ahead of not logged in.
            if (!enabled_)
            {
                return IcloudBinding.ERROR_CODE_ICLOUD_DISABLED;
            }
            if (!IcloudIsLoggedIn())
            {
                return IcloudBinding.ERROR_CODE_SERVER_NOT_LOGGED_IN;
            }
            return 0;
        }
    }
}
