// Test helpers: a fresh engine and game state for each test, frames run until a condition holds, Lua
// reached through the game's LuaManager, and a small file server on 127.0.0.1.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DG.Tweening;
using Facebook.Unity;
using ixteria;
using JPush;
using LuaFramework;
using LuaInterface;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play {
    public static readonly string Root = FindRoot();
    static readonly string version = Application.version, errorReportUrl = AppConst.ErrorReportUrl;

    static string FindRoot() {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>
    /// An empty engine, fresh data folders, the SDK stand-ins cleared and the game's singletons dropped.
    /// </summary>
    public static void Reset() {
        Engine.Reset();
        DOTween.KillAll();
        FB.Reset(); JPushBinding.Reset(); AppsFlyer.Reset(); TalkingDataGA.Reset();
        PlayerPrefs.DeleteAll();
        MyLogView.lines.Clear();
        ((IDictionary)Static(typeof(TaggedGameObjects), "_objects")).Clear();
        FacebookControl.util = null;
        foreach (var single in new[] { (typeof(ObjectPool), "instance"), (typeof(Logic), "_instance"),
                (typeof(Plot), "_instance"), (typeof(BoomBullet), "_instance"), (typeof(Monster), "_logicInstance") })
            Field(single.Item1, single.Item2).SetValue(null, null);
        string temp = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.dataPath = Path.Combine(Root, "Assets");
        Application.persistentDataPath = Path.Combine(temp, "data");
        Application.temporaryCachePath = Path.Combine(temp, "cache");
        Directory.CreateDirectory(Application.temporaryCachePath);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.version = version;
        AppConst.PatchServerUrl = "http://127.0.0.1:9";
        AppConst.ErrorReportUrl = errorReportUrl;
    }

    static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);

    public static object Static(Type type, string name) => Field(type, name).GetValue(null);

    /// <summary>
    /// Runs frames of 1/60 s until the condition holds (true) or the seconds of real time pass (false).
    /// </summary>
    public static bool Until(Func<bool> done, double seconds = 15) {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done()) {
            if (DateTime.UtcNow > end) return false;
            Engine.Step(1 / 60f);
            Thread.Sleep(1);
        }
        return true;
    }

    public static void Frames(float seconds) {
        for (float t = 0; t < seconds; t += 1 / 60f) Engine.Step(1 / 60f);
    }

    public static LuaState Lua => AppFacade.Instance.GetManager<LuaManager>("LuaManager").Lua;

    public static object Lua1(string chunk) => Lua.DoString(chunk)[0];

    /// <summary>
    /// Loads the main scene and runs it until the Lua layer started (ui.notice.Init was called).
    /// </summary>
    public static bool Start() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("main");
        return Until(() => MyLogView.lines.Contains("LuaManager.InitStart end")
            && true.Equals(Lua1("return package.loaded['ui.notice'] and package.loaded['ui.notice'].initialized")));
    }

    public static bool Logged(string line) => MyLogView.lines.Contains(line);

    /// <summary>
    /// Serves the files (path → bytes), with the patch server's version.manifest unless given, on 127.0.0.1
    /// until the test process ends; returns the base address.
    /// </summary>
    public static string Serve(Dictionary<string, byte[]> files = null, string manifest = "1.0.0\n") {
        files = files ?? new Dictionary<string, byte[]>();
        files.TryAdd("/patch/unknown/version.manifest", System.Text.Encoding.UTF8.GetBytes(manifest));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        string root = "http://127.0.0.1:" + port;
        http.Prefixes.Add(root + "/");
        http.Start();
        new Thread(() => {
            while (http.IsListening) {
                HttpListenerContext c = http.GetContext();
                if (c.Request.HttpMethod == "POST") files["POST " + c.Request.Url.AbsolutePath] = new StreamReader(c.Request.InputStream).ReadToEnd() is string body ? System.Text.Encoding.UTF8.GetBytes(body) : null;
                if (files.TryGetValue(c.Request.Url.AbsolutePath, out byte[] data)) c.Response.OutputStream.Write(data);
                else c.Response.StatusCode = 404;
                c.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return root;
    }
}
