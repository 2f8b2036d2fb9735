// Stand-in for Steamworks.NET's SteamAPI, call results and callbacks (not the platform service): results arrive on RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static readonly List<Action> pending = new List<Action>();
        static ulong lastCall;

        // The licence check: the game was not started through Steam, so Steam must restart it.
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            return true;
        }

        /// <summary>
        /// Always true here, unlike Steamworks.NET, where it gives false when Steam is not running
        /// or cannot be reached.
        /// </summary>
        public static bool Init()
        {
            return true;
        }

        public static void Shutdown()
        {
            pending.Clear();
        }

        public static void RunCallbacks()
        {
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action deliver in due)
            {
                deliver();
            }
        }

        internal static SteamAPICall_t Call<T>(T result)
        {
            SteamAPICall_t handle = new SteamAPICall_t(++lastCall);
            pending.Add(() => CallResult<T>.Deliver(handle, result));
            return handle;
        }

        // a callback from Steam, such as one a test posts in Steam's place
        public static void Post<T>(T data)
        {
            pending.Add(() => Callback<T>.Deliver(data));
        }
    }

    public sealed class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        static readonly List<CallResult<T>> all = new List<CallResult<T>>();
        readonly APIDispatchDelegate func;
        ulong call;

        CallResult(APIDispatchDelegate func)
        {
            this.func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            CallResult<T> result = new CallResult<T>(func);
            all.Add(result);
            return result;
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            call = hAPICall.m_SteamAPICall;
        }

        internal static void Deliver(SteamAPICall_t handle, T data)
        {
            foreach (CallResult<T> result in all.ToArray())
            {
                if (result.call == handle.m_SteamAPICall)
                {
                    result.call = 0;
                    // bIOFailure is always false here, while Steam passes true when the call could
                    // not be completed.
                    result.func(data, false);
                }
            }
        }
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        static readonly List<Callback<T>> all = new List<Callback<T>>();
        readonly DispatchDelegate func;

        Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> callback = new Callback<T>(func);
            all.Add(callback);
            return callback;
        }

        internal static void Deliver(T data)
        {
            foreach (Callback<T> callback in all.ToArray())
            {
                callback.func(data);
            }
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class SteamNetworkingUtils
    {
        public static void InitRelayNetworkAccess()
        {
        }
    }
}
