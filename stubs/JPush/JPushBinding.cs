// Stand-in for the JPush push service plug-in (JPush.JPushBinding): remembers what it was told.
// Stand-in only: ObjectName, IsStopped, Alias, Tags, RegistrationId (settable), Deliver, Reset.
using System.Reflection;
using UnityEngine;

namespace JPush {
    public static class JPushBinding {
        public static string ObjectName;
        public static bool IsStopped;
        public static string Alias;
        public static string Tags;
        public static string RegistrationId = "";

        public static void setDebug(bool enable) { }
        public static void initJPush(string gameObject, string tags) { ObjectName = gameObject; IsStopped = false; }
        public static void stopJPush() { IsStopped = true; }
        public static void resumeJPush() { IsStopped = false; }
        public static void setAlias(string alias) { Alias = alias; }
        public static void setTags(string tags) { Tags = tags; }
        public static string getRegistrationId() { return RegistrationId; }

        // Stand-in only: delivers a notification as the plug-in does, by method name
        // ("recvNotification" or "openNotification") to the object named at init, with its JSON text.
        public static void Deliver(string method, string json) {
            SdkMessage.Send(ObjectName, method, json);
        }

        // Stand-in only: forgets everything (tests call it between tests).
        public static void Reset() {
            IsStopped = false;
            ObjectName = Alias = Tags = null;
            RegistrationId = "";
        }
    }
}

// Like Unity's SendMessage from a native plug-in: calls the named method (public or not, one string
// argument) on every component of the active object found by name. AppsFlyer uses it too.
static class SdkMessage {
    public static void Send(string objectName, string method, string arg) {
        GameObject go = objectName == null ? null : GameObject.Find(objectName);
        if (go == null) {
            return;
        }
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) {
            MethodInfo m = c.GetType().GetMethod(method,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string) }, null);
            m?.Invoke(c, new object[] { arg });
        }
    }
}
