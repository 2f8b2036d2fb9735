/*
 * Keeps one iCloud save file in step with locally stored preferences through the MassPack plugin,
 * and holds the last cloud copy as a parsed key/value table. Enabling registers four read/write
 * callbacks with the plugin. A refresh then starts an asynchronous read, and its success callback
 * decrypts the text and parses it into the table. A single busy flag on the singleton instance is
 * set before each read or write and cleared by the matching callback, so Synchronize and the other
 * entry points report or act as busy until the plugin answers. The typed getters read only from
 * the parsed table.
 */
using System.Collections;
using UnityEngine;
using BrataDor.Utils;
using SolvaVo.Collections;

namespace BrataDor.Utils
{
    public class MassPackGameIcloud : Singleton<MassPackGameIcloud>
    {
        /// <summary>
        /// Only the first two members have explicit values; the rest continue as 2, 3, 4 and 5.
        /// </summary>
        public enum SynchronizationResult
        {
            ICLOUD_DISABLED = 0,
            ICLOUD_BUSY = 1,
            ICLOUD_IS_LESS_PROGRESS_THAN_PLAYER_PREFS,
            ICLOUD_IS_MORE_PROGRESS_THAN_PLAYER_PREFS,
            ICLOUD_IS_SAME_PROGRESS_AS_PLAYER_PREFS,
            ICLOUD_NOT_SUPPORTED
        }


        public const string ICLOUD_SAVE_FILE_NAME = "save_icloud";

        public const int ICLOUD_RESULT_NOT_INITIALIZED = -1;

        public const int ICLOUD_RESULT_OK = 0;

        private static int icloudRefreshCount_ = 0;

        /// <summary>
        /// Parsed contents of the last string passed through LoadPlayerPrefsFromString, shared by
        /// all getters and replaced on each load.
        /// </summary>
        private static readonly System.Collections.Hashtable playerPrefsCloudHashtable = new System.Collections.Hashtable();

        /// <summary>
        /// Raw, still encrypted text from the last load; ForcePlayerPrefsFromIcloud applies it and
        /// ForceIcloudFromPlayerPrefs writes it.
        /// </summary>
        private static string encryptedInput = "";
        /// <summary>
        /// Starts at ICLOUD_RESULT_NOT_INITIALIZED and becomes ICLOUD_RESULT_OK or the plugin's
        /// error code once a read of the save file ends.
        /// </summary>
        private int icloudReadFileResult = -1;

        private bool isFileOperationInProgress_;


        public static event System.Action forcePlayerPrefsFromIcloud_;

        public static void EventForcePlayerPrefsFromIcloud()
        {
            forcePlayerPrefsFromIcloud_?.Invoke();
        }

        public static void AddEventForcePlayerPrefsFromIcloud(System.Action _event)
        {
            // Removing first means a handler that was already added once stays subscribed once
            // instead of firing twice.
            forcePlayerPrefsFromIcloud_ -= _event;
            forcePlayerPrefsFromIcloud_ += _event;
        }

        public static void RemoveEventForcePlayerPrefsFromIcloud(System.Action _event)
        {
            forcePlayerPrefsFromIcloud_ -= _event;
        }

        public static void InitIcloud()
        {
            if (IsIcloudAvailable())
            {
                IcloudEnable();
            }
            else
            {
                IcloudDisable();
            }
        }

        public static void IcloudEnable()
        {
            Instance._IcloudEnable();
        }

        private void _IcloudEnable()
        {
            MassPack.IcloudInitialize();
            // The plugin reports back through these instance methods, so the busy flag can only be
            // cleared after callbacks are registered here or in _IcloudTurnOnFirstPopup.
            MassPack.IcloudEnable(EventMassPackIcloudReadFileSuccess, EventMassPackIcloudReadFileError, EventMassPackIcloudWriteFileSuccess, EventMassPackIcloudWriteFileError);
            _IcloudRefresh();
        }

        public static void IcloudTurnOnFirstPopup()
        {
            Instance._IcloudTurnOnFirstPopup();
        }

        /// <summary>
        /// Same setup as _IcloudEnable but without starting a read, so the table stays empty until
        /// a later refresh.
        /// </summary>
        private void _IcloudTurnOnFirstPopup()
        {
            MassPack.IcloudInitialize();
            MassPack.IcloudEnable(EventMassPackIcloudReadFileSuccess, EventMassPackIcloudReadFileError, EventMassPackIcloudWriteFileSuccess, EventMassPackIcloudWriteFileError);
        }

        public static void IcloudDisable()
        {
            Instance._IcloudDisable();
        }

        private void _IcloudDisable()
        {
            MassPack.IcloudDisable();
        }

        public static void IcloudAskedTurnOn()
        {
            ZalteVio.SetInt("iCloudAsked", 1);
        }

        public static bool IsIcloudAsked()
        {
            return ZalteVio.GetInt("iCloudAsked", 0) > 0;
        }

