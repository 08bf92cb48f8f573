/*
 * Drives the tutorial steps of the match-three board. Init pulls the Lua guide module, the player
 * table, the current step and the newbie flag. LoadConfig then uses the same Lua manager to read
 * every step's config into a dictionary keyed by step id, so Init must come first. Board cells are
 * stored as two-digit numbers, tens for x and units for y. StartGuide lays out the board for the
 * current step and PlayGuide shows swap hints and masks. NextStep clears the effects, advances the
 * step in Lua, reloads the status and applies the new step.
 */
using System;
using System.Collections.Generic;
using LuaFramework;
using LuaInterface;
using UnityEngine;

public class NewbieGuide
{
	/// <summary>
	/// 指引配置
	/// </summary>
	struct NewbieConfig
	{
		/// <summary>
		/// Block values passed to Logic.RecoverBoard for one-step and open-box steps.
		/// </summary>
		public List<int> board
		{
			get;
			set;
		}

		public NewbieType type
		{
			get;
			set;
		}

		/// <summary>
		/// Decoded from a two-digit number, so 23 becomes (2, 3).
		/// </summary>
		public Vector2 startPos
		{
			get;
			set;
		}

		public Vector2 stopPos
		{
			get;
			set;
		}

		/// <summary>
		/// Returned by GetGuideScoreByStep as the score that step's move adds.
		/// </summary>
		public int score
		{
			get;
			set;
		}

		/// <summary>
		/// Block types handed out by GetNewBlockType, where the argument is 1-based.
		/// </summary>
		public List<int> blocks
		{
			get;
			set;
		}

		/// <summary>
		/// Cells that PlayGuideEffect covers with a mask prefab.
		/// </summary>
		public List<Vector2> maskList
		{
			get;
			set;
		}

		/// <summary>
		/// Cells passed to Logic.SetMoveTips for the drag-hand hint.
		/// </summary>
		public List<Vector2> guideList
		{
			get;
			set;
		}
	};

	private int _curGuide;
	private bool _isNewbie;
	private LuaTable _guide;
	private LuaTable _player;

	/// <summary>
	/// Read when the object is constructed, so Logic.Instance must already exist then.
	/// </summary>
	private Logic _logic = Logic.Instance;
	private LuaManager _luaMgr;
	private TripleGameUI _tripleUI;
	private Dictionary<int, NewbieConfig> _newbieConfig = new Dictionary<int, NewbieConfig>();
	private List<GameObject> _maskList = new List<GameObject>();

	public int GetCurGuide
	{
		get { return _curGuide; }
	}

	public void LoadConfig()
	{
		LuaTable initLua = _luaMgr.CallFunction("require", "triple.init")[0] as LuaTable;
		LuaTable newbieConfig = (initLua["GetNewbieConfig"] as LuaFunction).Call()[0] as LuaTable;
		// Lua arrays are 1-based, so every loop runs from 1 to Length.
		for (int i = 1; i <= newbieConfig.Length; ++i)
		{
			NewbieConfig config = new NewbieConfig();
			LuaTable value = newbieConfig[i] as LuaTable;
			LuaTable boardLua = value["board"] as LuaTable;
			List<int> board = new List<int>();
			for (int j = 1; j <= boardLua.Length; ++j)
			{
				board.Add(Convert.ToInt32(boardLua[j]));
			}

			LuaTable blocksLua = value["blocks"] as LuaTable;
			List<int> blocks = new List<int>();
			for (int j = 1; j <= blocksLua.Length; ++j)
			{
				blocks.Add(Convert.ToInt32(blocksLua[j]));
			}

			int start = Convert.ToInt32(value["start"]);
			int stop = Convert.ToInt32(value["stop"]);

			LuaTable maskListLua = value["mask_list"] as LuaTable;
			List<Vector2> maskList = new List<Vector2>();
			for (int j = 1; j <= maskListLua.Length; ++j)
			{
				int pos = Convert.ToInt32(maskListLua[j]);
				// Integer division splits the encoding, so 45 gives (4, 5). Each coordinate can
				// only be 0 to 9.
				maskList.Add(new Vector2(pos/10, pos%10));
			}

			LuaTable guideListLua = value["guide_list"] as LuaTable;
			List<Vector2> guideList = new List<Vector2>();
			for (int j = 1; j <= guideListLua.Length; ++j)
			{
				int pos = Convert.ToInt32(guideListLua[j]);
				guideList.Add(new Vector2(pos/10, pos%10));
			}

			config.board = board;
			config.type = (NewbieType) Convert.ToInt32(value["type"]);
			config.startPos = new Vector2(start/10, start%10);
			config.stopPos = new Vector2(stop/10, stop%10);
			config.score = Convert.ToInt32(value["score"]);
			config.blocks = blocks;
			config.maskList = maskList;
			config.guideList = guideList;

			// Dictionary.Add throws on a duplicate id, so it also throws if LoadConfig is called a
			// second time.
			_newbieConfig.Add(Convert.ToInt32(value["id"]), config);
		}
	}

