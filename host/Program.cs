// The start example: does what the Unity player does with the game (load the first scene, run its frames,
// send a pause and a resume) and prints what the launch screen shows and the game's log.
// Usage: dotnet run --project host -- [patch-server address, e.g. http://127.0.0.1:8000] [seconds]
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program {
    static void Main(string[] args) {
        if (args.Length > 0) AppConst.PatchServerUrl = args[0];
        double limit = args.Length > 1 ? double.Parse(args[1]) : 20;
        // A first start: a data folder of its own, so the package is unpacked from StreamingAssets.zip.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N"));

        SceneManager.LoadScene("logo");
        var clock = Stopwatch.StartNew();
        while (!LuaStarted() && clock.Elapsed.TotalSeconds < limit) {
            Engine.Step(1 / 60f);
            Thread.Sleep(5);
        }
        Engine.SendApplicationPause(true);
        Engine.SendApplicationPause(false);
        for (int i = 0; i < 60; i++) Engine.Step(1 / 60f);

        GameObject msg = GameObject.Find("Canvas/FlatUI/launch/progress/msg");
        Console.WriteLine("launch screen: " + (msg != null ? msg.GetComponent<Text>().text : "(gone)"));
        Console.WriteLine("ui.notice.Init called: " + LuaStarted());
        if (LuaStarted()) {
            LuaState lua = AppFacade.Instance.GetManager<LuaManager>("LuaManager").Lua;
            Console.WriteLine("init.lua ran with the data folder " + lua.DoString("return app.dataPath")[0]);
        }
        Console.WriteLine("log:");
        foreach (string line in MyLogView.lines) Console.WriteLine("  " + line);
    }

    // True once init.lua ran and GameManager called ui.notice.Init.
    static bool LuaStarted() {
        LuaManager lua = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
        if (lua == null || lua.Lua == null) return false;
        return true.Equals(lua.Lua.DoString("local notice = package.loaded['ui.notice'] return notice and notice.initialized")[0]);
    }
}
