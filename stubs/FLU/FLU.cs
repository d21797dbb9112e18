// Stand-in for the FLU platform library (Platform version query, Service.DownloadService): downloads are copied from a mirror folder named by GAME_CONTENT_MIRROR.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using UnityEngine;

namespace FLU
{
    public class Platform
    {
        // GAME_VERSION, else the game assembly's informational version, else "1.0".
        public static string getAppVersion()
        {
            string version = Environment.GetEnvironmentVariable("GAME_VERSION");
            if (string.IsNullOrEmpty(version))
            {
                AssemblyInformationalVersionAttribute info = typeof(Platform).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                version = info != null ? info.InformationalVersion.Split('+')[0] : null;
            }
            return string.IsNullOrEmpty(version) ? "1.0" : version;
        }
    }
}

namespace FLU.Service
{
    // Copies url's path (after the host) from the mirror folder to the destination,
    // over several frames with progress rising from 0 to 1, then calls Downloaded(destinationPath) or Failed(error).
    public class DownloadService : MonoBehaviour
    {
        private const int Chunks = 4;

        public bool destroyWhenFinished = true;
        public Action<string> Downloaded;
        public Action<string> Failed;
        public float progress;

        private bool running;
        private int generation;

        public void download(string url, string destinationPath)
        {
            generation++;
            running = true;
            progress = 0;
            StartCoroutine(Run(url, destinationPath, generation));
        }

        public bool IsRunning()
        {
            return running;
        }

        private IEnumerator Run(string url, string destinationPath, int id)
        {
            yield return null;
            string error = null;
            byte[] data = null;
            string mirror = Environment.GetEnvironmentVariable("GAME_CONTENT_MIRROR");
            Uri uri;
            if (string.IsNullOrEmpty(mirror))
            {
                error = "No content mirror set (GAME_CONTENT_MIRROR)";
            }
            else if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                error = "Invalid url: " + url;
            }
            else
            {
                string[] segments = uri.AbsolutePath.Trim('/').Split('/');
                for (int i = 0; i < segments.Length; i++)
                {
                    segments[i] = WebUtility.UrlDecode(segments[i]);
                }
                string root = Path.GetFullPath(mirror).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
                string source = Path.GetFullPath(Path.Combine(root, Path.Combine(segments)));
                if (!source.StartsWith(root, StringComparison.Ordinal) || !File.Exists(source))
                {
                    error = "Not found in content mirror: " + source;
                }
                else
                {
                    try
                    {
                        data = File.ReadAllBytes(source);
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                    }
                }
            }
            if (id != generation)
            {
                yield break;
            }
            if (error == null)
            {
                FileStream output = null;
                try
                {
                    output = new FileStream(destinationPath, FileMode.Create, FileAccess.Write);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                if (output != null)
                {
                    int written = 0;
                    for (int chunk = 1; chunk <= Chunks && error == null; chunk++)
                    {
                        int end = data.Length * chunk / Chunks;
                        try
                        {
                            output.Write(data, written, end - written);
                        }
                        catch (Exception e)
                        {
                            error = e.Message;
                        }
                        written = end;
                        progress = (float)chunk / Chunks;
                        if (chunk < Chunks)
                        {
                            yield return null;
                            if (id != generation)
                            {
                                output.Close();
                                yield break;
                            }
                        }
                    }
                    output.Close();
                }
            }
            running = false;
            if (error == null)
            {
                if (Downloaded != null)
                {
                    Downloaded(destinationPath);
                }
            }
            else if (Failed != null)
            {
                Failed(error);
            }
            if (destroyWhenFinished && !running && this != null)
            {
                Destroy(gameObject);
            }
        }
    }
}
