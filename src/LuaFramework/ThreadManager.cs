using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// Runs events on a worker thread and calls their callbacks back on the main thread, in Update.
    /// "UpdateDownload": evParams are pairs of url and local file; each file is downloaded
    /// (http(s), or copied for a file:// url or a local path) and reported as
    /// NotiData("UpdateDownload", file).
    /// </summary>
    public class ThreadManager : Manager {
        private static HttpClient http = new HttpClient();
        private Queue<Action> finished = new Queue<Action>();

        public void AddEvent(ThreadEvent ev, Action<NotiData> func) {
            Task.Run(() => Run(ev, func));
        }

        void Run(ThreadEvent ev, Action<NotiData> func) {
            if (ev.Key != "UpdateDownload") {
                Finish(() => Debug.LogError("ThreadManager: unknown event " + ev.Key));
                return;
            }
            for (int i = 0; i + 1 < ev.evParams.Count; i += 2) {
                string url = ev.evParams[i].ToString();
                string file = ev.evParams[i + 1].ToString();
                try {
                    Download(url, file);
                    Finish(() => func(new NotiData(ev.Key, file)));
                } catch (Exception e) {
                    Finish(() => Debug.LogError("ThreadManager: download of " + url + " failed: " + e.Message));
                }
            }
        }

        static void Download(string url, string file) {
            Uri uri = new Uri(url);
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) {
                Directory.CreateDirectory(dir);
            }
            if (uri.IsFile) {
                File.Copy(uri.LocalPath, file, true);
            } else {
                File.WriteAllBytes(file, http.GetByteArrayAsync(uri).Result);
            }
        }

        void Finish(Action callback) {
            lock (finished) {
                finished.Enqueue(callback);
            }
        }

        void Update() {
            while (true) {
                Action callback;
                lock (finished) {
                    if (finished.Count == 0) {
                        return;
                    }
                    callback = finished.Dequeue();
                }
                callback();
            }
        }
    }
}