	private void LoadGuideStatus()
	{
		// Reads the live values from Lua, replacing the cached step and newbie flag.
		_curGuide = Convert.ToInt32((_guide["GetCurStep"] as LuaFunction).Call()[0]);
		_isNewbie = Convert.ToBoolean(_player["newbee"]);
	}

	public void Init()
	{
		_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
		_guide = _luaMgr.CallFunction("require", "guide.guide")[0] as LuaTable;
		LuaTable registryLua = _luaMgr.CallFunction("require", "wrap.registry")[0] as LuaTable;
		_player = registryLua["player"] as LuaTable;

		_tripleUI = GameObject.FindGameObjectWithTag("tripGameObj").GetComponent<TripleGameUI>();

		LoadGuideStatus();
	}

	public bool GetStartPos(int guide, ref Vector2 pos)
	{
		if (!_newbieConfig.ContainsKey(guide))
		{
			return false;
		}
		pos = _newbieConfig[guide].startPos;
		return true;
	}

	public bool GetStopPos(int guide, ref Vector2 pos)
	{
		if (!_newbieConfig.ContainsKey(guide))
		{
			return false;
		}
		pos = _newbieConfig[guide].stopPos;
		return true;
	}

	public int GetStartIndex(int guide)
	{
		if (!_newbieConfig.ContainsKey(guide))
		{
			return 0;
		}

		Vector2 startPos = _newbieConfig[guide].startPos;
		// Encodes the position again: (2, 3) gives 23. A missing step returns 0, which is also the
		// code for cell (0, 0).
		return (int) (startPos.x*10 + startPos.y);
	}

	public int GetStopIndex(int guide)
	{
		if (!_newbieConfig.ContainsKey(guide))
		{
			return 0;
		}

		Vector2 stopPos = _newbieConfig[guide].stopPos;
		return (int) (stopPos.x*10 + stopPos.y);
	}

	/// <summary>
	/// 获取当前操作增加的分数
	/// </summary>
	/// <returns></returns>
	public int GetGuideScoreByStep()
	{
		if (!CheckGuideIndex())
		{
			return -1;
		}

		// Returns -1 when the current step has no config.
		return _newbieConfig[_curGuide].score;
	}

	/// <summary>
	/// 获取指定指引的方块类型
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public BlockType GetNewBlockType(int num)
	{
		// num counts from 1. A num larger than the block list gives BT_EMPTY, and 0 would index -1
		// and throw.
		if (!CheckGuideIndex() || _newbieConfig[_curGuide].blocks.Count < num)
		{
			return BlockType.BT_EMPTY;
		}

		return (BlockType) _newbieConfig[_curGuide].blocks[(num - 1)];
	}

	public bool CheckGuideType(NewbieType type)
	{
		// All three must hold: the step has a config, its type matches and the player is still a
		// newbie.
		if (CheckGuideIndex() && (_newbieConfig[_curGuide].type == type) && CheckGuideStatus())
		{
			return true;
		}

		return false;
	}

	public bool CheckGuideStatus()
	{
		return _isNewbie;
	}

	/// <summary>
	/// 统一的检查函数
	/// </summary>
	/// <returns></returns>
	public bool CheckGuide()
	{
		// Unlike CheckGuideStatus, this reloads the step and flag from Lua before checking.
		LoadGuideStatus();   //读取新手状态
		if (!CheckGuideIndex())
		{
			return false;
		}

		return _isNewbie;
	}

	public bool CheckGuideIndex()
	{
		return _newbieConfig.ContainsKey(_curGuide);
	}

