/*
 * Exercises the triple-match game through its C# components, the HUD prefab and the Lua player
 * data. Open resets and starts the game, runs an optional Lua chunk, builds the HUD and the game
 * under their parents and steps one frame; the HUD root it keeps in ui is what Get, Active, Click
 * and the other path helpers search. Boards are laid with RecoverBoard from a 7×7 list made by
 * Board, and timed effects are checked by running frames with Play.Frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class TripleTests {
    static Transform ui;

    // What the Lua layer does to open the triple game: the HUD under Canvas/TripleUI, the game
    // under HomeSpace, the mode set, then a frame.
    static Logic Open(GameType type = GameType.GT_STAGE, string lua = null) {
        Play.Reset();
        AppConst.PatchServerUrl = Play.Serve();
        Assert.True(Play.Start());
        // The chunk runs before the game is built, so player flags such as newbee shape the board
        // it lays.
        if (lua != null) Play.Lua.DoString(lua);
        ui = ((GameObject)Object.Instantiate(Resources.Load("prefabs/ui/TripleUI"), GameObject.Find("Canvas/TripleUI").transform)).transform;
        Object.Instantiate(Resources.Load("prefabs/triple_game/TripleGame"), GameObject.Find("HomeSpace").transform);
        // The mode is set after instantiation and before the first frame runs.
        Logic.Instance.GameType = type;
        Engine.Step(1 / 60f);
        return Logic.Instance;
    }

    /// <summary>
    /// Row by row from y = 1 with x inner, so cell (x, y) lands at index (y − 1) × 7 + (x − 1); (3,
    /// 2) is index 9.
    /// </summary>
    static List<int> Board(Func<int, int, int> type) {
        var board = new List<int>();
        for (int y = 1; y <= 7; y++) for (int x = 1; x <= 7; x++) board.Add(type(x, y));
        return board;
    }

    /// <summary>
    /// Null for an empty cell or one outside the 7×7 matrix.
    /// </summary>
    static Block At(Logic logic, int x, int y) => logic.GetBlockWithPos(new Vector2(x, y));
    static T Get<T>(string path) => ui.Find(path).GetComponent<T>();
    static bool Active(string path) => ui.Find(path).gameObject.activeSelf;
    static void Click(string path) => Get<Button>(path).onClick.Invoke();
    static object Lua(string chunk) => Play.Lua.DoString(chunk).FirstOrDefault();
    /// <summary>
    /// Current clip of the Animation on the first child, the model.
    /// </summary>
    static string Clip(Component c) => c.transform.GetChild(0).GetComponent<Animation>().current;
    static IEnumerable<Transform> Kids(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);
    static Transform Child(Transform t, string name) => Kids(t).FirstOrDefault(c => c.name == name);

    static void Near(Vector3 e, Vector3 a) =>
        Assert.True(Vector3.Distance(e, a) < 1e-3f, $"({e.x}, {e.y}, {e.z}) != ({a.x}, {a.y}, {a.z})");

    [Fact]
    public void BoardCellsMapToPositionsAndRecoverBoardMakesTheBlocks() {
        Logic logic = Open();
        // Cell positions are linear with no offset, 0.17 per step on both axes: (3, 2) gives
        // (0.51, 0.34), and the step (1, −1) equals the gap between (4, 1) and (3, 2).
        Near(new Vector3(0.51f, 0.34f, 0), logic.CalculatePositonWithPos(new Vector2(3, 2)));
        Near(logic.CalculatePositonWithPos(new Vector2(1, -1)),
            logic.CalculatePositonWithPos(new Vector2(4, 1)) - logic.CalculatePositonWithPos(new Vector2(3, 2)));
        Assert.True(logic.IsPosInMatrix(new Vector2(1, 1)) && logic.IsPosInMatrix(new Vector2(7, 7)));
        Assert.False(logic.IsPosInMatrix(new Vector2(0, 1)) || logic.IsPosInMatrix(new Vector2(8, 1)) || logic.IsPosInMatrix(new Vector2(1, 8)));

        // Types: 0 empty at (7, 7), 82 rainbow at (3, 2), 30 horizontal cross on even rows, else x
        // % 6 + 1, so (5, 1) is 6, yellow, and an all-1 board is blue.
        logic.RecoverBoard(Board((x, y) => x == 7 && y == 7 ? 0 : x == 3 && y == 2 ? 82 : y % 2 == 0 ? 30 : x % 6 + 1));
        Block b = At(logic, 3, 2);
        // Named from its cell, x then y, and parented to the logic object.
        Assert.Equal("Block_32", b.name);
        Assert.Same(logic.transform, b.transform.parent);
        Assert.Equal(BlockType.BT_BLOCK_RAINBOW, b.blockType);
        Near(logic.CalculatePositonWithPos(new Vector2(3, 2)), b.transform.localPosition);
        Assert.Equal(BlockType.BT_BLOCK_YELLOW, At(logic, 5, 1).blockType);
        Assert.Equal(BlockType.BT_BLOCK_CROSS_H, At(logic, 4, 2).blockType);
        Assert.Null(At(logic, 7, 7));
        Assert.Null(logic.GetBlockWithPos(new Vector2(8, 1)));

        // SetData with 0 clears the cell at once.
        logic.SetData(b, 0);
        Assert.Null(At(logic, 3, 2));
        Block old = At(logic, 1, 1);
        // A new board replaces the old blocks; they are destroyed at the end of the frame, hence
        // the step before Unity's destroyed-object null check.
        logic.RecoverBoard(Board((x, y) => 1));
        Engine.Step(1 / 60f);
        Assert.True(old == null);
        Assert.Equal(BlockType.BT_BLOCK_BLUE, At(logic, 3, 2).blockType);
    }

    [Fact]
    public void ABlockIsSelectedSwapsBackDropsAndBreaksItsEgg() {
        Logic logic = Open();
        logic.RecoverBoard(Board((x, y) => 1));
        Block b = At(logic, 3, 2);
        Vector3 home = b.transform.localPosition;
        // Selection adds the frame prefab playing kuang1 while the model keeps its normal clip.
        b.PlaySelectedEffect();
        Assert.True(b.isSelected);
        Assert.Equal("kuang1", b.transform.Find("kuang-prefab(Clone)").GetComponent<Animator>().current);
        Assert.Equal("normal", Clip(b));

        // Moving toward (4, 2) clears the selection, reaches one BlockWidth right by 0.2 s and is
        // home again by 0.45 s.
        b.MoveAndBack(new Vector2(4, 2));
        Assert.False(b.isSelected);
        Play.Frames(0.2f);
        Near(home + new Vector3(logic.BlockWidth, 0, 0), b.transform.localPosition);
        Play.Frames(0.25f);
        Near(home, b.transform.localPosition);
        Assert.False(b.IsDoingAction());

        // Dropping 2 cells from y = 2 ends at y = 0 after 0.4 s, with landing playing and normal
        // queued after it.
        b.Drop(2);
        Assert.Equal("down", Clip(b));
        Assert.True(b.IsDoingAction());
        Play.Frames(0.4f);
        Near(logic.CalculatePositonWithPos(new Vector2(3, 0)), b.transform.localPosition);
        Assert.Equal("landing", Clip(b));
        Assert.Equal(new[] { "normal" }, b.transform.GetChild(0).GetComponent<Animation>().queued);

        // With health 3, the first break plays break and the second plays empty.
        b.Health = 3;
        b.Break();
        Assert.Equal("break", Clip(b));
        b.Break();
        Assert.Equal("empty", Clip(b));
    }

    [Fact]
    public void AnEliminatedBlockShakesItsNeighboursBurstsAndShootsTheMonster() {
        Logic logic = Open();
        logic.RecoverBoard(Board((x, y) => 2));
        logic.CreateMonster(false);
        Monster monster = logic.GetMonster();
        Block b = At(logic, 3, 2);
        // The end time is EliminateTime + 0.3; the cell is cleared at once, and after
        // EliminateTime each neighbour plays the hurt clip for its side, the model hides and the
        // burst effect appears.
        float end = b.StartEliminate(0, EliminateType.ET_NORMAL, 0, false);
        Assert.Equal(logic.EliminateTime + 0.3f, end, 3);
        Assert.Null(At(logic, 3, 2));
        Assert.Equal("dead", Clip(b));
        Play.Frames(logic.EliminateTime + 0.05f);
        Assert.Equal("hurt-l", Clip(At(logic, 2, 2)));
        Assert.Equal("hurt-r", Clip(At(logic, 4, 2)));
        Assert.Equal("hurt-u", Clip(At(logic, 3, 3)));
        Assert.Equal("hurt-d", Clip(At(logic, 3, 1)));
        Assert.False(b.MeshModel.activeSelf);
        Assert.NotNull(Child(logic.transform, "xiao_lv(Clone)"));

        // The block's bullet flies to the monster, which plays aida; the block object is then
        // destroyed and the bullet sits inactive under ObjectPool at the monster's position.
        Assert.True(Play.Until(() => monster.GetComponent<Animation>().current == "aida", 3));
        Assert.True(b == null);
        Transform bullet = GameObject.Find("ObjectPool").transform.Find("zidan-g");
        Assert.False(bullet.gameObject.activeSelf);
        Near(monster.transform.position, bullet.position);
    }

    [Fact]
    public void SpecialBlocksShowTheirMarkAndEliminateWithTheirEffect() {
        Logic logic = Open();
        logic.RecoverBoard(Board((x, y) => 3));
        logic.CreateMonster(false);
        // Each special type paired with the mark object it adds, set on blocks (1, 1) to (4, 1).
        var marks = new (SpecialBlockType, string)[] {
            (SpecialBlockType.SBT_BOOM_FIRST_3, "huo(Clone)"), (SpecialBlockType.SBT_BOOM_SECOND_5, "huo1(Clone)"),
            (SpecialBlockType.SBT_CROSS_H, "heng(Clone)"), (SpecialBlockType.SBT_CROSS_V, "shu(Clone)") };
        for (int i = 0; i < marks.Length; i++) {
            Block b = At(logic, i + 1, 1);
            b.specialType = marks[i].Item1;
            b.SetSpecialBlockEffect(marks[i].Item1, 0);
        }
        // Marks are checked after a frame, with each model scaled to 0.76.
        Engine.Step(1 / 60f);
        for (int i = 0; i < marks.Length; i++) {
            Block b = At(logic, i + 1, 1);
            Assert.NotNull(b.transform.Find(marks[i].Item2));
            Near(Vector3.one * 0.76f, b.transform.GetChild(0).localScale);
        }

        At(logic, 1, 1).StartEliminate(0, EliminateType.ET_BOOM, 0, false);
        At(logic, 3, 1).StartEliminate(0, EliminateType.ET_CROSS, 0, false);
        Block color = At(logic, 5, 5);
        color.specialType = SpecialBlockType.SBT_COLOR;
        // (6, 6) is added twice; the result 0.2 is the later of 0.1 and 0.2, so the first delay
        // for a cell is kept, and one bullet goes to each of the two cells.
        color.AddColorEliminatePosList(new Vector2(6, 6), 0.1f);
        color.AddColorEliminatePosList(new Vector2(6, 6), 0.5f);
        color.AddColorEliminatePosList(new Vector2(2, 5), 0.2f);
        Assert.Equal(0.2f, color.StartEliminate(0, EliminateType.ET_COLOR, 0, false), 3);
        Assert.Equal(2, Kids(logic.transform).Count(t => t.name == "zidan-c(Clone)"));
        Play.Frames(logic.EliminateTime + 0.05f);
        // After EliminateTime the 9gong effect and two zid-s effects are present.
        Assert.NotNull(Child(logic.transform, "9gong(Clone)"));
        Assert.Equal(2, Kids(logic.transform).Count(t => t.name == "zid-s_effect(Clone)"));
    }

    [Fact]
    public void AMonsterHitUntilDeadDropsBoxesAndTheNextComesAndABossTimesOut() {
        Logic logic = Open();
        logic.CreateMonster(false);
        Monster monster = logic.GetMonster();
        Engine.Step(1 / 60f);
        Transform bar = monster.transform.Find("bloodBar/bar");
        // With 60 points the blood bar drops to 0.4 and the hit clip plays, then stand.
        logic._totalScore = 60;
        monster.Attacked(Vector3.zero);
        Assert.Equal(0.4f, bar.localScale.x, 3);
        Assert.Equal("aida", monster.GetComponent<Animation>().current);
        Assert.Equal(new[] { "stand" }, monster.GetComponent<Animation>().queued);

        // A second hit in the frame of its death takes no more score and makes no second death.
        logic._totalScore = 230;
        monster.Attacked(Vector3.zero);
        monster.Attacked(Vector3.zero);
        // 230 − 100 = 130: the killing hit takes 100, and the second takes nothing.
        Assert.Equal(130, logic._totalScore);
        // The death opens the box layer, counts 1 of 10 and makes the next monster at once; the
        // dead one is gone after a frame.
        Assert.True(logic.CheckMonsterBoxOpen());
        Assert.True(Active("BoxLayer"));
        Assert.Equal("1/10", Get<Text>("TopLeft/MonsterCount/txtNum").text);
        Assert.NotSame(monster, logic.GetMonster());
        Engine.Step(1 / 60f);
        Assert.True(monster == null);
        Assert.False(logic.GetMonster().CheckBoss());

        // A boss entry shakes the board right and back within about a second, with the boss as the
        // only monster.
        logic.CreateMonster(true);
        Monster boss = logic.GetMonster();
        Vector3 home = logic.transform.localPosition;
        Play.Frames(0.55f);
        Assert.Single(Kids(logic.transform), t => t.GetComponent<Monster>() != null);
        Assert.True(logic.transform.localPosition.x > home.x + 0.01f);
        Play.Frames(0.4f);
        Near(home, logic.transform.localPosition);
        // A boss has two minutes; moving the Lua server time on 120 seconds times it out, clearing
        // the score, sending one born request to Lua and hiding the countdown, without counting a
        // kill.
        Assert.Equal("00:02:00", Get<Text>("Monster/txtCountDown").text);
        Lua("local p = require('wrap.registry').player p.curServerTime = p.curServerTime + 120");
        Engine.Step(1 / 60f);
        Assert.True(boss == null);
        Assert.Equal(0, logic._totalScore);
        Assert.Equal(1, Convert.ToInt32(Lua("return require('triple.init').bornRequests")));
        Assert.False(Active("Monster/txtCountDown"));
        Assert.Equal("1/10", Get<Text>("TopLeft/MonsterCount/txtNum").text);
    }

    [Fact]
    public void PVPBarsFollowTheScoresAndTheEndLeadsBackOrAgain() {
        Logic logic = Open(GameType.GT_PVP);
        TripleGameUI game = logic.getUI();
        game.ShowGameType(GameType.GT_PVP);
        Assert.True(Active("PVP") && !Active("TopLeft"));
        // Score 200 with an end time 60 seconds after the Lua server time gives a 1:00 countdown.
        game.AddPVPMonster(200, Convert.ToInt32(Lua("return require('wrap.registry').player.curServerTime")) + 60);
        Engine.Step(1 / 60f);
        Assert.Equal("00:01:00", Get<Text>("Monster/txtCountDown").text);
        // Of 200, own 150 leaves 25% on the HP bar and 75% on the self node, and the enemy's 199
        // leaves 1%; the slider catches up to 0.25 within about a second.
        game.SetPVPMonsterScore(true, 150);
        game.SetPVPMonsterScore(false, 199);
        Assert.Equal("25%", Get<Text>("PVP/HPNode/HPField/Self/Content").text);
        Assert.Equal("75%", Get<Text>("PVP/SelfNode/Self/Content").text);
        Assert.Equal("1%", Get<Text>("PVP/HPNode/HPField/Enemy/Content").text);
        Play.Frames(1.05f);
        Assert.Equal(0.25f, Get<Slider>("PVP/HPNode/HPField/Self").value, 2);

        logic.RecoverBoard(Board((x, y) => 4));
        // An elimination on the PVP board makes the PVP monster play its hit clip.
        At(logic, 2, 2).StartEliminate(0, EliminateType.ET_NORMAL, 0, false);
        Transform pvpMonster = null;
        Assert.True(Play.Until(() => (pvpMonster = logic.transform.Find("MonsterPVP(Clone)")) != null
            && pvpMonster.GetComponent<Animation>().current == "aida", 5));

        // A win with reward 5 ends the match, and later score updates change nothing shown.
        game.PlayPVPEndEffect(true, 5);
        Assert.True(logic._pvpEnd);
        Assert.True(Active("PVP/Win"));
        Assert.Equal("x5", Get<Text>("PVP/Reward/Count").text);
        game.SetPVPMonsterScore(true, 0);
        Assert.Equal("25%", Get<Text>("PVP/HPNode/HPField/Self/Content").text);
        Play.Frames(1.2f);
        // Again leaves for the island scene, sends Lua one join request and removes the PVP
        // monster a frame later.
        Assert.True(Active("PVP/btnAgain") && Active("PVP/Reward"));
        Click("PVP/btnAgain");
        Assert.False(logic._pvpEnd || logic.isTripleGameVisible() || ui.gameObject.activeSelf || Active("PVP/Win"));
        Assert.Equal("island", Lua("return require('ui.sceneManager').scene"));
        Assert.Equal(1, Convert.ToInt32(Lua("return require('ui.PVP').joinRequests")));
        Engine.Step(1 / 60f);
        Assert.True(pvpMonster == null);
    }

    [Fact]
    public void PlotBulletsReachThePreyAndFillItsBar() {
        Logic logic = Open();
        Plot plot = Plot.Instance;
        plot.Init();
        plot.createPrey();
        // The prey is created under the block board and starts in stand.
        RoleController prey = logic.transform.Find("BlockBoard/guai1(Clone)").GetComponent<RoleController>();
        Assert.Equal("stand", prey.GetComponent<Animation>().current);
        Transform bar = prey.transform.Find("bloodBar/bar");
        // 30 of the 60 needed for the next box fills half the prey's bar once the bullet hits; the
        // bullet object is then gone.
        logic._totalScore = 30;
        logic.nextBoxScore = 60;
        plot.play(new Vector3(0.5f, 0.5f, 0), 0.1f);
        Assert.True(Play.Until(() => prey.GetComponent<Animation>().current == "aida", 5));
        Assert.Equal(0.5f, bar.localScale.x, 3);
        Assert.Null(prey.transform.parent.Find("zd(Clone)"));
        // Destroying the prey plays dead and empties the bar.
        plot.destroyPrey();
        Assert.Equal("dead", prey.GetComponent<Animation>().current);
        Assert.Equal(0f, bar.localScale.x, 3);
    }

    [Fact]
    public void ChestsOpenOneAtATimeAndLuaEndsThem() {
        Logic logic = Open();
        // Two chests are made but only the first is shown.
        logic.CreateBox(null, 2, BoxType.BT_NORMAL);
        Transform[] chests = Kids(logic.transform).Where(t => t.name == "Box(Clone)").ToArray();
        Assert.Equal(new[] { true, false }, chests.Select(c => c.gameObject.activeSelf));
        Assert.True(logic.CheckMonsterBoxOpen() && Active("BoxLayer"));

        // Lua's end of the chest event removes the open chest, shows the next and refreshes the
        // gold from the player, keeping the box layer open.
        Lua("require('wrap.registry').player.gold = 2000 ixteria.TripleGameChestManager.chestEventOver(true)");
        Engine.Step(1 / 60f);
        Assert.True(chests[0] == null && chests[1].gameObject.activeSelf && Active("BoxLayer"));
        Assert.Equal("2000", Get<InputField>("TopLeft/Gold/InputField").text);
        Lua("ixteria.TripleGameChestManager.removeChest()");
        Assert.False(logic.CheckMonsterBoxOpen() || Active("BoxLayer"));

        // Ten kills show the box button; it makes three monster boxes and resets the count to
        // 0/10.
        logic.getUI().SetMonsterNum(10);
        Assert.True(Active("TopLeft/MonsterCount/btnBox"));
        Click("TopLeft/MonsterCount/btnBox");
        Assert.Equal(3, Kids(logic.transform).Count(t => t.name == "MonsterBox(Clone)"));
        Assert.Equal("0/10", Get<Text>("TopLeft/MonsterCount/txtNum").text);
    }

    [Fact]
    public void TheTutorialLaysItsBoardMasksTheCellsAndGoesToTheNextStep() {
        // The newbee flag makes Open lay the tutorial board, with purple at (7, 1).
        Logic logic = Open(lua: "require('wrap.registry').player.newbee = true");
        Assert.Equal(BlockType.BT_BLOCK_PURPLE, At(logic, 7, 1).blockType);
        var guide = new NewbieGuide();
        guide.Init();
        guide.LoadConfig();
        Assert.True(guide.CheckGuide() && guide.CheckBlockIndex(32) && !guide.CheckBlockIndex(33));
        Assert.Equal(BlockType.BT_BLOCK_LIGHTBLUE, guide.GetNewBlockType(2));
        Assert.Equal(30, guide.GetGuideScoreByStep());

        // The first step masks four cells, the first over (1, 1), and marks (3, 1) with the guide
        // effect.
        guide.PlayGuide();
        Assert.True(Active("GuideMask"));
        Transform[] masks = Kids(ui.Find("GuideMask")).Where(t => t.name == "TripleGuideMask(Clone)").ToArray();
        Assert.Equal(4, masks.Length);
        Near(At(logic, 1, 1).transform.position, masks[0].position);
        Assert.NotNull(At(logic, 3, 1).transform.Find("GuideEffect(Clone)"));
        // With no block in the step's second cell, the first cell and the other masks still show.
        guide.StopGuideEffect();
        logic.SetData(At(logic, 3, 2), 0);
        guide.PlayGuide();
        Assert.Equal(3, Kids(ui.Find("GuideMask")).Count(t => t.name == "TripleGuideMask(Clone)" && t.gameObject.activeSelf));

        // The next step shows the hand at (4, 1) plus the offset; the mask and its cell masks go
        // after a frame.
        guide.NextStep();
        Assert.Equal(2, guide.GetCurGuide);
        Transform hand = logic.transform.Find("MoveTips(Clone)");
        Vector3 offset = logic.moveTipsOffset;
        Near(logic.CalculatePositonWithPos(new Vector2(4, 1)) + offset, hand.localPosition);
        Engine.Step(1 / 60f);
        Assert.False(Active("GuideMask"));
        Assert.DoesNotContain(Kids(ui.Find("GuideMask")), t => t.name == "TripleGuideMask(Clone)");
        // The hand reaches (5, 2) within 1.2 s, and its height 0.55 s later lies between 0.18 and
        // 0.33.
        Play.Frames(1.2f);
        Near(logic.CalculatePositonWithPos(new Vector2(5, 2)) + offset, hand.localPosition);
        Play.Frames(0.55f);
        Assert.InRange(hand.localPosition.y, 0.18f, 0.33f);
        // A further step ends the tutorial.
        guide.NextStep();
        Assert.False(guide.CheckGuide());
    }

    [Fact]
    public void LuaRefreshesTheHudAndTheGoldCountsUp() {
        Logic logic = Open();
        // The HUD is filled from the Lua player at open, money grouped by thousands, and the shown
        // gold counts up to 1,000 within about a second.
        Assert.Equal("Rich Man", Get<Text>("TopRight/Name").text);
        Assert.Equal("123,456", Get<Text>("TopRight/Money").text);
        Assert.Equal("30/50", Get<Text>("Stamina/txtNum").text);
        Assert.False(logic.CheckStaminaEffect() || Active("Stamina/shuangbei"));
        Play.Frames(1.05f);
        Assert.Equal("1,000", Get<Text>("TopLeft/Gold/InputField/Text").text);

        Lua(@"local p = require('wrap.registry').player
            p.gold, p.shield, p.stamina = 3000, 2, 120
            local u = CallLuaUtil.GetInstance()
            u.RefreshGold({}) u.RefreshShield({}) u.RefreshStamina({}) u.ShowGuideMask({ show = true }) u.CastleTip({ value = true })");
        // Counting 1,000 up to 3,000 takes about a second, so halfway it reads between 1,500 and
        // 2,500.
        Play.Frames(0.5f);
        Assert.InRange(ixteria.FormatMoney.recover(Get<Text>("TopLeft/Gold/InputField/Text").text), 1500, 2500);
        Play.Frames(0.55f);
        Assert.Equal("3,000", Get<Text>("TopLeft/Gold/InputField/Text").text);
        Sprite full = Resources.Load<GameObject>("prefabs/ResRef/icon_003").GetComponent<SpriteRenderer>().sprite;
        // Two shields fill the first two icons; stamina 120 over a maximum of 50 shows the
        // shuangbei badge with x2.
        Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Get<Image>("TopLeft/Shield/Shield_" + i).sprite == full));
        Assert.Equal("120/50", Get<Text>("Stamina/txtNum").text);
        Assert.True(logic.CheckStaminaEffect() && Active("Stamina/shuangbei"));
        Assert.Equal("x2", logic.GetStaminaContent());
        Assert.Equal("x2", Get<Text>("Stamina/shuangbei/content/txtContent").text);
        Assert.True(Active("GuideMask") && Active("BottomRight/Back/Tips"));

        // Back at 30 of 50 the badge goes and the bar fills to 30 / 50 = 0.6.
        Lua("require('wrap.registry').player.stamina = 30 CallLuaUtil.GetInstance().RefreshStamina({})");
        Play.Frames(1.05f);
        Assert.False(Active("Stamina/shuangbei"));
        Assert.Equal(0.6f, Get<Image>("Stamina/Progress").fillAmount, 3);
    }

    [Fact]
    public void BackToCityHidesTheGameAndTheBottleAlsoOpensTheShop() {
        Logic logic = Open();
        // While input is forbidden Back does nothing, and Bottle does nothing while a chest is
        // open.
        logic.SetForbiddenInput(true);
        Click("BottomRight/Back");
        Assert.True(logic.isTripleGameVisible());
        logic.SetForbiddenInput(false);
        logic.CreateBox(null, 1, BoxType.BT_NORMAL);
        Click("BottomRight/Bottle");
        Assert.True(logic.isTripleGameVisible());
        logic.removeChest();

        // With neither, Bottle leaves for the island and opens the shop.
        Click("BottomRight/Bottle");
        Assert.False(logic.isTripleGameVisible() || ui.gameObject.activeSelf);
        Assert.Equal("island", Lua("return require('ui.sceneManager').scene"));
        Assert.Equal(true, Lua("return require('ui.shop').visible"));
    }

    [Fact]
    public void TheRainbowCountsDownThenRunsItsTime() {
        Logic logic = Open();
        // The count 3, 2, 1 takes a second each, then the rainbow runs RainbowTime seconds: after
        // 2 of 5 it shows 3 at font size 40, and after 5 the stamina bar returns.
        logic.RainbowTime = 5;
        logic.getUI().ShowBeginRainbowEffect();
        Engine.Step(1 / 60f);
        Assert.True(Active("RainbowBegin") && Active("RainbowBegin/Rainbow") && Active("RainbowBegin/Countdown_3"));
        Play.Frames(1f);
        Assert.True(Active("RainbowBegin/Countdown_2") && !Active("RainbowBegin/Countdown_3"));
        Play.Frames(2f);
        Assert.False(Active("RainbowBegin") || Active("Stamina/Bar") || Active("RainbowBegin/Countdown_1"));
        Assert.True(Active("Stamina/RainbowEffect") && Active("Stamina/Bar_rainbow"));
        Assert.Equal("MAX", Get<Text>("Stamina/txtNum").text);
        Play.Frames(2f);
        Assert.Equal("3", Get<Text>("Stamina/RainbowEffect/txtTime").text);
        Assert.Equal(40, Get<Text>("Stamina/RainbowEffect/txtTime").fontSize);
        Play.Frames(3f);
        Assert.False(Active("Stamina/RainbowEffect"));
        Assert.True(Active("Stamina/Bar"));
        Assert.Equal("30/50", Get<Text>("Stamina/txtNum").text);
    }

    [Fact]
    public void TheMissileChargesAndItsLaunchMakesABoomBlock() {
        Logic logic = Open();
        logic.RecoverBoard(Board((x, y) => 5));
        TripleGameUI game = logic.getUI();
        // Charging fills the missile button within 1.4 s; clicking it forbids input and shows the
        // ready panel until the panel is clicked.
        game.ShowMissileChargeEffect();
        Play.Frames(1.4f);
        Assert.Equal(1f, Get<Image>("BottomLeft/btnMissile/Progress").fillAmount, 3);
        Assert.True(Active("BottomLeft/btnMissile/Light") && !Active("BottomLeft/btnMissile/Missile/Highlight"));
        Click("BottomLeft/btnMissile");
        Assert.True(logic.ForbiddenInput && Active("MissileUI"));
        Assert.Equal("Missile ready!", Get<Text>("MissileUI/Content").text);
        Click("MissileUI");
        Assert.False(logic.ForbiddenInput || Active("MissileUI"));

        // The launch hides the missile and progress after 0.4 s and turns one block into a
        // first-stage boom; the reset brings the missile back at scale 1 by 0.75 s.
        game.ShowMissileLaunchEffect();
        Play.Frames(0.4f);
        Assert.False(Active("BottomLeft/btnMissile/Missile") || Active("BottomLeft/btnMissile/Progress"));
        Block[] booms = logic.GetComponentsInChildren<Block>().Where(b => b.specialType != SpecialBlockType.SBT_NORMAL).ToArray();
        Assert.Single(booms);
        Assert.Equal(SpecialBlockType.SBT_BOOM_FIRST_3, booms[0].specialType);
        Assert.NotNull(booms[0].transform.Find("huo(Clone)"));
        game.ResetMissileEffect();
        Play.Frames(0.75f);
        Assert.True(Active("BottomLeft/btnMissile/Missile"));
        Near(Vector3.one, ui.Find("BottomLeft/btnMissile/Missile").localScale);
    }

    [Fact]
    public void ComboAndGoldTipsPlayOnceAndHide() {
        Logic logic = Open();
        TripleGameUI game = logic.getUI();
        // A combo of 1 shows nothing, while 4 shows the combo tip with the ysz_002 sprite.
        game.CheckComboTips(1);
        Assert.False(Active("Tips/Combo"));
        game.CheckComboTips(4);
        Assert.True(Active("Tips/Combo"));
        Assert.Same(Resources.Load<GameObject>("prefabs/ResRef/ysz_002").GetComponent<SpriteRenderer>().sprite, Get<Image>("Tips/Combo").sprite);
        game.PopTipsGoldFull();
        Assert.True(Active("Tips/Gold"));
        Assert.Equal("金币已超上限", Get<Text>("Tips/Gold/Text").text);
        // The gold tip rises, then by 1.4 s both tips hide and the gold tip is back at the origin.
        Play.Frames(1.1f);
        Assert.True(ui.Find("Tips/Gold").localPosition.y > 0);
        Play.Frames(0.3f);
        Assert.False(Active("Tips/Gold") || Active("Tips/Combo"));
        Near(Vector3.zero, ui.Find("Tips/Gold").localPosition);
        // Over-stamina opens the Lua connectFacebookDialogUI.
        game.PopTipsStaminaOver();
        Assert.Equal(true, Lua("return require('ui.connectFacebookDialogUI').visible"));
    }
}
