// Stand-in for Unity's WWW: no network is reachable here, so every request ends at once with an error.
using System;

namespace UnityEngine
{
    public sealed class WWW : IDisposable, IYieldReady
    {
        public WWW(string url) { }

        public string error { get { return "Could not resolve host: no network"; } }
        public string text { get { return ""; } }
        bool IYieldReady.Ready { get { return true; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public void Dispose() { }
    }
}
