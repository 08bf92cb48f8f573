// Tests of the tools and widgets: the island export tool, effects, shadows, the pool, the UI behaviours
// and the wraps Lua reaches them through.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using ixteria;
using LuaFramework;
using LuaInterface;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WidgetTests {
    /// <summary>
    /// Creating the object and then calling SetParent with worldPositionStays false leaves the new
    /// child's local position, rotation and scale at their defaults, so later local values in each
    /// test are exact.
    /// </summary>
    static GameObject Go(string name, Transform parent = null) {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A fresh engine and a Lua state made as the game makes it: LuaManager's Awake binds the wraps.
    static LuaState Lua() {
        Play.Reset();
        return new GameObject("GameManager").AddComponent<LuaManager>().Lua;
    }

    /// <summary>
    /// Wraps body in a vararg Lua function so the script reads its inputs from ..., takes that
    /// function as the first result of DoString and calls it with args; the returned array holds
    /// every value the body returns.
    /// </summary>
    static object[] Run(LuaState lua, string body, params object[] args) =>
        ((LuaFunction)lua.DoString("return function(...) " + body + " end")[0]).Call(args);

    /// <summary>
    /// Compares vectors by the length of their difference with a tolerance of 0.001, because
    /// tweened and matrix-derived positions carry float error; the message shows both vectors when
    /// it fails.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 1e-3f, want + " != " + got);

    [Fact]
    public void ExportIslandWritesTheIslandTableWithoutDottedChildrenAndQuits() {
        Play.Reset();
        // The tool reads and writes through paths relative to the current directory, so a scratch
        // tree under the cache path stands in for the project and gets the two Lua scripts it
        // needs.
        string root = Path.Combine(Application.temporaryCachePath, "root"), cwd = Directory.GetCurrentDirectory();
        foreach (string f in new[] { "tmpl/castle.lua", "core/pprint.lua" }) {
            string to = Path.Combine(root, "Assets/Scripts", f);
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(Path.Combine(Play.Root, "Assets/Scripts", f), to);
        }
        Transform owner = Go("owner").transform, castle = Go("castle_2", owner).transform;
        castle.localPosition = new Vector3(1.5f, -2, 3);
        castle.localScale = new Vector3(2, 2, 2);
        // A child whose name starts with a dot is expected to be left out of the export.
        Go(".marker", owner);
        Go("tool").AddComponent<ExportIsland>().islands = new[] { new ExportIsland.IslandNode { name = "isle_1", owner = owner } };
        try {
            // The current directory belongs to the whole process, so it is set only around the one
            // step that runs the tool and is put back in the finally block even if the step
            // throws.
            Directory.SetCurrentDirectory(root);
            Engine.Step(1 / 60f);
        } finally { Directory.SetCurrentDirectory(cwd); }

        // One frame is enough for the tool to export and request the quit.
        Assert.True(Application.quitRequested);
        string text = File.ReadAllText(Path.Combine(root, "Assets/Scripts/tmpl/island.lua"));
        Assert.StartsWith("-- This file was auto generated", text);
        Assert.Contains("\n    isle_1 = {\n        owner = {", text);
        // A bare LuaState is used instead of the game's one, so the generated text is checked with
        // plain Lua load; the script counts the keys under owner (1, since .marker is skipped) and
        // reads back 1.5 and -2 from position and 2 from scale.
        object[] r = Run(new LuaState(), @"local o = load(...)().isle_1.owner
            local n = 0 for _ in pairs(o) do n = n + 1 end
            return n, o.castle_2.position.x, o.castle_2.position.y, o.castle_2.scale.z", text);
        Assert.Equal(new[] { 1.0, 1.5, -2, 2 }, Array.ConvertAll(r, Convert.ToDouble));
    }

    [Fact]
    public void AnimationContrllerCreatesShowsTweensAndRemovesItsEffects() {
        Play.Reset();
        var role = Go("role");
        Transform head = Go("head", role.transform).transform;
        var effects = role.AddComponent<AnimationContrller>();
        // Effect specs are pipe-separated: a path, a comma-separated local offset and a numeric
        // id, plus an optional child name to attach to in createEffectInObject.
        effects.createFBXEffect("fx/boom|0,1.5,0|7");
        effects.createEffectInObject("fx/halo|1,0,0|8|head");
        effects.createEffectInObject("fx/dust|0,0,2|9|nowhere");
        // Child 0 of role is head, so boom and dust are children 1 and 2; dust lands on role
        // because no child named nowhere exists.
        GameObject boom = role.transform.GetChild(1).gameObject, halo = head.GetChild(0).gameObject, dust = role.transform.GetChild(2).gameObject;
        Near(new Vector3(0, 1.5f, 0), boom.transform.localPosition);
        Near(new Vector3(1, 0, 0), halo.transform.localPosition);
        Near(new Vector3(0, 0, 2), dust.transform.localPosition);

        effects.hideEffect(7);
        Assert.False(boom.activeSelf);
        effects.showEffect(7);
        Assert.True(boom.activeSelf);
        // Scales effect 8 to 2 on every axis over 0.5 seconds, and the rotation turns effect 9 to
        // (0, 90, 0) over 0.5 seconds; 0.6 seconds of frames lets both tweens finish.
        effects.scaleEffect("8,2,0.5");
        effects.rotateEffect("9|0,90,0|0.5");
        Play.Frames(0.6f);
        Near(new Vector3(2, 2, 2), halo.transform.localScale);
        Near(new Vector3(0, 90, 0), dust.transform.localEulerAngles);

        effects.removeEffect(7);
        // Destroy takes effect only at the end of a frame, so a step must run before the destroyed
        // effect compares equal to null.
        Engine.Step(1 / 60f);
        Assert.True(boom == null && halo != null);
        effects.removeAllEffect();
        Engine.Step(1 / 60f);
        Assert.True(halo == null && dust == null);
        // Only head remains under role once every effect is removed.
        Assert.Equal(1, role.transform.childCount);
    }

    [Fact]
    public void FakeShadowSetsTheLightMatricesFarPlaneAndWritesTheMapOnTheDebugKey() {
        Play.Reset();
        var real = Go("RealCamera").AddComponent<Camera>();
        real.nearClipPlane = 1; real.farClipPlane = 300; real.fieldOfView = 40;
        var light = Go("LightCamera").AddComponent<Camera>();
        light.orthographic = true;
        var proj = Go("ShadowCreater").AddComponent<Projector>();
        Transform a = Go("a").transform, b = Go("b").transform;
        a.position = new Vector3(0, 0, 3);
        b.position = new Vector3(2, 1, 13);
        Go("shadow").AddComponent<FakeShadow>().CharactorList = new List<Transform> { a, b };
        Engine.Step(1 / 60f);

        // The light camera stays disabled while its 2048-wide target texture is filled, and the
        // projector copies near, far and field of view from the real camera.
        Assert.False(light.enabled);
        Assert.Equal(2048, light.targetTexture.width);
        Assert.Equal((1f, 300f, 40f), (proj.nearClipPlane, proj.farClipPlane, proj.fieldOfView));
        // The characters lie 3 to 13 in front of the light: far = 10 + 50.
        Assert.Equal(60f, light.farClipPlane, 3);
        // The projector's material keeps its shader values in a private props dictionary, read by
        // reflection to check the matrix and texture the component sets.
        var props = (Dictionary<string, object>)typeof(Material).GetField("props", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proj.material);
        Assert.Equal(light.projectionMatrix * light.worldToCameraMatrix, props["ShadowMatrix"]);
        Assert.Same(light.targetTexture, props["_ShadowTex"]);

        // The debug capture writes into the streaming assets folder, pointed here at the cache so
        // the file can be read back; the path is cleared again in finally.
        Application.streamingAssetsPath = Application.temporaryCachePath;
        try {
            // Holding A during one step triggers the debug write; the first four bytes are checked
            // against the PNG signature.
            Input.keysHeld.Add(KeyCode.A);
            Engine.Step(1 / 60f);
            byte[] png = File.ReadAllBytes(Path.Combine(Application.temporaryCachePath, "11.png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        } finally { Application.streamingAssetsPath = null; }
    }

    [Fact]
    public void ObjectPoolFillsHandsOutMakesStoresAndDestroys() {
        Play.Reset();
        Transform parent = Go("ObjectPool").transform;
        ObjectPool pool = ObjectPool.GetInstance();
        // Fills the pool with two inactive instances parented under the existing ObjectPool
        // object.
        pool.InitGameObject("bullet", "prefabs/bullet", 2);
        Assert.Equal(2, parent.childCount);
        Assert.True(parent.GetChild(0).name == "bullet" && !parent.GetChild(1).gameObject.activeSelf);

        GameObject x = pool.GetGameObject("bullet", null), y = pool.GetGameObject("bullet", null);
        Assert.True(x.activeSelf && y.activeSelf && x != y);
        // With both instances handed out and no path given, the pool has nothing to return; given
        // a path it makes a new instance under the pool.
        Assert.Null(pool.GetGameObject("bullet", null));
        GameObject z = pool.GetGameObject("bullet", "prefabs/bullet");
        Assert.True(z.activeSelf && z.name == "bullet" && z.transform.parent == parent);

        x.transform.SetParent(null);
        // Storing takes the object back under the pool and deactivates it, even after it was moved
        // to the root, and the next request hands out the same object.
        pool.Store(x, "bullet");
        Assert.True(!x.activeSelf && x.transform.parent == parent);
        Assert.Same(x, pool.GetGameObject("bullet", null));
        pool.Store(x, "bullet");
        // y is stored under a different key than it was made with, and DestroyAll still destroys
        // it along with x, while z, which was handed out and never stored, survives.
        pool.Store(y, "shell");
        pool.DestroyAll();
        Engine.Step(1 / 60f);
        Assert.True(x == null && y == null && z != null);
        // DestroyAll also empties the bullet list, so no stale reference is returned.
        Assert.Null(pool.GetGameObject("bullet", null));
    }

    [Fact]
    public void TaggedGameObjectsKeepsWhatItStoredAndSearchesForTheRest() {
        Play.Reset();
        var root = Go("root");
        root.tag = "UIRoot";
        // root is recorded while still active; once inactive, Unity's own tag search would not
        // find it, so returning it shows the stored copy is used.
        TaggedGameObjects.StoreTaggedObjects();
        root.SetActive(false);
        var guide = Go("guide");
        guide.tag = "GuideUI";
        Assert.Same(root, TaggedGameObjects.FindGameObjectWithTag("UIRoot"));
        // guide was tagged after the store, so it is found by a fresh search.
        Assert.Same(guide, TaggedGameObjects.FindGameObjectWithTag("GuideUI"));
    }

    [Fact]
    public void BtnClickEffectShrinksOnPressAndSpringsBackOnRelease() {
        Play.Reset();
        var btn = Go("btn").AddComponent<BtnClickEffect>();
        btn.OnPointerDown(new PointerEventData(null));
        // Pressing shrinks the button to 0.8 within 0.1 seconds; releasing brings it back to 1
        // within 0.4 seconds.
        Play.Frames(0.1f);
        Near(Vector3.one * 0.8f, btn.transform.localScale);
        btn.OnPointerUp(new PointerEventData(null));
        Play.Frames(0.4f);
        Near(Vector3.one, btn.transform.localScale);
    }

    [Fact]
    public void BgBtnCoverClosesItsPanelAndSwallowsTapsForHalfASecond() {
        Play.Reset();
        var panel = Go("panel");
        panel.AddComponent<LuaBehaviour>();
        var cover = Go("cover", panel.transform);
        var rect = cover.AddComponent<RectTransform>();
        cover.AddComponent<BgBtnCover>();
        // The first step lets the cover add its Button and set its size to 650 by 1301.
        Engine.Step(1 / 60f);
        var button = cover.GetComponent<Button>();
        Assert.Equal(new Vector2(650, 1301), rect.sizeDelta);

        // A click hides the parent panel that holds the LuaBehaviour and disables the button; 0.55
        // seconds later it is enabled again, just past the half-second lock.
        button.onClick.Invoke();
        Assert.False(panel.activeSelf);
        Assert.False(button.enabled);
        Play.Frames(0.55f);
        Assert.True(button.enabled);
    }

    [Fact]
    public void SwitchButtonTogglesItsGraphicsAndLabels() {
        Play.Reset();
        var sw = Go("switch").AddComponent<SwitchButton>();
        // The parts are listed in the order on, off, text_on, text_off, which is the order of the
        // expected flags below.
        GameObject[] parts = { sw.on = Go("on"), sw.off = Go("off"), sw.text_on = Go("text_on"), sw.text_off = Go("text_off") };
        // The first toggle switches on, showing on and text_on; the second switches off and shows
        // the other pair.
        sw.onClickOver();
        Assert.Equal(new[] { true, false, true, false }, Array.ConvertAll(parts, p => p.activeSelf));
        sw.onClickOver();
        Assert.False(sw.isOn());
        Assert.Equal(new[] { false, true, false, true }, Array.ConvertAll(parts, p => p.activeSelf));
    }

    [Fact]
    public void RedPointAnimationBouncesItsDotAfterTheDelayAndRemovesItOnDestroy() {
        Play.Reset();
        // The type is looked up by name in the Game assembly and its private delay and scaleY
        // fields are set by reflection right after AddComponent, before any frame has run.
        Type type = Type.GetType("RedPointAnimation, Game");
        var dot = Go("dot");
        Component anim = dot.AddComponent(type);
        type.GetField("delay", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(anim, 0.5f);
        type.GetField("scaleY", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(anim, 0.6f);
        Transform point = dot.transform.Find("RedPoint");
        Assert.NotNull(dot.GetComponent<Image>().sprite);
        Assert.NotNull(point.GetComponent<Image>().sprite);
        // firstLow records the time the dot first drops 0.01 below rest; low and lowScale track
        // the lowest position and smallest y scale over 100 frames of 1/60 second, about 1.67
        // seconds.
        float rest = point.localPosition.y, low = rest, lowScale = 1, firstLow = -1;
        for (int i = 0; i < 100; i++) {
            Engine.Step(1 / 60f);
            if (firstLow < 0 && point.localPosition.y < rest - 0.01f) firstLow = Time.time;
            low = Math.Min(low, point.localPosition.y);
            lowScale = Math.Min(lowScale, point.localScale.y);
        }
        // With a 0.5 second delay the first drop must come within the following few frames, before
        // 0.56; the dot sinks 2 units and squashes to the set 0.6.
        Assert.InRange(firstLow, 0.5f, 0.56f);
        Assert.Equal(rest - 2, low, 2);
        Assert.Equal(0.6f, lowScale, 2);

        UnityEngine.Object.Destroy(anim);
        Play.Frames(1f);
        Assert.True(point == null && dot != null);
        // KillAll returning 0 shows no tween was still running after the component went away.
        Assert.Equal(0, DG.Tweening.DOTween.KillAll());
    }

    [Fact]
    public void VerticalStretchElementFitsTheActiveChildrenPlusSpacingForAll() {
        Play.Reset();
        var list = Go("list");
        var rect = list.AddComponent<RectTransform>();
        for (int i = 0; i < 3; i++) {
            var child = Go("item" + i, list.transform);
            child.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 50);
            // item1 is inactive, so the two active 50-high children give 100, and spacing of 10 is
            // added for all three children: 100 + 30 = 130.
            child.SetActive(i != 1);
        }
        var stretch = list.AddComponent<VerticalStretchElement>();
        stretch.spacing = 10;
        stretch.element = list.AddComponent<LayoutElement>();
        Engine.Step(1 / 60f);
        Assert.Equal(130, rect.sizeDelta.y);
        Assert.Equal(130, stretch.element.minHeight);
    }

    [Fact]
    public void ScreenAdapterScalesThePagesOnWideScreensOnly() {
        Play.Reset();
        (int w, int h) = (Screen.width, Screen.height);
        var scales = new List<float>();
        try {
            // At height 1000 these widths give aspect ratios 0.75, 0.66 and 0.5, which are
            // expected to scale pages to 0.7, 0.85 and 1, the last left unscaled.
            foreach (int width in new[] { 750, 660, 500 }) {
                Screen.width = width; Screen.height = 1000;
                var page = Go("page");
                Go("adapter").AddComponent<screenAdapter>().pages = new[] { page };
                Engine.Step(1 / 60f);
                scales.Add(page.transform.localScale.x);
            }
        } finally { (Screen.width, Screen.height) = (w, h); }
        Assert.Equal(new[] { 0.7f, 0.85f, 1f }, scales.ToArray(), (p, q) => Math.Abs(p - q) < 1e-4);
    }

    [Fact]
    public void UIRendererDepthSetsTheOrderOfTheActiveRenderers() {
        Play.Reset();
        var ui = Go("ui");
        var shown = Go("shown", ui.transform).AddComponent<SpriteRenderer>();
        var hidden = Go("hidden", ui.transform).AddComponent<SpriteRenderer>();
        hidden.gameObject.SetActive(false);
        ui.AddComponent<UIRendererDepth>().order = 5;
        Engine.Step(1 / 60f);
        // Only the active renderer gets order 5; the inactive one keeps the default 0.
        Assert.Equal((5, 0), (shown.sortingOrder, hidden.sortingOrder));
    }

    [Fact]
    public void UIWarpContentItemTakesItsGridPlaceAndNameAndInitializesValidIndexes() {
        Play.Reset();
        var content = Go("content").AddComponent<UIWarpContent>();
        content.maxPerLine = 3; content.cellWidth = 100; content.cellHeight = 50;
        content.cellWidthSpace = 10; content.cellHeightSpace = 5;
        var initialized = new List<(GameObject, int)>();
        content.onInitializeItem = (go, i) => initialized.Add((go, i));
        var item = Go("item", content.transform).AddComponent<UIWarpContentItem>();
        item.WarpContent = content;
        item.Index = 7;
        // Index 7 with 3 per line is row 2, column 1, so x = 1 × (100 + 10) = 110 and y = -2 × (50
        // + 5) = -110, and the name is padded to two digits.
        Near(new Vector3(110, -110, 0), item.transform.localPosition);
        Assert.Equal("07", item.name);
        item.Index = 12;
        Assert.Equal("12", item.name);
        // A negative index does not invoke onInitializeItem, so only 7 and 12 are recorded.
        item.Index = -1;
        Assert.Equal(new[] { (item.gameObject, 7), (item.gameObject, 12) }, initialized.ToArray());
    }

    [Fact]
    public void EventTrigerRunsANumberedActionOnceAndIgnoresOtherNames() {
        Play.Reset();
        var mail = Go("1");
        Go("trigger").AddComponent<EventTriger>().actionObj = mail.transform;
        Engine.Step(1 / 60f);
        // An action object with a numeric name is renamed 0 after one step; a non-numeric name is
        // left untouched by the next step.
        Assert.Equal("0", mail.name);
        mail.name = "news";
        Engine.Step(1 / 60f);
        Assert.Equal("news", mail.name);
    }

    [Fact]
    public void TempMoveFollowsItsTargetAtTheStartOffset() {
        Play.Reset();
        var target = Go("target");
        target.transform.position = new Vector3(1, 0, 0);
        var follower = Go("follower").AddComponent<tempMove>();
        follower.transform.position = new Vector3(3, 1, 0);
        follower.obj = target;
        // The first step records the offset from target to follower, (2, 1, 0); after the target
        // moves to (5, 5, 5) the follower sits at (7, 6, 5).
        Engine.Step(1 / 60f);
        target.transform.position = new Vector3(5, 5, 5);
        Engine.Step(1 / 60f);
        Near(new Vector3(7, 6, 5), follower.transform.position);
    }

    [Fact]
    public void UnityTestHidesTheLogViewAndItsButtonTogglesIt() {
        Play.Reset();
        var log = Go("LogView");
        var test = Go("test");
        var btn = Go("logBtn", test.transform).AddComponent<Button>();
        test.AddComponent<UnityTest>();
        // The first step hides the object named LogView; each click of logBtn then flips it.
        Engine.Step(1 / 60f);
        Assert.False(log.activeSelf);
        btn.onClick.Invoke();
        Assert.True(log.activeSelf);
        btn.onClick.Invoke();
        Assert.False(log.activeSelf);
    }

    [Fact]
    public void FpsLogAveragesTheFramesOfAtLeastOneSecond() {
        Play.Reset();
        Go("fps").AddComponent<FpsLog>();
        float before = FpsLog.getFps(), t0 = Time.realtimeSinceStartup;
        int frames = 0;
        // Steps until the reported rate changes, stopping after 1000 frames; the 5 ms sleep makes
        // real time pass between steps.
        while (FpsLog.getFps() == before && frames < 1000) {
            Engine.Step(1 / 60f);
            frames++;
            Thread.Sleep(5);
        }
        float elapsed = Time.realtimeSinceStartup - t0;
        Assert.True(elapsed >= 1);
        // The average must lie between frames per elapsed second and frames per one second, since
        // at least one real second passed.
        Assert.InRange(FpsLog.getFps(), frames / elapsed, frames / 1f);
    }

    [Fact]
    public void ITweenPathAnimationRunsThePathFromItsFirstNodeAgainAndCallsBack() {
        Play.Reset();
        var bird = Go("bird");
        var path = bird.AddComponent<iTweenPath>();
        path.nodes = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(10, 0, 0), new Vector3(10, 10, 0) };
        path.duringtime = 1;
        path.loopTimes = 1;
        // The bird starts off the path at (-5, -5), and within the first frame it must be close to
        // the first node.
        bird.transform.localPosition = new Vector3(-5, -5, 0);
        var anim = bird.AddComponent<iTweenPathAnimation>();
        Engine.Step(1 / 60f);
        Assert.True((bird.transform.localPosition - Vector3.zero).magnitude < 1);
        Play.Frames(0.5f);
        // Run restarts from node 0 mid-flight; with a one-second duration and one loop, 1.1
        // seconds reaches the last node.
        anim.Run();
        Near(Vector3.zero, bird.transform.localPosition);
        Play.Frames(1.1f);
        Near(new Vector3(10, 10, 0), bird.transform.localPosition);

        bool called = false;
        anim.Run(() => called = true);
        Near(Vector3.zero, bird.transform.localPosition);
        Play.Frames(1.1f);
        Assert.True(called);
    }

    [Fact]
    public void TripleGameChestManagerFromLuaReachesLogicAndChecksItsArguments() {
        LuaState lua = Lua();
        var err = Run(lua, @"local M = ixteria.TripleGameChestManager
            local r = {}
            for _, f in ipairs{function() M.removeChest() end, function() M.chestEventOver(true) end,
                    function() M.chestEventOver(1) end, function() M.New(1) end} do
                local ok, e = pcall(f)
                r[#r + 1] = ok and 'ok' or tostring(e)
            end
            return table.unpack(r)");
        // No Logic yet: both calls reach Logic.Instance.
        Assert.All(err[..2], e => Assert.Contains("Object reference not set", (string)e));
        // Passing 1 where a boolean is expected fails in the wrap's argument check before Logic is
        // touched, and New with an argument is rejected as a bad constructor call.
        Assert.Contains("boolean expected", (string)err[2]);
        Assert.Contains("invalid arguments to ctor method: ixteria.TripleGameChestManager.New", (string)err[3]);

        var logic = Go("TripleGame").AddComponent<Logic>();
        // An inactive Logic is enough for both calls and the constructor to succeed.
        logic.gameObject.SetActive(false);
        Assert.Equal(new object[] { true, true, "ixteria.TripleGameChestManager" }, Run(lua, @"local M = ixteria.TripleGameChestManager
            return pcall(M.removeChest), pcall(M.chestEventOver, true), tostring(M.New())"));
    }

    [Fact]
    public void BaseAndBaseImageFromLuaCompareAsUnityObjectsAndGiveTheSpriteLayout() {
        LuaState lua = Lua();
        var img = Go("portrait").AddComponent<CircleImage>();
        img.rectTransform.sizeDelta = new Vector2(100, 100);
        // The big sprite is 64 by 32 at 50 pixels per unit, so Lua sees preferred sizes 128 and
        // 64; the small one is 20 by 10 at 100, giving width 20.
        var big = Sprite.Create(new Texture2D(64, 32), new Rect(0, 0, 64, 32), new Vector2(0.5f, 0.5f), 50);
        var small = Sprite.Create(new Texture2D(20, 10), new Rect(0, 0, 20, 10), new Vector2(0.5f, 0.5f), 100);
        // overrideSprite replaces what the image draws and sizes by but leaves sprite as big; the
        // script also reads the layout defaults and tests two raycast points on the 100 by 100
        // circle, expecting the centre to hit and (45, 45) to miss.
        object[] r = Run(lua, @"local img, big, small = ...
            img.sprite = big
            local a, b, c = img.sprite == big, img.preferredWidth, img.preferredHeight
            img.overrideSprite = small
            return a, b, c, img.overrideSprite == small, img.sprite == big, img.preferredWidth, img.minWidth,
                img.flexibleHeight, img.layoutPriority, img:IsRaycastLocationValid({x = 0, y = 0}, nil),
                img:IsRaycastLocationValid({x = 45, y = 45}, nil), tostring(img), pcall(function() img.sprite = 5 end)",
            img, big, small);
        // Only the first 13 results are compared, so the error message after pcall's false is
        // ignored; false means assigning a number to sprite is rejected.
        Assert.Equal(new object[] { true, 128.0, 64.0, true, true, 20.0, 0.0, -1.0, 0.0, true, false, "portrait (CircleImage)", false },
            r[..13]);

        var a = Go("a").AddComponent<Base>();
        var b = Go("b").AddComponent<Base>();
        const string eq = "local a, b = ... return a == b, tostring(a)";
        Assert.Equal(new object[] { false, "a (Base)" }, Run(lua, eq, a, b));
        UnityEngine.Object.Destroy(a);
        UnityEngine.Object.Destroy(b);
        UnityEngine.Object.Destroy(img);
        Engine.Step(1 / 60f);
        // After destruction Lua compares the objects as Unity does, so two destroyed objects are
        // equal even when one is a Base and the other a CircleImage.
        Assert.Equal(true, Run(lua, eq, a, b)[0]);
        Assert.Equal(true, Run(lua, eq, img, b)[0]);
    }
}
