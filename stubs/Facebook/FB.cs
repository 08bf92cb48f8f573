// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in service with no network.
// Stand-in only: FB.RestoredUserId, FB.SetDialogAnswer, FB.RegisterGraphAnswer, FB.Calls, FB.Reset.
// Graph answers come from what was registered for the path (exact, else the longest registered prefix;
// a leading '/' is ignored); nothing registered gives an error result. Callbacks run synchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity {
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    public class AccessToken {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public AccessToken(string userId) { UserId = userId; }
        public override string ToString() { return "AccessToken(UserId=" + UserId + ")"; }
    }

    class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult {
        public string Error { get; }
        public bool Cancelled { get; }
        public string RawResult { get; }
        public IDictionary<string, object> ResultDictionary { get; }

        public Result(string raw, string error, bool cancelled) {
            RawResult = raw;
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = string.IsNullOrEmpty(raw) ? new Dictionary<string, object>()
                : ToObject(JsonDocument.Parse(raw).RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        // JSON objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
        static object ToObject(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        public override string ToString() {
            return string.Format("Result(Error={0}, Cancelled={1}, RawResult={2})", Error, Cancelled, RawResult);
        }
    }

    public static class FB {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        // Stand-in only: the user whose session is restored at Init (null: none).
        public static string RestoredUserId;
        // Stand-in only: every call made, e.g. "Init", "Login public_profile,email", "API GET /me", "LogOut".
        public static readonly List<string> Calls = new List<string>();

        static readonly Dictionary<string, Result> graphAnswers = new Dictionary<string, Result>();
        static readonly Dictionary<string, Result> dialogAnswers = new Dictionary<string, Result>();
        static HideUnityDelegate hideUnity;

        // Stand-in only: the answer to API calls whose path is pathOrPrefix or starts with it.
        public static void RegisterGraphAnswer(string pathOrPrefix, string rawJson, string error = null) {
            graphAnswers[pathOrPrefix.TrimStart('/')] = new Result(rawJson, error, false);
        }

        // Stand-in only: the answer of dialog "login", "share" or "apprequest". A login without error or
        // cancel signs in the user named by "user_id" in rawJson (else "0").
        public static void SetDialogAnswer(string dialog, string rawJson, string error = null, bool cancelled = false) {
            dialogAnswers[dialog] = new Result(rawJson, error, cancelled);
        }

        // Stand-in only: forgets everything (tests call it between tests).
        public static void Reset() {
            IsInitialized = IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            RestoredUserId = null;
            hideUnity = null;
            Calls.Clear();
            graphAnswers.Clear();
            dialogAnswers.Clear();
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null) {
            Calls.Add("Init");
            hideUnity = onHideUnity;
            IsInitialized = true;
            if (RestoredUserId != null) {
                SignIn(RestoredUserId);
            }
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
            Calls.Add("Login " + string.Join(",", permissions ?? new string[0]));
            Result r = Dialog("login");
            if (r.Error == null && !r.Cancelled) {
                r.ResultDictionary.TryGetValue("user_id", out object id);
                SignIn((id ?? "0").ToString());
            }
            callback?.Invoke(r);
        }

        public static void LogOut() {
            Calls.Add("LogOut");
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
            Calls.Add("API " + method + " " + query);
            string path = query.TrimStart('/');
            string key = graphAnswers.Keys.Where(k => path.StartsWith(k, StringComparison.Ordinal))
                .OrderByDescending(k => k.Length).FirstOrDefault();
            Result r = key != null ? graphAnswers[key] : new Result(null, "no answer registered for " + query, false);
            callback?.Invoke(r);
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
                Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null) {
            Calls.Add("FeedShare " + toId + " " + link + " " + linkName + " " + picture);
            callback?.Invoke(Dialog("share"));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
                IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
                FacebookDelegate<IAppRequestResult> callback = null) {
            Calls.Add("AppRequest " + title + " " + message + " to " + string.Join(",", to ?? new string[0]));
            callback?.Invoke(Dialog("apprequest"));
        }

        static void SignIn(string userId) {
            IsLoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken(userId);
        }

        // A dialog covers the game while it is open, as the SDK's own UI does.
        static Result Dialog(string name) {
            hideUnity?.Invoke(false);
            hideUnity?.Invoke(true);
            return dialogAnswers.TryGetValue(name, out Result r) ? r : new Result(null, "no answer registered for " + name, false);
        }
    }
}
