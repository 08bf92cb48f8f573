/*
 * Triple board behaviour that Awake publishes as the static Instance. Blocks are kept in a
 * dictionary keyed by cell id, which RecoverBoard rebuilds from a flat list and SetData updates.
 * Chests wait in a queue, and only the front one is shown. CreateBox opens it when none is open,
 * and removeChest or chestEventOver ends it. Monster and stamina data are read from Lua modules
 * through LuaManager, and Start runs the tutorial check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LuaFramework;
using LuaInterface;
using ixteria;

/// <summary>
/// Triple game board on the TripleGame prefab root. Blocks are its children; cells are 1-based
/// (x 1..ColumnMax, y 1..RowMax) and a block id is x*10+y. It also keeps the monster, the PVP
/// monster, the queue of chests and the score, and starts the tutorial.
/// </summary>
public class Logic : Base
{
    /// <summary>
    /// Filled by CreateMonster from the table that Lua's GetMonsterConfig returns. isBoss is true
    /// when either the caller or that table says so.
    /// </summary>
    public class MonsterConfig
    {
        public int id;
        public string boxModel;
        public int score;
        public int ttl;
        public string model;
        public int count;
        public bool isBoss;
    }

    /// <summary>
    /// Pairs a hidden chest object with its BoxType. The one at index 0 of _chests is the one shown
    /// while _chestOpen is true.
    /// </summary>
    class Chest
    {
        public GameObject model;
        public BoxType type;
    }

    /// <summary>
    /// Set in Awake, so Instance reads null before any Logic has woken, and the last Logic to wake
    /// replaces it.
    /// </summary>
    static Logic _instance = null;

    // Board size in cells and cell width in board units
    public int RowMax = 7;
    public int ColumnMax = 7;
    /// <summary>
    /// Cells are placed at whole multiples of this, so cell (1,1) sits at (0.17, 0.17), not at the
    /// board's origin.
    /// </summary>
    public float BlockWidth = 0.17f;
    // Animation times in seconds
    public float SwapTime = 0.2f;
    public float EliminateTime = 0.3f;
    public float EliminateTimeCross = 0.05f;
    public float DropAcceleration = 16f;
    public int RainbowTime = 30;

    public GameType GameType = GameType.GT_STAGE;
    public bool LuaNotifyInput = false;     // set by Lua while a plot plays: no input
    public int _totalScore = 0;
    public int nextBoxScore = 100;
    public bool _pvpEnd = false;

    // Resources paths and placements
    public string boxModel = "prefabs/triple_game/Box";
    public string monsterBoxModel = "prefabs/triple_game/MonsterBox";
    public string pvpMonsterModel = "prefabs/triple_game/MonsterPVP";
    public string moveTipsModel = "prefabs/triple_game/MoveTips";
    public Vector3 monsterPosition = new Vector3(0.611f, 1.447f, 0f);
    public Vector3 chestPosition = new Vector3(0.68f, 0.68f, -0.3f);
    public Vector3 moveTipsOffset = new Vector3(0f, 0f, -0.2f);
    public float shakeStrength = 0.03f;
    // Cameras for TripleGamePointToUIPoint, found by path
    public string gameCameraPath = "HomeSpace/Camera";
    public string uiCameraPath = "UICamera";

    private bool _forbiddenInput = false;
    /// <summary>
    /// Keyed by x*10+y, which stays unique only while RowMax is at most 9. With 7 rows, cell (3,5)
    /// is 35.
    /// </summary>
    private Dictionary<int, Block> _blocks = new Dictionary<int, Block>();
    private List<Chest> _chests = new List<Chest>();
    /// <summary>
    /// True exactly while _chests[0] is shown. OpenNextChest sets it and removeChest clears it.
    /// </summary>
    private bool _chestOpen = false;
    private Monster _monster = null;
    private MonsterPVP _monsterPVP = null;
    private GameObject _moveTips = null;
    private TripleGameUI _tripleUI = null;
    /// <summary>
    /// Both cameras are filled together on the first TripleGamePointToUIPoint call, and only this
    /// one is tested.
    /// </summary>
    private Camera _gameCamera = null;
    private Camera _uiCamera = null;
    /// <summary>
    /// Built once from the Lua config, so later changes to that config are not picked up.
    /// </summary>
    private Stamina _stamina = null;
    // Block prefabs under prefabs/triple_game by block type
    static readonly Dictionary<int, string> blockModels = new Dictionary<int, string>
    {
        { 1, "BlockBlue" }, { 2, "BlockGreen" }, { 3, "BlockLightBlue" }, { 4, "BlockPurple" }, { 5, "BlockRed" },
        { 6, "BlockYellow" }, { 20, "BlockBoom" }, { 30, "BlockCross" }, { 40, "BlockCross" }, { 82, "BlockRainbow" },
    };

    public static Logic Instance
    {
        get { return _instance; }
    }

    public bool ForbiddenInput
    {
        get { return _forbiddenInput; }
    }

    public void SetForbiddenInput(bool forbidden)
    {
        _forbiddenInput = forbidden;
    }

    // Linear, so a cell difference maps to a position difference.
    public Vector3 CalculatePositonWithPos(Vector2 pos)
    {
        // Cell (3,5) with BlockWidth 0.17 gives (0.51, 0.85, 0).
        return new Vector3(pos.x * BlockWidth, pos.y * BlockWidth, 0);
    }

    public bool IsPosInMatrix(Vector2 pos)
    {
        // Bounds are inclusive and 1-based, so row 0 and column 0 are outside.
        return pos.x >= 1 && pos.x <= ColumnMax && pos.y >= 1 && pos.y <= RowMax;
    }

    public Block GetBlockWithPos(Vector2 pos)
    {
        Block block = null;
        // The casts truncate, so (2.7, 3.2) looks up id 23. An empty cell gives null.
        _blocks.TryGetValue((int)pos.x * 10 + (int)pos.y, out block);
        return block;
    }

    // Type 0 clears the cell.
    public void SetData(Block block, int type)
    {
        // The key comes from block.pos, so the block must already stand at the cell it is stored
        // for.
        int id = (int)block.pos.x * 10 + (int)block.pos.y;
        if (type == 0)
        {
            // Only the entry is dropped. The block object stays alive and is the caller's to
            // destroy.
            _blocks.Remove(id);
            return;
        }
        block.blockType = (BlockType)type;
        _blocks[id] = block;
    }

    // The list holds one type per cell row by row, row y 1 first, ColumnMax cells a row; 0 leaves
    // the cell empty.
    public void RecoverBoard(List<int> board)
    {
        // Every stored block is destroyed before the map is cleared. Objects not in the map are
        // left alone.
        foreach (Block old in _blocks.Values)
        {
            if (old != null)
            {
                old.DestroySelf();
            }
        }
        _blocks.Clear();

        for (int i = 0; i < board.Count; i++)
        {
            if (board[i] == 0)
            {
                continue;
            }
            // A type with no entry in blockModels throws KeyNotFoundException here.
            GameObject go = Instantiate(Resources.Load("prefabs/triple_game/" + blockModels[board[i]])) as GameObject;
            go.transform.SetParent(transform);
            Block block = go.GetComponent<Block>();
            // Index i gives column i % ColumnMax + 1 and row i / ColumnMax + 1. With 7 columns, i
            // = 9 gives column 3, row 2, id 32.
            block.blockID = (i % ColumnMax + 1) * 10 + i / ColumnMax + 1;
            go.transform.localPosition = CalculatePositonWithPos(block.pos);
            SetData(block, board[i]);
        }
    }

    // A hand moves along the cells, step seconds per cell, looping until replaced or the game hides.
    public void SetMoveTips(List<Vector2> cells, float step)
    {
        // Drops an earlier hand first, so at most one exists.
        RemoveMoveTips();
        _moveTips = Instantiate(Resources.Load(moveTipsModel)) as GameObject;
        Transform tips = _moveTips.transform;
        tips.SetParent(transform);
        // cells must hold at least one cell. An empty list throws on cells[0].
        Vector3 start = CalculatePositonWithPos(cells[0]) + moveTipsOffset;
        tips.localPosition = start;

        Sequence sequence = DOTween.Sequence();
        // Targeting the hand's transform lets the DOKill in RemoveMoveTips stop this sequence too.
        sequence.SetTarget(tips);
        // Each loop starts by snapping the hand back, since the previous loop ended on the last
        // cell.
        sequence.AppendCallback(() =>
            {
                tips.localPosition = start;
            });
        for (int i = 1; i < cells.Count; i++)
        {
            sequence.Append(tips.DOLocalMove(CalculatePositonWithPos(cells[i]) + moveTipsOffset, step).SetEase(Ease.Linear));
        }
        // The hand rests one step on the last cell before the loop restarts.
        sequence.AppendInterval(step);
        sequence.SetLoops(-1);
    }

    private void RemoveMoveTips()
    {
        if (_moveTips != null)
        {
            // Kills without completing, so the hand is not jumped to its tween's end before it is
            // destroyed.
            _moveTips.transform.DOKill(false);
            Destroy(_moveTips);
            _moveTips = null;
        }
    }

    // Shakes the board sideways and back.
    public void Shake()
    {
        // The move is relative and yoyos six times (three out, three back) over 0.3 seconds,
        // ending where it began.
        transform.DOBlendableLocalMoveBy(new Vector3(shakeStrength, 0, 0), 0.05f).SetLoops(6, LoopType.Yoyo);
    }

    // Game camera world point -> screen point -> UI camera world point.
    public Vector3 TripleGamePointToUIPoint(Vector3 position)
    {
        if (_gameCamera == null)
        {
            // A path that finds nothing makes GetComponent throw NullReferenceException here.
            _gameCamera = GameObject.Find(gameCameraPath).GetComponent<Camera>();
            _uiCamera = GameObject.Find(uiCameraPath).GetComponent<Camera>();
        }
        Vector3 screenPoint = _gameCamera.WorldToScreenPoint(position);
        // The screen point keeps the depth from the game camera, and the UI camera uses that same
        // depth.
        return _uiCamera.ScreenToWorldPoint(screenPoint);
    }

    public void HideGame()
    {
        RemoveMoveTips();
        // Removing the hand first stops its endless sequence from outliving the view.
        gameObject.SetActive(false);
    }

    public bool isTripleGameVisible()
    {
        return gameObject.activeInHierarchy;
    }

    public TripleGameUI getUI()
    {
        if (_tripleUI == null)
        {
            // Found once by tag, then cached.
            _tripleUI = TaggedGameObjects.FindGameObjectWithTag("tripGameObj").GetComponent<TripleGameUI>();
        }
        return _tripleUI;
    }

    public void ResetScore()
    {
        _totalScore = 0;
    }

    public int GetMonsterBoxConfigID(int region, int island)
    {
        // Region 2, island 5 gives 205, and this stays unique while island is below 100.
        return region * 100 + island;
    }

    public bool CheckStaminaEffect()
    {
        // True when the rate Stamina gives for the player's current stamina is above 1.
        return GetStamina().GetStaminaRate(GetPlayerStamina()) > 1;
    }

    public string GetStaminaContent()
    {
        return GetStamina().GetStaminaContent(GetPlayerStamina());
    }

    // Rates come from tmpl.etc.stamina_rate, a list of {min, max, rate, content}.
    private Stamina GetStamina()
    {
        if (_stamina == null)
        {
            _stamina = new Stamina();
            // require returns the module table as the first result.
            LuaTable config = LuaManager.CallFunction("require", "tmpl.etc")[0] as LuaTable;
            LuaTable rates = config["stamina_rate"] as LuaTable;
            // A missing stamina_rate list leaves the Stamina without entries. Lua lists are read
            // from index 1.
            for (int i = 1; rates != null && i <= rates.Length; ++i)
            {
                LuaTable rate = rates[i] as LuaTable;
                _stamina.AddConfig(Convert.ToInt32(rate["min"]), Convert.ToInt32(rate["max"]),
                    Convert.ToInt32(rate["rate"]), Convert.ToString(rate["content"]));
            }
        }
        return _stamina;
    }

    private int GetPlayerStamina()
    {
        // Read again on every call, so the value follows the player's current stamina.
        LuaTable registry = LuaManager.CallFunction("require", "wrap.registry")[0] as LuaTable;
        LuaTable player = registry["player"] as LuaTable;
        return Convert.ToInt32(player["stamina"]);
    }

    public void CreateBox(string model, int count, BoxType type)
    {
        for (int i = 0; i < count; i++)
        {
            Chest chest = new Chest();
            // An empty or null model falls back to boxModel. Each chest starts hidden at
            // chestPosition.
            chest.model = Instantiate(Resources.Load(string.IsNullOrEmpty(model) ? boxModel : model)) as GameObject;
            chest.model.transform.SetParent(transform);
            chest.model.transform.localPosition = chestPosition;
            chest.model.SetActive(false);
            chest.type = type;
            _chests.Add(chest);
        }
        // When a chest is already open, the new ones wait in the queue.
        if (!_chestOpen)
        {
            OpenNextChest();
        }
    }

    public void CreateMonsterBox(string model, int count)
    {
        // An empty model falls back to monsterBoxModel, not the plain box.
        CreateBox(string.IsNullOrEmpty(model) ? monsterBoxModel : model, count, BoxType.BT_MONSTER);
    }

    // True while a chest is open; TripleGameUI refuses input then.
    public bool CheckMonsterBoxOpen()
    {
        return _chestOpen;
    }

    // One chest is open at a time; Lua runs its event and ends it through TripleGameChestManager.
    private void OpenNextChest()
    {
        // With an empty queue, _chestOpen stays false.
        if (_chests.Count == 0)
        {
            return;
        }
        _chestOpen = true;
        _chests[0].model.SetActive(true);
        getUI().ShowBox(true);
    }

    public void removeChest()
    {
        // Without this guard, the front chest of the queue would be destroyed before it was ever
        // shown.
        if (!_chestOpen)
        {
            return;
        }
        Destroy(_chests[0].model);
        _chests.RemoveAt(0);
        _chestOpen = false;
        getUI().ShowBox(false);
    }

    /// <summary>
    /// With checkNext false, the rest of the queue waits until a later CreateBox or
    /// chestEventOver(true) opens it.
    /// </summary>
    public void chestEventOver(bool checkNext)
    {
        removeChest();
        if (checkNext)
        {
            OpenNextChest();
        }
    }

    public void AddMonsterBoxNum(int num, Vector3 position)
    {
        for (int i = 0; i < num; i++)
        {
            // Adds to the UI counter once per unit, so num 3 makes three AddMonsterNum calls.
            getUI().AddMonsterNum();
        }
    }

    public void CreateMonster(bool isBoss)
    {
        LuaTable initLua = LuaManager.CallFunction("require", "triple.init")[0] as LuaTable;
        // When Lua returns nil, the method stops and the current monster stays.
        LuaTable value = (initLua["GetMonsterConfig"] as LuaFunction).Call(isBoss)[0] as LuaTable;
        if (value == null)
        {
            return;
        }
        MonsterConfig config = new MonsterConfig();
        config.id = Convert.ToInt32(value["id"]);
        config.boxModel = Convert.ToString(value["boxModel"]);
        config.score = Convert.ToInt32(value["score"]);
        config.ttl = Convert.ToInt32(value["ttl"]);
        config.model = Convert.ToString(value["model"]);
        config.count = Convert.ToInt32(value["count"]);
        config.isBoss = isBoss || Convert.ToBoolean(value["isBoss"]);

        if (_monster != null)
        {
            // The old monster is destroyed only once a new config has arrived.
            Destroy(_monster.gameObject);
        }
        GameObject go = Instantiate(Resources.Load(config.model)) as GameObject;
        go.transform.SetParent(transform);
        _monster = go.GetComponent<Monster>();
        // Prefabs without a Monster component get one added.
        if (_monster == null)
        {
            _monster = go.AddComponent<Monster>();
        }
        _monster.InitMonster(config, 0);
    }

    public Monster GetMonster()
    {
        return _monster;
    }

    public void RemoveMonster()
    {
        // Only the reference is dropped. The monster's object is not destroyed here.
        _monster = null;
    }

    public void RequestBornMonster()
    {
        LuaTable initLua = LuaManager.CallFunction("require", "triple.init")[0] as LuaTable;
        (initLua["RequestBornMonster"] as LuaFunction).Call();
    }

    // The PVP monster is made under the board on first use.
    internal MonsterPVP GetMonsterPVP()
    {
        if (_monsterPVP == null)
        {
            GameObject go = Instantiate(Resources.Load(pvpMonsterModel)) as GameObject;
            go.transform.SetParent(transform);
            // Placed in the board's local space, at monsterPosition.
            go.transform.localPosition = monsterPosition;
            _monsterPVP = go.GetComponent<MonsterPVP>();
            if (_monsterPVP == null)
            {
                _monsterPVP = go.AddComponent<MonsterPVP>();
            }
        }
        return _monsterPVP;
    }

    public void RemovePVPMonster()
    {
        if (_monsterPVP != null)
        {
            Destroy(_monsterPVP.gameObject);
            _monsterPVP = null;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // The tutorial starts only when CheckGuide, run after its config is loaded, says so.
        NewbieGuide guide = new NewbieGuide();
        guide.Init();
        guide.LoadConfig();
        if (guide.CheckGuide())
        {
            guide.StartGuide();
        }
    }
}
