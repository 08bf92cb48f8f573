// Stand-in for Unity's WWW and WWWForm: a real HTTP GET (or POST of form fields) through
// HttpClient on a worker thread; file:/// URLs and plain paths read the local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWWForm {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    public class WWW : CustomYieldInstruction {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] data = new byte[0];
        string fail;
        Texture2D tex;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form) {
            task = Task.Run(() => Fetch(url, form));
        }

        async Task Fetch(string url, WWWForm form) {
            try {
                if (!url.Contains("://") || url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) {
                    string path = url;
                    if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
                        path = path.Substring(7);
                        while (path.StartsWith("//")) path = path.Substring(1);
                    }
                    data = File.ReadAllBytes(path);
                    return;
                }
                using HttpResponseMessage res = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                data = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode) fail = (int)res.StatusCode + " " + res.ReasonPhrase;
            } catch (Exception e) {
                fail = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? fail : null; } }
        public byte[] bytes { get { return isDone ? data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // Undecodable data gives an 8x8 texture, as Unity does.
        public Texture2D texture {
            get {
                if (tex == null) {
                    tex = new Texture2D(2, 2);
                    if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8);
                }
                return tex;
            }
        }
    }
}
