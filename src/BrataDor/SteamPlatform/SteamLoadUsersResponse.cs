using System.Collections.Generic;
using UnityEngine;

namespace BrataDor.SteamPlatform
{
    /// <summary>
    /// The users asked for by SteamManager.LoadUsers. Steam gives no profiles, so each user holds
    /// only its id as name and, once the images are in, a photo or null.
    /// </summary>
    public class SteamLoadUsersResponse
    {
        public class User
        {
            public string userName;
            public string avatarUrl = "";
            public Texture2D image;
        }

        public int userData;
        public List<User> users = new List<User>();
        string[] userIDs_ = new string[0];
        int pendingImages_;

        public void Reset(int _userData)
        {
            userData = _userData;
            users.Clear();
            userIDs_ = new string[0];
            pendingImages_ = 0;
        }

        public void Start(string[] _userIDs)
        {
            userIDs_ = _userIDs;
        }

        public bool IsLoading()
        {
            return users.Count < userIDs_.Length;
        }

        public void AddProfileFailure()
        {
            User user = new User();
            user.userName = userIDs_[users.Count];
            users.Add(user);
        }

        public void StartImages()
        {
            pendingImages_ = users.Count;
        }

        public bool IsActive()
        {
            return pendingImages_ > 0;
        }

        public void AddProfilePhoto(string _id, Texture2D _photo)
        {
            User user = users.Find(u => u.userName == _id && u.image == null);
            if (user != null)
            {
                user.image = _photo;
            }
            pendingImages_--;
        }
    }
}
