// Stand-in for Unity's SystemInfo, AndroidJavaClass/AndroidJavaObject (no Java here: calls are
// only remembered) and the immediate-mode GUI (GUI.Label, GUIStyle), which draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class SystemInfo {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "Linux PC"; } }
    }

    public class AndroidJavaObject {
        // Stand-in only: every call made on any Java object, e.g. "moveTaskToBack(True)".
        public static readonly List<string> calls = new List<string>();

        static void Record(string method, object[] args) {
            calls.Add(method + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string method, params object[] args) { Record(method, args); return default; }

        // A Java object field gives a stand-in object; other values are default.
        public T GetStatic<T>(string field) {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) { }
    }

    public class GUIStyleState {
        public Color textColor;
    }

    public class GUIStyle {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public static class GUI {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
