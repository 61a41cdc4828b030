// Stand-in for Firebase Remote Config, old static API (Firebase.RemoteConfig): not the real service; server values live in this process and are set by the example or a test.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Throttled, Error }

    public class ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; }
        public DateTime ThrottledEndTime { get; }
    }

    // A key with no value has no text: reading it throws FormatException, as a failed parse does.
    public struct ConfigValue
    {
        readonly string s;
        internal ConfigValue(string v) { s = v; }
        public string StringValue => s ?? throw new FormatException("Remote Config has no value for this key");
        public long LongValue => long.Parse(StringValue, CultureInfo.InvariantCulture);
        public double DoubleValue => double.Parse(StringValue, CultureInfo.InvariantCulture);
        public bool BooleanValue => bool.Parse(StringValue);
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> server = new Dictionary<string, string>(), fetched, active = new Dictionary<string, string>();
        static FirebaseRemoteConfig() { Engine.OnReset += () => { server.Clear(); fetched = null; active = new Dictionary<string, string>(); Info = new ConfigInfo(); }; }

        // Stand-in only: the value the server holds for key (null removes it); the game sees it after FetchAsync and ActivateFetched.
        public static void SetServerValue(string key, string value) { if (value == null) server.Remove(key); else server[key] = value; }

        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            fetched = new Dictionary<string, string>(server);
            Info = new ConfigInfo { FetchTime = DateTime.Now, LastFetchStatus = LastFetchStatus.Success };
            return FrameTask.Done(true);
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key) => new ConfigValue(active.TryGetValue(key, out var v) ? v : null);
    }
}