	public bool CheckBlockIndex(int blockIndex)
	{
		int startIndex = GetStartIndex(_curGuide);
		int stopIndex = GetStopIndex(_curGuide);
		// A result of 0 means there is no config for the step, so no block counts as part of the
		// guide.
		if (startIndex == 0 || stopIndex == 0)
		{
			return false;
		}

		// blockIndex uses the same two-digit encoding. Either end of the guided swap matches.
		if (startIndex == blockIndex || stopIndex == blockIndex)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 播放交换特效
	/// </summary>
	/// <param name="startPos"></param>
	/// <param name="stopPos"></param>
	private void PlayGuideEffect(Vector2 startPos, Vector2 stopPos)
	{
		//设置遮罩
		Block startBlock = _logic.GetBlockWithPos(startPos);
		Block stopBlock = _logic.GetBlockWithPos(stopPos);
		if (startBlock != null)
		{
			// Each block is given the other's position as the direction its effect points.
			startBlock.PlayGuideEffect(stopPos);
		}
		if (stopBlock != null)
		{
			stopBlock.PlayGuideEffect(startPos);
		}

		_tripleUI.RefreshGuideMask(true);
		// Each mask cell that holds a block gets a mask at its UI position under GuideMask. The
		// masks are kept in _maskList so StopGuideEffect can remove them.
		for (int i = 0; i < _newbieConfig[_curGuide].maskList.Count; ++i)
		{
			Vector2 pos = _newbieConfig[_curGuide].maskList[i];
			Block block = _logic.GetBlockWithPos(pos);
			if (block == null)
			{
				continue;
			}

			Vector3 maskPoint = _logic.TripleGamePointToUIPoint(block.transform.position);
			GameObject go = UnityEngine.Object.Instantiate(Resources.Load("prefabs/ui/TripleGuideMask")) as GameObject;
			go.transform.SetParent(_tripleUI.transform.FindChild("GuideMask"));
			go.transform.position = maskPoint;
			go.transform.localScale = Vector3.one;
			_maskList.Add(go);
		}
	}

	/// <summary>
	/// 播放拖拽小手特效
	/// </summary>
	private void PlayMoveBlockGuideEffect()
	{
		if (_newbieConfig[_curGuide].guideList.Count > 0)
		{
			_logic.SetMoveTips(_newbieConfig[_curGuide].guideList, 0.5f);
		}
	}

	/// <summary>
	/// 停止指引效果
	/// </summary>
	public void StopGuideEffect()
	{
		// Destroys and forgets every mask so the next PlayGuideEffect starts with none.
		foreach (GameObject mask in _maskList)
		{
			mask.SetActive(false);
			UnityEngine.Object.Destroy(mask);
		}
		_maskList.Clear();

		_tripleUI.RefreshGuideMask(false);
	}

	/// <summary>
	/// 布阵
	/// </summary>
	/// <param name="curConfig"></param>
	private void DoGuide(NewbieConfig curConfig)
	{
		// One-step and open-box steps restore a set board layout; move-block steps show the drag
		// hint.
		switch (curConfig.type)
		{
			case NewbieType.NT_ONESTEP:
				_logic.RecoverBoard(curConfig.board);
				break;
			case NewbieType.NT_MOVEBLOCK:
				PlayMoveBlockGuideEffect();
				break;
			case NewbieType.NT_OPENBOX:
				_logic.RecoverBoard(curConfig.board);
				break;
			default:
				break;
		}
	}

	public void StartGuide()
	{
		if (!CheckGuideIndex())
		{
			return;
		}

		NewbieConfig config = _newbieConfig[_curGuide];
		// StartGuide applies only the board-setting types, while NextStep runs DoGuide for every
		// type.
		if (config.type == NewbieType.NT_ONESTEP || config.type == NewbieType.NT_OPENBOX)
		{
			DoGuide(_newbieConfig[_curGuide]);
		}
	}

	public void PlayGuide()
	{
		if (!CheckGuideIndex())
		{
			return;
		}

		NewbieConfig config = _newbieConfig[_curGuide];
		if (config.type == NewbieType.NT_MOVEBLOCK || config.type == NewbieType.NT_ONESTEP)
		{
			PlayGuideEffect(config.startPos, config.stopPos);
		}
	}

	public void NextStep()
	{
		StopGuideEffect();
		LuaTable guideLua = _luaMgr.CallFunction("require", "guide.guide")[0] as LuaTable;
		(guideLua["nextStep"] as LuaFunction).Call();

		// CheckGuide reloads the step that Lua just advanced. If that step has no config, or the
		// player is no longer a newbie, nothing is applied.
		if (!CheckGuide())
		{
			return;
		}

		DoGuide(_newbieConfig[_curGuide]);
	}

	public void ShowFacebookGuide()
	{
		LuaTable guideLua = _luaMgr.CallFunction("require", "guide.guide")[0] as LuaTable;
		(guideLua["ShowFacebookDialog"] as LuaFunction).Call();
		// Reloads the step and flag so the cached values match what Lua reports after the dialog
		// call.
		LoadGuideStatus();
	}
}