        public static void IcloudTurnOn()
        {
            SetIcloudOn(true);
            IcloudEnable();
        }

        public static void IcloudTurnOff()
        {
            SetIcloudOn(false);
            IcloudDisable();
        }

        public static bool IsIcloudOn()
        {
            // With no stored value the user is treated as having iCloud on.
            return ZalteVio.GetBool("CloudOn", true);
        }

        public static void SetIcloudOn(bool _isOn)
        {
            ZalteVio.SetBool("CloudOn",_isOn);
        }

        public static bool IsIcloudEnabled()
        {
            return Instance._IsIcloudEnabled();
        }

        private bool _IsIcloudEnabled()
        {
            // Differs from _IsIcloudAvailable only by also requiring a signed-in account; the
            // refresh, sync and force paths all check this stricter form.
            return IsIcloudOn() && MassPack.isIcloudAvailable() && MassPack.IcloudIsSupported() && MassPack.IcloudIsLoggedIn();
        }

        public static bool IsIcloudAvailable()
        {
            return Instance._IsIcloudAvailable();
        }

        private bool _IsIcloudAvailable()
        {
            return IsIcloudOn() && MassPack.isIcloudAvailable() && MassPack.IcloudIsSupported();
        }

        public static int IcloudReadFileResult()
        {
            return Instance._IcloudReadFileResult();
        }

        private int _IcloudReadFileResult()
        {
            return icloudReadFileResult;
        }

        /// <summary>
        /// The checks run in this order, so an unsupported device reports NOT_SUPPORTED even if the
        /// user turned iCloud off.
        /// </summary>
        public static SynchronizationResult Synchronize(PlayerPrefsCloudComparer comparer)
        {
            if (!MassPack.IcloudIsSupported())
            {
                return SynchronizationResult.ICLOUD_NOT_SUPPORTED;
            }

            if (!IsIcloudEnabled())
            {
                return SynchronizationResult.ICLOUD_DISABLED;
            }

            if (IsFileOperationInProgress())
            {
                return SynchronizationResult.ICLOUD_BUSY;
            }

            // Zero means no read has been started yet: the first call starts one and reports busy,
            // and a later call made after the callback has cleared the flag goes on to the
            // comparer.
            if (icloudRefreshCount_ == 0)
            {
                IcloudRefresh();
                return SynchronizationResult.ICLOUD_BUSY;
            }

            return CompareWithPlayerPrefsProgress(comparer);
        }

        public static void ForcePlayerPrefsFromIcloud()
        {
            if (!IsIcloudEnabled())
            {
                return;
            }

            // Applies the encrypted text from the last load, which is still an empty string if
            // nothing has been loaded.
            ZalteVio.LoadCloudFromEncryptedString(encryptedInput);
            ZalteVio.FlushImmediately();
            EventForcePlayerPrefsFromIcloud();
        }

        public static void ForceIcloudFromPlayerPrefs()
        {
            if (!IsIcloudEnabled())
            {
                return;
            }
            if (IsFileOperationInProgress())
                return;
            // The flag is set before the write so refreshes and syncs see busy until a write
            // callback clears it.
            StartFileOperation();
            // Serializes local data, stores it as encryptedInput and re-parses it into the table,
            // so the getters match what is about to be written.
            LoadPlayerPrefsFromString(ZalteVio.SerializeCloud());
            MassPack.IcloudWriteFile(ICLOUD_SAVE_FILE_NAME, encryptedInput);
        }

        public static void IcloudRefresh()
        {
            Instance._IcloudRefresh();
        }

        private void _IcloudRefresh()
        {
            if (!IsIcloudEnabled())
            {
                return;
            }
            if (IsFileOperationInProgress())
            {
                return;
            }
            // Counted before the read finishes, so Synchronize stops requesting a refresh once one
            // has started, even if that read later fails.
            icloudRefreshCount_++;
            StartFileOperation();
            MassPack.IcloudInitialize();
            MassPack.IcloudReadFile(ICLOUD_SAVE_FILE_NAME);
        }

        public static bool IsFileOperationInProgress()
        {
            return Instance.isFileOperationInProgress_;
        }

        public static void StartFileOperation()
        {
            Instance.isFileOperationInProgress_ = true;
        }

        public static void StopFileOperation()
        {
            Instance.isFileOperationInProgress_ = false;
        }

        private void EventMassPackIcloudReadFileSuccess(string name, string text)
        {
            // Callbacks for any other file name are ignored and leave the busy flag as it was.
            if (name.Equals(ICLOUD_SAVE_FILE_NAME))
            {
                icloudReadFileResult = ICLOUD_RESULT_OK;
                // Cleared before parsing, so an exception while parsing does not leave the flag
                // set.
                StopFileOperation();
                LoadPlayerPrefsFromString(text);
            }
        }

