/*
 * Exercises the services a started game exposes to Lua: the Facebook bridge, push notifications,
 * analytics, attribution, remote images, sound, map control and UI touch detection. Each test
 * begins with Started, which resets the engine, serves the given files on a local server, starts
 * the game and repoints TTSoundManager. The served table stays shared afterwards, so a test can
 * add or remove files mid-run and read the bodies the server stored.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using ixteria;
using JPush;
using Lean.Touch;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ServiceTests {
    /// <summary>
    /// Path-to-bytes table the local server answers from; a POST is stored in it under a key such
    /// as "POST /error".
    /// </summary>
    static Dictionary<string, byte[]> served;

    // The started game, with the files served on 127.0.0.1 (base address in Base).
    static string Base;
    static void Started(Dictionary<string, byte[]> files = null) {
        Play.Reset();
        // A null argument starts from an empty table, so files of an earlier test are not served.
        served = files ?? new Dictionary<string, byte[]>();
        AppConst.PatchServerUrl = Base = Play.Serve(served);
        Assert.True(Play.Start());
        // TTSoundManager keeps the SoundManager of its first use; point it at this game's.
        typeof(TTSoundManager).GetField("_soundMgr", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, AppFacade.Instance.GetManager<SoundManager>("SoundManager"));
    }

    /// <summary>
    /// The field text is appended to a return chunk, so it may be any Lua index expression, such as
    /// friends['1'].name.
    /// </summary>
    static object Fb(string field) => Play.Lua1("return require('facebook.init')." + field);
    static void FbCall(string call) => Play.Lua.DoString("LuaFramework.FacebookControl.GetInstance():" + call);

    /// <summary>
    /// Answer for the /me graph request: user 7 with a name and a picture URL.
    /// </summary>
    const string Me = "{\"id\":\"7\",\"name\":\"Ann\",\"picture\":{\"data\":{\"url\":\"http://pic/7\"}}}";

    [Fact]
    public void FacebookInitLoginReconnectAndLogoutReachLua() {
        Started();
        FbCall("initSdk()");
        Assert.Equal(true, Fb("initialized"));
        Assert.Equal(false, Fb("loggedIn"));

        // A cancelled login sets loginStatus to "cancel"; an error leaves it empty, keeps the
        // error text in loginMessage and ends with a logout.
        FB.SetDialogAnswer("login", "{}", cancelled: true);
        FbCall("login()");
        Assert.Equal("cancel", Fb("loginStatus"));
        FB.SetDialogAnswer("login", null, error: "denied");
        FbCall("login()");
        Assert.Equal("", Fb("loginStatus"));
        Assert.Contains("denied", (string)Fb("loginMessage"));
        Assert.Equal("LogOut", FB.Calls.Last());

        // After a successful login the /me answer fills fid, name and icon from its id, name and
        // picture URL.
        FB.SetDialogAnswer("login", "{\"user_id\":\"7\"}");
        FB.RegisterGraphAnswer("/me", Me);
        FbCall("login()");
        Assert.Equal(new object[] { true, "7", "Ann", "http://pic/7" }, new[] { Fb("loggedIn"), Fb("fid"), Fb("name"), Fb("icon") });

        // With the Lua copy cleared, synchroPayerInfo refills fid from the session still open in
        // the SDK.
        Play.Lua.DoString("local fb = require('facebook.init') fb.fid, fb.loggedIn = nil, nil");
        FbCall("synchroPayerInfo()");
        Assert.Equal("7", Fb("fid"));
        Play.Lua.DoString("require('facebook.init').fid = nil");
        // Reload reruns the Lua init and the profile arrives later, hence the wait.
        AppFacade.Instance.GetManager<GameManager>("GameManager").Reload();
        Assert.True(Play.Until(() => "7".Equals(Fb("fid"))));
        Assert.Equal(true, Fb("loggedIn"));

        // LogOut ends the SDK session; resetPayerInfo then clears the Lua side.
        FbCall("LogOut()");
        Assert.False(FB.IsLoggedIn);
        FbCall("resetPayerInfo()");
        Assert.Equal(false, Fb("loggedIn"));
    }

    [Fact]
    public void ARestoredSessionFetchesTheProfileAndAFailedFetchLogsOut() {
        Started();
        // A user id present when the SDK initializes makes initSdk fetch the profile itself, and
        // loading and waiting are cleared once it answers.
        FB.RestoredUserId = "7";
        FB.RegisterGraphAnswer("/me", Me);
        FbCall("initSdk()");
        Assert.Equal(new object[] { "7", false, false }, new[] { Fb("fid"), Fb("loading"), Fb("waiting") });
        // The profile request is the second recorded call, asking for id, name and the large
        // picture.
        Assert.Equal("API GET /me?fields=id,name,picture.type(large)", FB.Calls[1]);

        // Second run with no /me answer: the failed fetch logs out and leaves fid nil and
        // loginStatus empty.
        Started();
        FB.RestoredUserId = "7";
        FbCall("initSdk()");
        Assert.False(FB.IsLoggedIn);
        Assert.Equal(new object[] { false, false, null, "" }, new[] { Fb("loading"), Fb("waiting"), Fb("fid"), Fb("loginStatus") });
    }

    [Fact]
    public void ShareLikeAndInviteDialogs() {
        Started();
        FB.SetDialogAnswer("share", "{\"id\":\"p1\"}");
        FbCall("shareClick('Link', '7', 'text', 'http://pic/1', 'http://app/1')");
        Assert.Equal(1.0, System.Convert.ToDouble(Fb("shares")));
        // Recorded as recipient, link, title, picture; the text argument does not appear, and a
        // failed share leaves the counter at 1.
        Assert.Equal("FeedShare 7 http://app/1 Link http://pic/1", FB.Calls.Last());
        FB.SetDialogAnswer("share", null, error: "failed");
        FbCall("shareClick('Link', '7', 'text', 'http://pic/1', 'http://app/1')");
        Assert.Equal(1.0, System.Convert.ToDouble(Fb("shares")));

        FB.RegisterGraphAnswer("/me/og.likes", "{\"id\":\"l1\"}");
        FbCall("like()");
        Assert.Equal("API POST /me/og.likes", FB.Calls.Last());
        // The like's graph answer is written to the log view.
        Assert.Contains(MyLogView.lines, l => l.Contains("\"l1\""));

        int calls = FB.Calls.Count;
        FbCall("inviteClick({}, 'Title', 'Come')");
        // An empty recipient list makes no SDK call at all.
        Assert.Equal(calls, FB.Calls.Count);
        FB.SetDialogAnswer("apprequest", "{\"request\":\"r9\"}");
        FbCall("inviteClick({'1', '2'}, 'Title', 'Come')");
        Assert.Equal("AppRequest Title Come to 1,2", FB.Calls.Last());
        Assert.Equal("r9", Fb("inviteRequest"));
    }

    /// <summary>
    /// Friend entry for the id, named "F" plus the id; without a picture the picture object is
    /// empty, which Lua stores as an empty url.
    /// </summary>
    static string Friend(int id, bool picture = true) =>
        "{\"id\":\"" + id + "\",\"name\":\"F" + id + "\",\"picture\":{" + (picture ? "\"data\":{\"url\":\"u" + id + "\"}" : "") + "}}";

    [Fact]
    public void FriendsInvitableFriendsAndAppRequests() {
        Started();
        FB.RegisterGraphAnswer("me/friends", "{\"data\":[" + Friend(1) + "," + Friend(2, false) + "],\"summary\":{\"total_count\":2}}");
        FbCall("getFriendsList()");
        // friendCount comes from summary.total_count and stays a string; friends is keyed by the
        // id string.
        Assert.Equal("2", Fb("friendCount"));
        Assert.Equal(new object[] { "F1", "u1", "" }, new[] { Fb("friends['1'].name"), Fb("friends['1'].url"), Fb("friends['2'].url") });

        // 52 requests from 51 senders: the first 50 senders kept once each, every request deleted.
        var requests = Enumerable.Range(0, 52).Select(i => "{\"id\":\"req" + i + "\",\"from\":{\"id\":\"s" + (i == 1 ? 0 : i) + "\",\"name\":\"S\"}}");
        // Request 1 repeats sender s0, so the senders in order are s0, s0, s2 … s51, and the first
        // 50 distinct ones start s0, s2.
        FB.RegisterGraphAnswer("/me/apprequests", "{\"data\":[" + string.Join(",", requests) + "]}");
        FB.RegisterGraphAnswer("/me/invitable_friends", "{\"data\":[" + Friend(3) + "]}");
        FbCall("getInviteFriends()");
        Assert.Equal("u3", Fb("invitable[1].url"));
        Assert.Equal(50.0, System.Convert.ToDouble(Play.Lua1("return #require('facebook.init').inviters")));
        Assert.Equal(new object[] { "s0", "s2" }, new[] { Fb("inviters[1]"), Fb("inviters[2]") });
        Assert.Equal(52, FB.Calls.Count(c => c.StartsWith("API DELETE req")));

        // An answer with no data list empties invitable, yet the app requests are fetched and all
        // 52 deleted again, giving 104.
        FB.RegisterGraphAnswer("/me/invitable_friends", "{}");
        FbCall("getInviteFriends()");
        Assert.Equal("", Fb("invitable"));
        Assert.Equal(104, FB.Calls.Count(c => c.StartsWith("API DELETE req")));
    }

    static JPushBehaviour Push => GameObject.Find("JPush").GetComponent<JPushBehaviour>();

    [Fact]
    public void PushRegistersDeliversToLuaAndSwitchesTagsOnPause() {
        Started();
        // The push behaviour sits on the object named JPush, matching the binding's object name.
        Assert.Equal("JPush", JPushBinding.ObjectName);
        Play.Lua.DoString("local p = UnityEngine.GameObject.Find('JPush'):GetComponent(typeof(JPush.JPushBehaviour)) p:SetAlias('u1') p:SetTags('a,b')");
        Assert.Equal(new[] { "u1", "a,b" }, new[] { JPushBinding.Alias, JPushBinding.Tags });
        JPushBinding.RegistrationId = "reg";
        Assert.Equal("reg", Play.Lua1("return UnityEngine.GameObject.Find('JPush'):GetComponent(typeof(JPush.JPushBehaviour)):GetRegisterId()"));

        // Both deliveries reach Lua as raw JSON, and between them they play the attack_ToAttack_2
        // effect exactly once, on the SoundManager's second AudioSource.
        JPushBinding.Deliver("recvNotification", "{\"m\":1}");
        JPushBinding.Deliver("openNotification", "{\"m\":2}");
        Assert.Equal(new object[] { "{\"m\":1}", "{\"m\":2}" }, new[] { Play.Lua1("return app.jpush.received"), Play.Lua1("return app.jpush.opened") });
        var effects = AppFacade.Instance.GetManager<SoundManager>("SoundManager").GetComponents<AudioSource>()[1];
        Assert.Equal("attack_ToAttack_2", effects.played.Single().name);

        // On pause the tags are taken from the Lua setting pushTags, or "event,notice" when it is
        // nil.
        Play.Lua.DoString("require('ui.settings').pushTags = 'notice'");
        Engine.SendApplicationPause(true);
        Assert.Equal("notice", JPushBinding.Tags);
        Play.Lua.DoString("require('ui.settings').pushTags = nil");
        Engine.SendApplicationPause(true);
        Assert.Equal("event,notice", JPushBinding.Tags);

        // A stopped push is restarted on resume and its tags set to "none" about three seconds
        // later: not yet at 2.9 s, done by 3.1 s.
        JPushBinding.IsStopped = true;
        Engine.SendApplicationPause(false);
        Play.Frames(2.9f);
        Assert.Equal("event,notice", JPushBinding.Tags);
        Play.Frames(0.2f);
        Assert.Equal("none", JPushBinding.Tags);
        Assert.False(JPushBinding.IsStopped);

        // On the editor platform a pause leaves the tags alone; with Lua closed on a device the
        // tags become empty.
        Application.platform = RuntimePlatform.OSXEditor;
        Engine.SendApplicationPause(true);
        Assert.Equal("none", JPushBinding.Tags);
        Application.platform = RuntimePlatform.Android;
        AppFacade.Instance.GetManager<LuaManager>("LuaManager").Close();
        Engine.SendApplicationPause(true);
        Assert.Equal("", JPushBinding.Tags);
    }

    [Fact]
    public void AnalyticsStartsCountsUnpackingKeepsTheAccountAndPostsErrors() {
        Started();
        // Started already ran the first unpacking, which reports step 1 at its start and step 2 at
        // its end.
        Assert.True(TalkingDataGA.IsStarted);
        var unzip = TalkingDataGA.Events.Where(e => e.Key == "EVENT_Unzip").Select(e => e.Value["step"] + " " + e.Value["des"]);
        Assert.Equal(new[] { "1 EVENT_Unzip_start", "2 EVENT_Unzip_end" }, unzip);

        const string td = "local td = UnityEngine.GameObject.FindGameObjectWithTag('UIRoot'):GetComponent(typeof(ixteria.TalkingDataScript)) ";
        // A non-empty second argument gives TYPE1 and the facebookUser server; the third argument
        // sets level 3, replacing the earlier 9.
        Play.Lua.DoString(td + "td:SetLevel(9) td:SetAccount('u1', 'f1', 3) td:SetAccountName('Ann')");
        var account = TDGAAccount.Current;
        Assert.Equal(("u1", AccountType.TYPE1, "facebookUser", 3, "Ann"), (account.AccountId, account.Type, account.GameServer, account.Level, account.AccountName));
        // An empty second argument gives TYPE2 and nomalUser; an event with no step or description
        // is stored with a null value.
        Play.Lua.DoString(td + "td:SetAccount('u2', '', 1) td:SetLevel(4) td:AddEvent('quit') td:AddEvent('buy', 2, 'gold')");
        Assert.Equal((AccountType.TYPE2, "nomalUser", 4), (TDGAAccount.Current.Type, TDGAAccount.Current.GameServer, TDGAAccount.Current.Level));
        Assert.Null(TalkingDataGA.Events[^2].Value);
        Assert.Equal(("buy", 2, "gold"), (TalkingDataGA.Events[^1].Key, TalkingDataGA.Events[^1].Value["step"], TalkingDataGA.Events[^1].Value["des"]));

        // The error report goes to the local server, whose stored body carries the message and the
        // app version as name=value fields.
        AppConst.ErrorReportUrl = Base + "/error";
        Play.Lua.DoString(td + "td:PostErrorMsg('boom here')");
        Assert.True(Play.Until(() => served.ContainsKey("POST /error")));
        string body = Encoding.UTF8.GetString(served["POST /error"]);
        Assert.Contains("msg=boom", body);
        Assert.Contains("version=" + AppConst.version, body);

        // Destroy takes effect at the end of the frame, so one step is needed before analytics
        // reports stopped.
        Object.Destroy(GameObject.Find("UIRoot"));
        Engine.Step(1 / 60f);
        Assert.False(TalkingDataGA.IsStarted);
    }

    [Fact]
    public void AttributionAsksForConversionByNameAndBackMovesTheTaskBack() {
        // Console output is captured during start, where the attribution callback prints the
        // conversion data, and restored even if start throws.
        var console = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try { Started(); } finally { System.Console.SetOut(console); }
        Assert.Equal("AppsFlyerObj", AppsFlyer.ConversionObject);
        Assert.Contains("got conversion data = {}", output.ToString());

        AndroidJavaObject.calls.Clear();
        // Escape is held for one frame, then cleared so later frames don't see it; it makes one
        // Android call, moveTaskToBack(true).
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(1 / 60f);
        Input.keysDown.Clear();
        Assert.Equal("moveTaskToBack(True)", AndroidJavaObject.calls.Single());
    }

    /// <summary>
    /// PNG bytes of a blank texture of the given size, used both as served content and as the
    /// expected cache contents.
    /// </summary>
    static byte[] Png(int w, int h) => new Texture2D(w, h).EncodeToPNG();

    // A two-frame 1x1 GIF (two colours, one LZW block per frame).
    static readonly byte[] Gif = System.Convert.FromHexString("47494638396101000100800000" + "ff00000000ff"
        + "21f904000a0000002c0000000001000100000202440100" + "21f904000a0000002c00000000010001000002024c01003b");

    /// <summary>
    /// DownloadImage finds its target by object name, so each icon is named after the key used in
    /// Lua.
    /// </summary>
    static CircleImage Icon(string name) => new GameObject(name).AddComponent<CircleImage>();

    [Fact]
    public void RemotePortraitsDownloadOnceCacheAsPngAndReloadFromTheCache() {
        var bmp = new MemoryStream();
        // The image is served as BMP under a .jpg name; the cache file must equal Png(4, 2), so
        // the loader stores the decoded image re-encoded as PNG.
        new StbImageWriteSharp.ImageWriter().WriteBmp(new byte[4 * 2 * 4], 4, 2, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, bmp);
        Started(new Dictionary<string, byte[]> { ["/a.jpg"] = bmp.ToArray() });
        CircleImage a = Icon("a"), b = Icon("b"), c = Icon("c"), male = Icon("male");
        string url = Base + "/a.jpg";
        const string show = "local ui = require('ui.playerInfoUi') ";
        // Two requests for one URL: only the first target gets the picture, even after another 0.3
        // seconds.
        Play.Lua.DoString(show + $"ui.DownloadImage('{url}', 'a', true) ui.DownloadImage('{url}', 'b', true)");
        Assert.True(Play.Until(() => a.sprite != null));
        Play.Until(() => false, 0.3);
        Assert.Null(b.sprite);
        var loader = GameObject.Find("AsyncImageDownload").GetComponent<AsyncImageDownload>();
        Assert.Equal(Png(4, 2), File.ReadAllBytes(loader.getFileName(url)));

        // With the file gone from the server, c can get its 4-pixel-wide sprite only from the
        // cache; the key male is no URL and maps to a built-in sprite.
        served.Remove("/a.jpg");
        Play.Lua.DoString(show + $"ui.DownloadImage('{url}', 'c', true) ui.DownloadImage('male', 'male', true)");
        Assert.True(Play.Until(() => c.sprite != null));
        Assert.Equal(4, c.sprite.texture.width);
        Assert.Same(Resources.Load<GameObject>("prefabs/ResRef/role_008").GetComponent<SpriteRenderer>().sprite, male.sprite);

        // A failed download, or one asked while the loader is inactive, can be asked again.
        Play.Lua.DoString(show + $"ui.DownloadImage('{Base}/b.png', 'b', true)");
        // Runs out the first, failing request for b.png before the file is served.
        Play.Until(() => false, 0.5);
        served["/b.png"] = Png(2, 2);
        loader.gameObject.SetActive(false);
        // A request made while the loader is inactive does not keep the later request from showing
        // the sprite.
        loader.SetAsyncImage(Base + "/b.png", "b", true);
        loader.gameObject.SetActive(true);
        Play.Lua.DoString(show + $"ui.DownloadImage('{Base}/b.png', 'b', true)");
        Assert.True(Play.Until(() => b.sprite != null));
    }

    [Fact]
    public void RawImagesShowPngsAndPlayGifsFromTheWebAndTheCache() {
        Started(new Dictionary<string, byte[]> { ["/n.png"] = Png(20, 12), ["/n.gif"] = Gif });
        var list = new GameObject("list");
        // Targets are looked up by name under listParent, so each RawImage sits under list.
        RawImage Raw(string name) { var go = new GameObject(name); go.transform.SetParent(list.transform); return go.AddComponent<RawImage>(); }
        RawImage png = Raw("png"), gif = Raw("gif"), cached = Raw("cached");
        var loader = new GameObject("loader").AddComponent<AsyncImageDownload>();
        loader.listParent = list;

        loader.SetAsyncImageCommon(Base + "/n.png", "png");
        Assert.True(Play.Until(() => png.texture != null));
        // A PNG result sizes the RawImage to its pixels, 20 × 12.
        Assert.Equal(new Vector2(20, 12), png.rectTransform.sizeDelta);

        loader.SetAsyncImageCommon(Base + "/n.gif", "gif");
        Assert.True(Play.Until(() => gif.GetComponent<UniGifPlayer>()?.frames.Count == 2 && gif.texture != null));
        // A GIF gets a UniGifPlayer with both frames, and its cache file keeps the served bytes
        // unchanged.
        Assert.Equal(Gif, File.ReadAllBytes(loader.getFileName(Base + "/n.gif")));

        // A cached GIF leaves the other downloads running.
        served.Clear();
        served["/m.png"] = Png(2, 2);
        RawImage more = Raw("more");
        loader.SetAsyncImageCommon(Base + "/m.png", "more");
        loader.SetAsyncImageCommon(Base + "/n.gif", "cached");
        Assert.True(Play.Until(() => cached.texture != null && more.texture != null));
        Assert.Equal(2, cached.GetComponent<UniGifPlayer>().frames.Count);
    }

    [Fact]
    public void RemoteSpritesAreScaledToTheirSlot() {
        // A 176 × 88 image ends with x scale 0.5 and its pivot at the centre, 88, 44.
        Started(new Dictionary<string, byte[]> { ["/s.png"] = Png(176, 88) });
        var target = new GameObject("castle").AddComponent<SpriteRenderer>();
        var loader = new GameObject("loader").AddComponent<AsyncSpriteDownload>();
        loader.SetAsyncImage(Base + "/s.png", "castle");
        Assert.True(Play.Until(() => target.transform.localScale.x == 0.5f));
        Assert.Equal(new Vector3(0.5f, 1, 1), target.transform.localScale);
        Assert.Equal(new Vector2(88, 44), target.sprite.pivot);

        // Served files are cleared and the scale reset, so the second load comes from the cache
        // and must set the scale again.
        served.Clear();
        target.transform.localScale = Vector3.one;
        loader.SetAsyncImage(Base + "/s.png", "castle");
        Assert.True(Play.Until(() => target.transform.localScale.x == 0.5f));
    }

    [Fact]
    public void SoundPlaysEffectsAndMusicAsSwitched() {
        Started();
        AudioSource[] sources = AppFacade.Instance.GetManager<SoundManager>("SoundManager").GetComponents<AudioSource>();
        // The SoundManager's first AudioSource plays music, the second effects.
        AudioSource music = sources[0], effects = sources[1];
        const string tt = "local tt = ixteria.TTSoundManager ";
        try {
            // Effects off stops b but not the later music; pitch reaches both sources, volume only
            // the music.
            Play.Lua.DoString(tt + "tt.PlaySoundEffect('audios/a') tt.setSoundEffectIsOn(false) tt.PlaySoundEffect('audios/b')"
                + " tt.PlayBgMusic('audios/bg') tt.SetPitch(1.5) tt.setBackSoundVolume(0.25)");
            Assert.Equal("a", effects.played.Single().name);
            Assert.Equal(("bg", true, true), (music.clip.name, music.isPlaying, music.loop));
            Assert.Equal((1.5f, 1.5f, 0.25f), (music.pitch, effects.pitch, music.volume));

            // Music off stops the music, clears its clip and ignores the new track.
            Play.Lua.DoString(tt + "tt.setBgMusicIsOn(false) tt.PlayBgMusic('audios/other')");
            Assert.False(music.isPlaying);
            Assert.Null(music.clip);
        } finally {
            TTSoundManager.setSoundEffectIsOn(true);
            TTSoundManager.setBgMusicIsOn(true);
        }
    }

    [Fact]
    public void MapPanAndZoomFollowLuaAndIslandDragAsksLua() {
        Started();
        // Static references MapController keeps are nulled so no object of an earlier game stays
        // in them.
        foreach (string name in new[] { "leanTouchObject", "LeanPanSmoothScript", "LeanZoomCameraSmoothScript" })
            typeof(MapController).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        var cam = GameObject.Find("mapCameraP/Camera").GetComponent<Camera>();
        var pan = cam.GetComponent<LeanPanSmooth>();
        var touch = GameObject.Find("mapCameraP/LeanTouch");

        Play.Lua.DoString("ixteria.MapController.setMapEnable(false)");
        Assert.False(pan.enabled || touch.activeSelf);
        Play.Lua.DoString("ixteria.MapController.setMapEnable(true) ixteria.MapController.setMapSize(4)");
        Assert.True(pan.enabled && touch.activeSelf);
        Assert.True(Play.Until(() => System.Math.Abs(cam.orthographicSize - 4) < 0.01f, 5));

        // CanDrag asks the Lua function in checker on each call, so changing allowDrag changes its
        // answer; the checker is cleared afterwards.
        Play.Lua.DoString("allowDrag = false ixteria.IslandDragBehaviour.checker = function() return allowDrag end");
        Assert.False(IslandDragBehaviour.CanDrag());
        Play.Lua.DoString("allowDrag = true");
        Assert.True(IslandDragBehaviour.CanDrag());
        IslandDragBehaviour.checker = null;
    }

    [Fact]
    public void UITouchDetectTellsLuaWhetherThePressBeganOnUI() {
        Started();
        GameObject.Find("Canvas").AddComponent<UITouchDetect>();
        // A mouse press that began over UI is reported as on UI even after the pointer leaves; a
        // new touch beginning off UI reports false.
        EventSystem.current.pointerOverGameObject = true;
        Input.mouseDown.Add(0);
        Engine.Step(1 / 60f);
        EventSystem.current.pointerOverGameObject = false;
        Engine.Step(1 / 60f);
        Assert.Equal(true, Play.Lua1("return ixteria.UITouchDetect.isTouchOnUI()"));
        Input.touches.Add(new Touch { fingerId = 1, phase = TouchPhase.Began });
        Engine.Step(1 / 60f);
        Assert.Equal(false, Play.Lua1("return ixteria.UITouchDetect.isTouchOnUI()"));
    }
}
