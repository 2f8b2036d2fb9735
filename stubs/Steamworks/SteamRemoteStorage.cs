// Stand-in for Steamworks.NET's SteamRemoteStorage (not the platform service): Steam Cloud files kept in persistentDataPath/Steam/remote.
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamRemoteStorage
    {
        static string FilePath(string pchFile)
        {
            return Path.Combine(SteamStore.Folder, "remote", pchFile);
        }

        public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath(pchFile)));
            using (FileStream stream = File.Create(FilePath(pchFile)))
            {
                stream.Write(pvData, 0, cubData);
            }
            // Returns true whenever it does not throw, unlike Steam, which returns false when the
            // file is too large or over quota.
            return true;
        }

        public static bool FileExists(string pchFile)
        {
            return File.Exists(FilePath(pchFile));
        }

        public static int GetFileSize(string pchFile)
        {
            return FileExists(pchFile) ? (int)new FileInfo(FilePath(pchFile)).Length : 0;
        }

        public static int FileRead(string pchFile, byte[] pubDataToRead, int cubDataToRead)
        {
            if (!FileExists(pchFile))
            {
                return 0;
            }
            byte[] data = File.ReadAllBytes(FilePath(pchFile));
            int count = Math.Min(data.Length, cubDataToRead);
            Array.Copy(data, pubDataToRead, count);
            return count;
        }
    }
}
