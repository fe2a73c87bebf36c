// Stand-in for Steamworks.NET's SteamAPI and its callback dispatch (Callback<T>, CallResult<T>): the
// results and notices that the in-process Steam service posts are delivered when RunCallbacks runs.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        struct Posted { public object data; public ulong call; }
        static readonly List<Posted> s_queue = new List<Posted>();
        static ulong s_nextCall = 1;
        internal static readonly List<ICallbackTarget> s_targets = new List<ICallbackTarget>();

        public static bool Init() { return true; }

        /// <summary>The session ends: the local user leaves its lobbies; nothing more is delivered to the
        /// Callback and CallResult objects made so far.</summary>
        public static void Shutdown()
        {
            SteamMatchmaking.LeaveAll();
            s_queue.Clear();
            s_targets.Clear();
        }

        public static void RunCallbacks()
        {
            Posted[] due = s_queue.ToArray();
            s_queue.Clear();
            foreach (Posted p in due)
                foreach (ICallbackTarget t in s_targets.ToArray())
                    t.Deliver(p.data, p.call);
        }

        /// <summary>Starts an asynchronous call whose result (also posted as a callback) arrives on the next RunCallbacks.</summary>
        internal static SteamAPICall_t Call(object result)
        {
            var handle = new SteamAPICall_t(s_nextCall++);
            s_queue.Add(new Posted { data = result, call = handle.m_SteamAPICall });
            return handle;
        }

        /// <summary>Posts a notice to the Callback objects of its type.</summary>
        internal static void Post(object notice) { s_queue.Add(new Posted { data = notice }); }

        internal static void Reset() { Shutdown(); s_nextCall = 1; }
    }

    internal interface ICallbackTarget { void Deliver(object data, ulong call); }

    public sealed class Callback<T> : ICallbackTarget
    {
        public delegate void DispatchDelegate(T param);
        readonly DispatchDelegate m_Func;

        Callback(DispatchDelegate func) { m_Func = func; SteamAPI.s_targets.Add(this); }
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }

        void ICallbackTarget.Deliver(object data, ulong call) { if (data is T && m_Func != null) m_Func((T)data); }
    }

    public sealed class CallResult<T> : ICallbackTarget
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate m_Func;
        ulong m_hAPICall;

        CallResult(APIDispatchDelegate func) { m_Func = func; SteamAPI.s_targets.Add(this); }
        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

        /// <summary>Waits for the given call; the result goes to the delegate once.</summary>
        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) m_Func = func;
            m_hAPICall = hAPICall.m_SteamAPICall;
        }

        void ICallbackTarget.Deliver(object data, ulong call)
        {
            if (call == 0 || call != m_hAPICall || !(data is T)) return;
            m_hAPICall = 0;
            if (m_Func != null) m_Func((T)data, false);
        }
    }
}
