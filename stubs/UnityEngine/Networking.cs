// Stand-in for the Unity engine: web requests, of which the plug-in uses only loading audio clips
// from local files. A missing file fails; a present one gives a named clip without samples.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public void Dispose() { }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        internal readonly string uri;
        internal AudioClip audioClip;
        public bool compressed { get; set; }
        public bool streamAudio { get; set; }
        public DownloadHandlerAudioClip(string uri, AudioType audioType) { this.uri = uri; }

        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        /// <summary>
        /// The request finishes before SendWebRequest returns, and a loaded clip only gets a name,
        /// with no sample data; in Unity the request runs asynchronously and result stays
        /// InProgress until it completes.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string path = Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile ? uri.LocalPath : url;
            if (!File.Exists(path))
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
            }
            else
            {
                result = Result.Success;
                if (downloadHandler is DownloadHandlerAudioClip audio)
                    audio.audioClip = new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
            }
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public void Dispose() => downloadHandler?.Dispose();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
    }
}