        private void EventMassPackIcloudReadFileError(string name, int _errorCode)
        {
            if (name.Equals(ICLOUD_SAVE_FILE_NAME))
            {
                icloudReadFileResult = _errorCode;
                // The code is kept for IcloudReadFileResult; the table keeps whatever was loaded
                // before.
                StopFileOperation();
            }
        }

        private void EventMassPackIcloudWriteFileSuccess(string name)
        {
            if (name.Equals(ICLOUD_SAVE_FILE_NAME))
            {
                StopFileOperation();
            }
        }

        private void EventMassPackIcloudWriteFileError(string name, int _errorCode)
        {
            if (name.Equals(ICLOUD_SAVE_FILE_NAME))
            {
                // Write errors only end the busy state; no error code is recorded.
                StopFileOperation();
            }
        }



        private static SynchronizationResult CompareWithPlayerPrefsProgress(PlayerPrefsCloudComparer comparer)
        {
            return comparer.Compare();
        }

        /// <summary>
        /// Stores the raw input in encryptedInput before decrypting; a null or empty decryption
        /// clears the table instead of keeping old values.
        /// </summary>
        private static void LoadPlayerPrefsFromString(string input)
        {
            encryptedInput = input;
            string decrypted = ZalteVio.MassDecrypt(input);
            if (!string.IsNullOrEmpty(decrypted))
            {
                // Removes one trailing line ending: "a\r\n" and "a\n" both become "a", while a
                // lone trailing "\r" is kept.
                if (decrypted.Length > 0 && decrypted[decrypted.Length - 1] == '\n')
                {
                    decrypted = decrypted.Substring(0, decrypted.Length - 1);
                    if (decrypted.Length > 0 && decrypted[decrypted.Length - 1] == '\r')
                    {
                        decrypted = decrypted.Substring(0, decrypted.Length - 1);
                    }
                }

                Deserialize(decrypted);
            }
            else
            {
                playerPrefsCloudHashtable.Clear();
            }
        }

        /// <summary>
        /// Entries are separated by " ; " and fields by " : "; field 0 is the key, and field 1 is
        /// de-escaped and passed with field 2 to GetTypeValue. For "k1 : v1 : t ; k2 : v2 : t" two
        /// keys are added, and an entry with fewer than three fields is skipped.
        /// </summary>
        private static void Deserialize(string serializedInput)
        {
            playerPrefsCloudHashtable.Clear();
            string[] entries = serializedInput.Split(new string[1]
            {
            " ; "
            }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string entry in entries)
            {
                string[] fields = entry.Split(new string[1] { " : " }, System.StringSplitOptions.None);
                if (fields.Length >= 3)
                {
                    // Hashtable.Add throws on a repeated key, so a duplicate key in the input ends
                    // parsing at that entry with an exception.
                    playerPrefsCloudHashtable.Add(ZalteVio.DeEscapeNonSeperators(fields[0], ZalteVio.seperators, ZalteVio.seperatorsToReplace), ZalteVio.GetTypeValue(fields[2], ZalteVio.DeEscapeNonSeperators(fields[1], ZalteVio.seperators, ZalteVio.seperatorsToReplace)));
                }
            }
        }

        public static string GetCloudString(string key)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return playerPrefsCloudHashtable[key].ToString();
            }

            return null;
        }

        public static string GetCloudString(string key, string defaultValue)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return playerPrefsCloudHashtable[key].ToString();
            }

            return defaultValue;
        }
        /// <summary>
        /// Unboxing casts need the stored object to be exactly this type, so a key holding another
        /// type throws InvalidCastException in these getters.
        /// </summary>
        public static int GetCloudInt(string key)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (int)playerPrefsCloudHashtable[key];
            }

            return 0;
        }

        public static int GetCloudInt(string key, int defaultValue)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (int)playerPrefsCloudHashtable[key];
            }

            return defaultValue;
        }

        public static long GetCloudLong(string key)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (long)playerPrefsCloudHashtable[key];
            }

            return 0L;
        }

        public static long GetCloudLong(string key, long defaultValue)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (long)playerPrefsCloudHashtable[key];
            }

            return defaultValue;
        }

        public static float GetCloudFloat(string key)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (float)playerPrefsCloudHashtable[key];
            }

            return 0f;
        }

        public static float GetCloudFloat(string key, float defaultValue)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (float)playerPrefsCloudHashtable[key];
            }

            return defaultValue;
        }

        /// <summary>
        /// A missing key yields false.
        /// </summary>
        public static bool GetCloudBool(string key)
        {
            return playerPrefsCloudHashtable.ContainsKey(key) && (bool)playerPrefsCloudHashtable[key];
        }

        public static bool GetCloudBool(string key, bool defaultValue)
        {
            if (playerPrefsCloudHashtable.ContainsKey(key))
            {
                return (bool)playerPrefsCloudHashtable[key];
            }

            return defaultValue;
        }

    }
}
