/*
 * Drives start-up end to end: the logo scene, first-run unpacking, skipping it on later runs,
 * applying a patch zip from the update server, the failures that stop an update, reload and
 * resume, and the preload list handed to Lua. Each test starts from Play.Reset; a later launch of
 * the same install is made by carrying persistentDataPath over the reset, and the update server is
 * Play.Serve with files and a version manifest.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests {
    static string Msg => GameObject.Find("Canvas/FlatUI/launch/progress/msg").GetComponent<Text>().text;

    [Fact]
    public void LogoSceneLoadsMain() {
        Play.Reset();
        SceneManager.LoadScene("logo");
        Engine.Step(1 / 60f);
        Assert.NotNull(GameObject.Find("Main"));
        Assert.Null(GameObject.Find("Logo"));
    }

    [Fact]
    public void FirstStartUnpacksToOneHundredPercentAndRunsInitWithThePaths() {
        Play.Reset();
        // On the editor platform the unpack ends with the bar at 495 and, with no update server
        // set, the update then fails.
        Application.platform = RuntimePlatform.OSXEditor;
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Msg == "解包完成!!!"));
        Assert.Equal(495f, GameObject.Find("launch/progress/curr").GetComponent<RectTransform>().sizeDelta.x, 3);
        Assert.True(File.Exists(Util.DataPath + AppConst.unzipOverFile));
        Assert.True(File.Exists(Util.DataPath + "lua/lua_ui.unity3d"));
        Assert.True(Play.Until(() => Msg == "Update failed！"));

        Application.platform = RuntimePlatform.LinuxPlayer;
        // Calling OnResourceInited directly carries on to the Lua init despite the failed update,
        // which hands the data and log paths to Lua.
        AppFacade.Instance.GetManager<GameManager>("GameManager").OnResourceInited();
        Assert.True(Play.Until(() => Play.Logged("LuaManager.InitStart end")));
        Assert.Equal(Util.DataPath, Play.Lua1("return app.dataPath"));
        Assert.Equal(Util.DataPath + "log", Play.Lua1("return app.logDir"));
        Assert.Equal(true, Play.Lua1("return require('ui.notice').initialized"));

        // On a device the zip is read once through WWW, not unzipped again from the package path.
        Play.Reset();
        Application.platform = RuntimePlatform.Android;
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Play.Logged("OnUpgradeResource begin")));
        Assert.True(File.Exists(Util.DataPath + "lua/lua_ui.unity3d"));
        Assert.False(Play.Logged("copy zip end"));
    }

    [Fact]
    public void SecondStartSkipsUnpackingUntilTheAppVersionChanges() {
        Play.Reset();
        AppConst.PatchServerUrl = Play.Serve();
        Assert.True(Play.Start());
        Assert.True(Play.Logged("copy zip end"));

        // Keeping persistentDataPath over the reset makes the next start a second launch of the
        // same install.
        string data = Application.persistentDataPath;
        Play.Reset();
        Application.persistentDataPath = data;
        AppConst.PatchServerUrl = Play.Serve();
        Assert.True(Play.Start());
        // The marker file left by the first unpacking makes this start skip it and go straight to
        // the version check.
        Assert.False(Play.Logged("copy zip end"));
        Assert.True(Play.Logged("热更新检测并且更新完成 currVersion1.0.0"));

        Play.Reset();
        Application.persistentDataPath = data;
        // A new app version makes the start unpack again despite the existing data.
        Application.version = "2.0.0";
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Play.Logged("copy zip end")));
    }

    static byte[] Delta(byte[] basis, byte[] result) {
        // Octodiff's delta: header, then a copy of the basis's first 4 bytes and the rest as data.
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        // Header: the magic, format byte 1, "SHA1" as a length-prefixed string, then the length
        // and bytes of the result's hash and the ">>>" marker.
        w.Write(Encoding.ASCII.GetBytes("OCTODELTA")); w.Write((byte)1); w.Write("SHA1");
        byte[] hash = SHA1.HashData(result);
        w.Write(hash.Length); w.Write(hash); w.Write(Encoding.ASCII.GetBytes(">>>"));
        // Copy of offset 0, length 4 from the basis, then a data command with a length and the
        // remaining bytes: "abcd-old" to "abcd-new!" copies "abcd" and writes the 5 bytes "-new!".
        w.Write((byte)0x60); w.Write(0L); w.Write(4L);
        w.Write((byte)0x80); w.Write((long)(result.Length - 4)); w.Write(result, 4, result.Length - 4);
        return ms.ToArray();
    }

    static byte[] Patch(params (string name, byte[] bytes)[] entries) {
        var zip = new MemoryStream();
        // Disposing the archive writes its central directory; leaveOpen keeps the stream for
        // ToArray.
        using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            foreach (var (name, bytes) in entries) using (var s = archive.CreateEntry(name).Open()) s.Write(bytes);
        return zip.ToArray();
    }

    [Fact]
    public void HotUpdateAddsDeletesAndPatchesFiles() {
        Play.Reset();
        AppConst.PatchServerUrl = Play.Serve();
        Assert.True(Play.Start());
        string data = Util.DataPath;
        File.WriteAllText(data + "old.txt", "gone soon");
        File.WriteAllText(data + "mod.txt", "abcd-old");
        // Line ends of either kind, in the manifest and in the client's version.txt, are not part of a version.
        File.WriteAllText(data + "version.txt", "1.0.0\r\n");

        // Manifest lines are action|path: new adds a file from the zip, del removes one, mod
        // applies the path's .delta entry.
        byte[] zip = Patch(("update.manifest", Encoding.UTF8.GetBytes("new|sub/new.txt\ndel|old.txt\nmod|mod.txt\n")),
            ("sub/new.txt", Encoding.UTF8.GetBytes("fresh")),
            ("mod.txt.delta", Delta(Encoding.UTF8.GetBytes("abcd-old"), Encoding.UTF8.GetBytes("abcd-new!"))));
        Play.Reset();
        // The parent of the old data path, so the restarted game finds the same data folder.
        Application.persistentDataPath = Path.GetDirectoryName(data.TrimEnd('/'));
        // The manifest lists 1.0.0 and 1.0.1, and the patch is served under the name
        // 1.0.0-1.0.1.zip.
        AppConst.PatchServerUrl = Play.Serve(new Dictionary<string, byte[]> { ["/patch/unknown/1.0.0-1.0.1.zip"] = zip }, "1.0.0\r\n1.0.1\r\n");
        Assert.True(Play.Start());
        Assert.True(Play.Logged("热更新检测并且更新完成 currVersion1.0.1"));
        Assert.Equal("fresh", File.ReadAllText(data + "sub/new.txt"));
        Assert.False(File.Exists(data + "old.txt"));
        Assert.Equal("abcd-new!", File.ReadAllText(data + "mod.txt"));
    }

    [Fact]
    public void AServerDownOrAManifestWithoutTheVersionStopsTheUpdate() {
        Play.Reset();
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Play.Logged("热更新服务器无响应")));
        Assert.Equal("Update failed！", Msg);

        Play.Reset();
        // A manifest that doesn't list the current 1.0.0 stops before the Lua init.
        AppConst.PatchServerUrl = Play.Serve(manifest: "0.9.0\n0.9.5\n");
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Play.Logged("version not found for update!  error")));
        Assert.Equal("version not found for update！ currVersion1.0.0", Msg);
        Assert.False(Play.Logged("LuaManager.InitStart start"));

        // A patch that can't be had, or a manifest line leading out of the data folder, stops the update.
        Play.Reset();
        // The manifest offers 1.0.1 but no zip is served, so the download fails, and a second
        // later the Lua init still hasn't begun.
        AppConst.PatchServerUrl = Play.Serve(manifest: "1.0.0\n1.0.1\n");
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Msg == "faield to update from 1.0.0 to 1.0.1"));
        Play.Frames(1);
        Assert.False(Play.Logged("LuaManager.InitStart start"));

        Play.Reset();
        string outside = Application.persistentDataPath + "/kept.txt";
        AppConst.PatchServerUrl = Play.Serve(new Dictionary<string, byte[]> {
            ["/patch/unknown/1.0.0-1.0.1.zip"] = Patch(("update.manifest", Encoding.UTF8.GetBytes("del|../kept.txt\n"))) }, "1.0.0\n1.0.1\n");
        SceneManager.LoadScene("main");
        Assert.True(Play.Until(() => Play.Logged("copy zip end")));
        // Written once unpacking is done, before the patch reaches its manifest; the del line
        // pointing above the data folder is refused and the file survives.
        File.WriteAllText(outside, "mine");
        Assert.True(Play.Until(() => Msg == "update.manifest maybe corrupted!"));
        Play.Frames(1);
        Assert.True(File.Exists(outside));
        Assert.False(Play.Logged("LuaManager.InitStart start"));
    }

    [Fact]
    public void ReloadRunsInitAgainAndResumeOnADeviceChecksWithLua() {
        Play.Reset();
        AppConst.PatchServerUrl = Play.Serve();
        Assert.True(Play.Start());
        Play.Lua.DoString("app.marker = 1");
        AppFacade.Instance.GetManager<GameManager>("GameManager").Reload();
        // Reload reruns the Lua init, and the marker set before it is gone.
        Assert.True(Play.Until(() => Play.Lua1("return app.marker") == null));

        // On a device, a pause followed by a resume makes the Lua retry module check once.
        Application.platform = RuntimePlatform.Android;
        Engine.SendApplicationPause(true);
        Engine.SendApplicationPause(false);
        Assert.Equal(1L, System.Convert.ToInt64(Play.Lua1("return require('ui.retry').resumeChecks")));
    }

    [Fact]
    public void ThePreloadListReachesLuaOncePerPathGiven() {
        Play.Reset();
        AppConst.PatchServerUrl = Play.Serve();
        Assert.True(Play.Start());
        Play.Lua.DoString(@"local launch = require('ui.launch')
            got = {}
            launch.preloadResource = function(list) for i = 1, #list do got[#got + 1] = list[i] end end
            CallLuaUtil.GetInstance().GetPreLoadPathList({})");
        var got = (LuaTable)Play.Lua1("return got");
        // 42 entries with duplicates kept: the gold effect path appears twice.
        Assert.Equal(42, got.Length);
        Assert.Equal("prefabs/triple_game/BlockBlue", got[1]);
        Assert.Equal(2, Enumerable.Range(1, got.Length).Count(i => (string)got[i] == "prefabs/effects/gold"));
    }
}
