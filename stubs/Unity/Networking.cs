// Stand-in for UnityWebRequest (UnityEngine.Networking): not the real HTTP client; https://game-database.example/ answers REST reads from the Firebase Database stand-in, any other host is unreachable.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        string url;
        public int timeout;
        public bool isDone { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        // Answers at once: the game waits for it in a loop on the main thread, so no later frame could come.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var m = Regex.Match(url, @"^https://game-database\.example/([^?]*)\??(.*)$");
            if (!m.Success) { isNetworkError = true; error = "no such host here"; }
            else
                try { downloadHandler.text = Firebase.Database.Tree.Rest(m.Groups[1].Value, m.Groups[2].Value); }
                catch (Exception) { isHttpError = true; error = "the database could not read the query"; }
            isDone = true;
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }
    }
}
