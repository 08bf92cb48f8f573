/*
 * Drives the HUD over the match-three board. It binds its child controls once, reads live player
 * values from a Lua registry table, and refreshes gold, shields, stamina, the monster counter, the
 * rich-player panel, the missile button, rainbow mode and the PVP overlays. Awake assigns handlers
 * on CallLuaUtil, binds controls in InitialCom, and only then runs LoadConfig, which writes Lua
 * text into those controls. Start caches Logic.Instance and the resting corner positions that the
 * slide tweens return to. FixedUpdate polls Lua for the stamina countdown in stage mode, or
 * derives the monster countdown from server time in PVP mode.
 */
using DG.Tweening;
using LuaFramework;
using LuaInterface;
using ixteria;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every FindChild path in this class is relative to this object's transform, so the prefab
/// hierarchy and these path strings must change together.
/// </summary>
public class TripleGameUI : MonoBehaviour {
	/// <summary>
	/// Assigned in Start, or lazily in AdjustUI; FixedUpdate, RefreshStamina and the input guard
	/// dereference it.
	/// </summary>
	private Logic _logic;
	//Lua 管理器
	private LuaManager _luaMgr;
	//lua 数据
	private LuaTable _player;
	//rich man
	private Transform _cashKingPortraitImg;
	private Transform _cashKingName;
	private Transform _cashKingMoney;
	/// <summary>
	/// Set by the Lua RefreshCashKing callback. While it is true, ShowTripleGameUI and
	/// ResponseQueryStealTarget skip the immediate refresh. A completed slide-in of the right panel
	/// then runs a slide-out, refresh and slide-in cycle that clears the flag.
	/// </summary>
	private bool _cashKingRefresh;
	private Transform _cashKingLayer;
	//结束界面
	private Transform _resetLayer;
	private Transform _boxLayer;
	//彩虹游戏开始效果
	private Transform _rainbowBeginEffectLayer;
	private Transform _rainbowBeginRainbowEffect;
	/// <summary>
	/// Countdown digits keyed 1 to 3, filled from the children Countdown_1 to Countdown_3;
	/// RefreshBeginCountdown indexes it by the float counter cast to int.
	/// </summary>
	private Dictionary<int, Transform> _rainbowBeginCountdownObj = new Dictionary<int, Transform>();
	/// <summary>
	/// Starting value of the pre-rainbow countdown; it drops by one per tick and is restored to 3
	/// after reaching 0.
	/// </summary>
	private float _rainbowBeginCountdown = 3;
	//体力条
	private Transform _barStamina;
	private Transform _barRainbow;
	//彩虹效果
	private Transform _rainbowEffect;
	private Text _txtRainbowTime;
	private bool _isRainbow;//是否为彩虹状态
	/// <summary>
	/// Copied from Logic.RainbowTime when rainbow mode starts and decremented once per
	/// RefreshRainbowTime tick.
	/// </summary>
	private float _rainbowTime;//彩虹关卡倒计时
	//游戏界面成员
	private Transform _topleft;
	/// <summary>
	/// Resting positions captured in Start; slides target these absolute values, so repeated show
	/// and hide cycles end at the same place.
	/// </summary>
	private Vector3 _topleftLocalPosition;
	private Transform _topright;
	private Vector3 _toprightLocalPosition;
	private Transform _bottomleft;
	private Transform _bottomright;
	#region Top 控件
	private Transform _staminaUI;
	private Transform _monsterUI;
	private InputField _goldText;
	/// <summary>
	/// Three shield icons matching the children Shield_1 to Shield_3; RefreshShield marks the first
	/// N as filled.
	/// </summary>
	private Image[] _shieldsImg = new Image[3];
	private Image _staminaProgress;
	private RectTransform _staminaBar;
	private RectTransform _staminaBarMask;
	private Text _staminaText;
	private GameObject _staminaOverflowEffect;
	private Text _staminaOverflowContent;
	/// <summary>
	/// Denominator of the stamina fill and the max shown in the stamina label, read from
	/// stamina_max in tmpl.etc.
	/// </summary>
	private int _staminaMax;
	private Image _rainBowIcon;
	private GameObject _returnTip;
	/// <summary>
	/// Language format string; FixedUpdate passes the regen unit as argument 0 and the Lua
	/// countdown as argument 1.
	/// </summary>
	private string _countDownFormat;
	/// <summary>
	/// Regen unit from the normal stamina_regen entry, shown inside the stamina countdown text.
	/// </summary>
	private int _staminaCount;
	private Text _txtCountDown;
	private Text _txtMonsterCountDown;
	private Text _txtBossName;
	private string _monsterCountDownFormat;
	private Button _btnBack;
	private Button _btnStamina;
	#endregion

	#region RESET 控件
	private Button _btnReset;
	private Button _btnBox;
	private Text _resetTimeText;
	private Text _resetCountText;
	#endregion
	//Tips
	public Text _tipsPowerText;
	public Text _tipsGoldText;
	public Image _tipsCombo;
	private bool _tipsIsPlaying;
	//条的最大长度
	private float _powerBarMaxWidth;

	/// <summary>
	/// Guide overlay; its BemaskTop image gets the bemask shader in InitialCom, and Lua toggles it
	/// through the ShowGuideMask callback.
	/// </summary>
	private GameObject _bemaskGuide;
	//Monster
	private Slider _MonsterProgress;
	private Text _txtMonsterNum;
	private Button _btnMonsterBox;
	private Image _monsterBoxBg;
	/// <summary>
	/// Box threshold: once _monsterNum reaches it, the box button replaces the background and
	/// OpenMonsterBox can act.
	/// </summary>
	private int _monsterNumMax = 10;
	private int _monsterNum;

	#region Missile
	private Button _btnMissile;
	private Image _missile;
	private Image _missileHighlight;
	private Image _missileProgress;
	private Image _missileLight;

	/// <summary>
	/// Panel opened by the missile button; while it is shown, Logic's input lock stays on until the
	/// panel itself is tapped.
	/// </summary>
	private GameObject _missileUI;
	#endregion

	private Image _blackMask;

	#region PVP-UI
	private GameObject _PVP;
	private Transform _self;
	private Text _selfPVPName;
	private Slider _selfPVPMonsterHP;
	private Text _selfPVPHPContent;
	private Text _selfPVPHPCount;
	private Transform _enemy;
	private Text _enemyPVPName;
	private Slider _enemyPVPMonsterHP;
	private Text _enemyPVPHPContent;
	private Text _enemyPVPHPCount;
	private Image _VSIcon;
	//初始的控件
	private Transform _HPField;
	private Transform _maskAnimation;
	private Image _iconReady;
	private Image _iconGo;
	private Image _iconWin;
	private Image _iconLose;
	private Button _btnAgain;
	private Button _btnChallenge;
	private Button _btnShare;
	private Image _iconReward;
	private Text _pvpRewardCount;
	//服务器传过来的数据
	int _pvpMonsterHP;
	int _pvpMonsterExpiry;
	//已经结束
	private bool _isEnd;
	#endregion
	/// <summary>
	/// The handlers are assigned with =, not added with +=. Each Lua-facing callback is routed to
	/// this instance's refresh methods before any control is bound.
	/// </summary>
	void Awake() {
		CallLuaUtil.GetInstance().CastleTip = (LuaTable msg) => {
			SetReturnButtonStatus(msg);
		};
		CallLuaUtil.GetInstance().BackToCity = (LuaTable msg) => {
			BackToCity();
		};
		CallLuaUtil.GetInstance().RefreshShield = (LuaTable msg) => {
			RefreshShield();
		};
		CallLuaUtil.GetInstance().RefreshGold = (LuaTable msg) => {
			RefreshGold();
		};
		CallLuaUtil.GetInstance().RefreshStamina = (LuaTable msg) => {
			RefreshStamina();
		};
		CallLuaUtil.GetInstance().ShowGuideMask = (LuaTable msg) => {
			// The Lua message carries a show value that is converted with Convert.ToBoolean.
			RefreshGuideMask(Convert.ToBoolean(msg["show"]));
		};
		CallLuaUtil.GetInstance().ResetQueryStealTarget = (LuaTable msg) => {
			ResponseQueryStealTarget();
		};
		CallLuaUtil.GetInstance().RefreshCashKing = (LuaTable msg) => {
			SetRefreshCashKing();
		};
		// Must precede LoadConfig, which writes text into controls such as _txtBossName, the PVP
		// buttons and _missileUI that InitialCom binds.
		InitialCom();

		_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
		LuaTable registry = _luaMgr.CallFunction("require", "wrap.registry")[0] as LuaTable;
		_player = registry["player"] as LuaTable;
		LoadConfig();
	}
	/// <summary>
	/// Runs after Awake, so all controls exist; it caches Logic and wires the back and bottle
	/// buttons, the bottle also opening the shop.
	/// </summary>
	void Start() {
		_logic = Logic.Instance;

		_btnBack.onClick.AddListener(delegate() {
			BackToCity();
		});
		_btnStamina.onClick.AddListener(delegate() {
			BackToCityAndShowShop();
		});
		// Fills gold, stamina, shields and the monster counter; it comes after the _logic
		// assignment because RefreshStamina queries Logic.
		InitDataOnRestart();
		// Recorded before any slide tween has run, so these are the prefab's resting positions.
		_topleftLocalPosition = _topleft.localPosition;
		_toprightLocalPosition = _topright.localPosition;
		RefreshCashKing();
	}

	/// <summary>
	/// Runs every physics step. In stage mode it requires ui.playerInfoUi and calls GetStCutdown, a
	/// second time when the first result is non-null, to read the stamina countdown. In PVP mode it
	/// shows the remaining monster time. Other game types leave both labels untouched.
	/// </summary>
	void FixedUpdate() {
		if (_logic.GameType == GameType.GT_STAGE) {
			if (_luaMgr == null) {
				_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
			}
			LuaTable PlayerUI = _luaMgr.CallFunction("require", "ui.playerInfoUi")[0] as LuaTable;
			string cdTime = null;
			if ((PlayerUI["GetStCutdown"] as LuaFunction).Call(null)[0] != null) {
				cdTime = (PlayerUI["GetStCutdown"] as LuaFunction).Call(null)[0].ToString();
			}
			// A null or empty countdown hides the label; otherwise the label is re-shown if needed
			// and its text is rebuilt on every step.
			if (cdTime == string.Empty || cdTime == null) {
				_txtCountDown.gameObject.SetActive(false);
			} else {
				if (_txtCountDown.IsActive() == false) {
					_txtCountDown.gameObject.SetActive(true);
				}
				_txtCountDown.text = string.Format(_countDownFormat, _staminaCount, cdTime);
			}
		} else if (_logic.GameType == GameType.GT_PVP) {
			// Example: expiry 1000 and server time 955 give 45 seconds. After
			// ResetPVPMonsterExpiry sets expiry to 0, the difference is negative and
			// SetMonsterCountDown hides the label.
			int time = _pvpMonsterExpiry - Convert.ToInt32(_player["curServerTime"]);
			SetMonsterCountDown(time);
		}
	}
	/// <summary>
	/// 初始控件
	/// </summary>
	private void InitialCom() {
		// Each lookup that chains GetComponent or gameObject throws if FindChild returns null, so
		// a renamed child stops Awake here.
		_cashKingPortraitImg = transform.FindChild("TopRight/Portrait/PortraitImg");
		_cashKingName = transform.FindChild("TopRight/Name");
		_cashKingMoney = transform.FindChild("TopRight/Money");
		_returnTip = transform.FindChild("BottomRight/Back/Tips").gameObject;
		_cashKingLayer = transform.FindChild("TopRight");
		_barStamina = transform.FindChild("Stamina/Bar");
		_barRainbow = transform.FindChild("Stamina/Bar_rainbow");
		_rainbowEffect = transform.FindChild("Stamina/RainbowEffect");
		_txtRainbowTime = transform.FindChild("Stamina/RainbowEffect/txtTime").GetComponent<Text>();
		_rainbowBeginEffectLayer = transform.FindChild("RainbowBegin");
		_rainbowBeginRainbowEffect = transform.FindChild("RainbowBegin/Rainbow");
		// Fills only keys 1, 2 and 3, the keys RefreshBeginCountdown reads.
		for (int i = 1; i <= 3; i++) {
			_rainbowBeginCountdownObj[i] = transform.FindChild("RainbowBegin/Countdown_" + i);
		}
		_boxLayer = transform.FindChild("BoxLayer");
		_txtCountDown = transform.FindChild("Stamina/CountDown").GetComponent<Text>();
		_txtMonsterCountDown = transform.FindChild("Monster/txtCountDown").GetComponent<Text>();
		_txtBossName = transform.FindChild("Monster/txtCountDown/txtBoss").GetComponent<Text>();
		_btnBack = transform.FindChild("BottomRight/Back").GetComponent<Button>();
		_btnStamina = transform.FindChild("BottomRight/Bottle").GetComponent<Button>();
		_goldText = transform.FindChild("TopLeft/Gold/InputField").GetComponent<InputField>();
		//Shield
		for (int i = 0; i < 3; i++) {
			_shieldsImg[i] = transform.FindChild("TopLeft/Shield/Shield_" + (i + 1)).GetComponent<Image>();
		}

		_staminaProgress = transform.FindChild("Stamina/Progress").GetComponent<Image>();
		_staminaBar = transform.FindChild("Stamina/Bar").GetComponent<RectTransform>();
		_staminaBarMask = transform.FindChild("Stamina/BarMask").GetComponent<RectTransform>();
		_staminaText = transform.FindChild("Stamina/txtNum").GetComponent<Text>();
		_staminaOverflowEffect = transform.FindChild("Stamina/shuangbei").gameObject;
		_staminaOverflowContent = transform.FindChild("Stamina/shuangbei/content/txtContent").GetComponent<Text>();
		// Shaders are assigned by name; Shader.Find returns null when the named shader is not
		// available to the build.
		_staminaBar.GetComponent<SpriteRenderer>().material.shader = Shader.Find("bemask");
		_staminaBarMask.GetComponent<SpriteRenderer>().material.shader = Shader.Find("mask");
		_powerBarMaxWidth = _staminaBar.sizeDelta.x;
		//怪兽吃新手引导时设置半透明
		_bemaskGuide = transform.FindChild("GuideMask").gameObject;
		_bemaskGuide.transform.FindChild("BemaskTop").GetComponent<Image>().material.shader = Shader.Find("bemask");
		//Monster
		_txtMonsterNum = transform.FindChild("TopLeft/MonsterCount/txtNum").GetComponent<Text>();
		_btnMonsterBox = transform.FindChild("TopLeft/MonsterCount/btnBox").GetComponent<Button>();
		_monsterBoxBg = transform.FindChild("TopLeft/MonsterCount/Box").GetComponent<Image>();
		// The box button goes through OpenMonsterBox, which applies the input guard and the count
		// threshold itself.
		_btnMonsterBox.onClick.AddListener(OpenMonsterBox);
		//动画层父节点
		_topleft = transform.FindChild("TopLeft");
		_topright = transform.FindChild("TopRight");
		_bottomleft = transform.FindChild("BottomLeft");
		_bottomright = transform.FindChild("BottomRight");
		//通过lua控制的父节点
		_staminaUI = transform.FindChild("Stamina");
		_monsterUI = transform.FindChild("Monster");
		//Missile
		_btnMissile = _bottomleft.FindChild("btnMissile").GetComponent<Button>();
		// Opening is ignored while input is already locked. Once open, only the panel's own click
		// handler below unlocks input and hides it, so the two handlers pair one to one.
		_btnMissile.onClick.AddListener(() => {
			if (_logic.ForbiddenInput == false) {
				_logic.SetForbiddenInput(true);
				_missileUI.SetActive(true);
			}
		});
		_missile = _bottomleft.FindChild("btnMissile/Missile").GetComponent<Image>();
		_missileHighlight = _bottomleft.FindChild("btnMissile/Missile/Highlight").GetComponent<Image>();
		_missileProgress = _bottomleft.FindChild("btnMissile/Progress").GetComponent<Image>();
		_missileLight = _bottomleft.FindChild("btnMissile/Light").GetComponent<Image>();
		// Endless linear spin of the light, 180 degrees per 3 seconds; nothing in this class kills
		// it.
		_missileLight.transform.DOLocalRotate(new Vector3(0, 0, 180), 3).SetEase(Ease.Linear).SetLoops(-1);
		_missileUI = transform.FindChild("MissileUI").gameObject;
		transform.FindChild("MissileUI").GetComponent<Button>().onClick.AddListener(() => {
			_logic.SetForbiddenInput(false);
			_missileUI.SetActive(false);
		});
		//黑色背景
		_blackMask = transform.FindChild("BlackMask").GetComponent<Image>();
		//PVP
		_PVP = transform.FindChild("PVP").gameObject;
		_self = _PVP.transform.FindChild("SelfNode/Self");
		_HPField = _PVP.transform.FindChild("HPNode/HPField");
		_enemy = _PVP.transform.FindChild("EnemyNode/Enemy");
		//Player UI
		_selfPVPName = _self.transform.FindChild("Name").GetComponent<Text>();
		_selfPVPHPCount = _self.transform.FindChild("Content").GetComponent<Text>();
		_selfPVPMonsterHP = _HPField.transform.FindChild("Self").GetComponent<Slider>();
		_selfPVPHPContent = _HPField.transform.FindChild("Self/Content").GetComponent<Text>();
		//Enemy UI
		_enemyPVPName = _enemy.transform.FindChild("Name").GetComponent<Text>();
		_enemyPVPHPCount = _enemy.transform.FindChild("Content").GetComponent<Text>();
		_enemyPVPMonsterHP = _HPField.transform.FindChild("Enemy").GetComponent<Slider>();
		_enemyPVPHPContent = _HPField.transform.FindChild("Enemy/Content").GetComponent<Text>();
		//VS图标
		_VSIcon = _HPField.transform.FindChild("VS_Icon").GetComponent<Image>();
		//“Ready” “Go!”图标
		_maskAnimation = _PVP.transform.FindChild("MaskAnimation");
		_iconReady = _PVP.transform.FindChild("Ready").GetComponent<Image>();
		_iconGo = _PVP.transform.FindChild("Go").GetComponent<Image>();
		//游戏结果
		_iconWin = _PVP.transform.FindChild("Win").GetComponent<Image>();
		_iconLose = _PVP.transform.FindChild("Lose").GetComponent<Image>();
		//按钮
		_btnAgain = _PVP.transform.FindChild("btnAgain").GetComponent<Button>();
		// Only "again" makes EndPVP request RestartJoinPVP after returning to the island; the
		// challenge and share buttons pass an empty type and only return.
		_btnAgain.onClick.AddListener(() => { EndPVP("again"); });
		_btnChallenge = _PVP.transform.FindChild("btnChallenge").GetComponent<Button>();
		_btnChallenge.onClick.AddListener(() => { EndPVP(string.Empty); });
		_btnShare = _PVP.transform.FindChild("btnShare").GetComponent<Button>();
		_btnShare.onClick.AddListener(() => { EndPVP(string.Empty); });
		//Reward
		_iconReward = _PVP.transform.FindChild("Reward").GetComponent<Image>();
		_pvpRewardCount = _PVP.transform.FindChild("Reward/Count").GetComponent<Text>();
	}
	/// <summary>
	/// 读取配置
	/// </summary>
	private void LoadConfig() {
		// Convert maps missing (null) numeric entries to 0, so absent
		// stamina_regen.normal.regen_unit or stamina_max keys silently become zero.
		LuaTable language = _luaMgr.CallFunction("require", "util.lang")[0] as LuaTable;
		LuaTable config = _luaMgr.CallFunction("require", "tmpl.etc")[0] as LuaTable;
		LuaTable staminaConfig = config["stamina_regen"] as LuaTable;
		LuaTable normalConfig = staminaConfig["normal"] as LuaTable;
		LuaTable vipConfig = staminaConfig["vip"] as LuaTable;
		this._staminaCount = Convert.ToInt32(normalConfig["regen_unit"]);
		this._countDownFormat = Convert.ToString(language["stamina"]);
		this._staminaMax = Convert.ToInt32(config["stamina_max"]);
		_txtBossName.text = Convert.ToString(language["boss"]);
		_iconReward.transform.FindChild("Content").GetComponent<Text>().text = Convert.ToString(language["pvp_16"]);
		_btnAgain.transform.FindChild("Content").GetComponent<Text>().text = Convert.ToString(language["pvp_10"]);
		_btnChallenge.transform.FindChild("Content").GetComponent<Text>().text = Convert.ToString(language["pvp_11"]);
		_btnShare.transform.FindChild("Content").GetComponent<Text>().text = Convert.ToString(language["pvp_17"]);
		_missileUI.transform.FindChild("Content").GetComponent<Text>().text = Convert.ToString(language["combom1"]);
		_missileUI.transform.FindChild("Content_2").GetComponent<Text>().text = Convert.ToString(language["combom2"]);
	}
	/// <summary>
	/// 设置怪物降临的倒计时
	/// </summary>
	public void SetMonsterCountDown(int second) {
		// Non-positive input hides the label. Positive input is formatted as H:MM:SS with hours
		// unpadded. Example: 3725 gives hour 1, minute 2, end 5, shown as 1:02:05; 59 shows
		// 00:00:59.
		if (second <= 0) {
			_txtMonsterCountDown.gameObject.SetActive(false);
		} else {
			if (_txtMonsterCountDown.IsActive() == false) {
				_txtMonsterCountDown.gameObject.SetActive(true);
			}
			int hour = second / 3600;
			int minute = (second - hour * 3600) / 60;
			int end = second - hour * 3600 - minute * 60;
			string content = string.Empty;
			if (hour != 0) {
				content += hour + ":";
			} else {
				content += "00:";
			}
			if (minute == 0) {
				content += "00:";
			} else if (minute < 10) {
				content += "0" + minute + ":";
			} else {
				content += minute + ":";
			}
			if (end == 0) {
				content += "00";
			} else if (end < 10) {
				content += "0" + end;
			} else {
				content += end;
			}
			_txtMonsterCountDown.text = content;
			// In the last 30 seconds, each call starts a 0.7 s linear tint, red on even seconds
			// and white on odd ones, so successive seconds alternate the color.
			if (second <= 30 && (second % 2 == 0)) {
				Sequence s = DOTween.Sequence();
				s.Append(_txtMonsterCountDown.DOBlendableColor(Color.red, 0.7f).SetEase(Ease.Linear));
			} else if (second <= 30 && (second % 2 == 1)) {
				Sequence s = DOTween.Sequence();
				s.Append(_txtMonsterCountDown.DOBlendableColor(Color.white, 0.7f).SetEase(Ease.Linear));
			}
		}
	}
	/// <summary>
	/// 设置遮罩状态
	/// </summary>
	public void RefreshGuideMask(bool show) {
		_bemaskGuide.SetActive(show);
	}
	/// <summary>
	/// 显示某个位置有新的Castle的时候要显示小红点
	/// </summary>
	/// <param name="msg">Msg.</param>
	private void SetReturnButtonStatus(LuaTable msg) {
		// _luaMgr is assigned in Awake only after the delegates are registered, so this handler
		// resolves it itself if it is still null.
		if (_luaMgr == null) {
			_luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
		}
		LuaTable log = _luaMgr.CallFunction("require", "core.log")[0] as LuaTable;
		LuaFunction trace = log["debug"] as LuaFunction;
		// Logs the flag through Lua's core.log debug function, then shows or hides the red-dot tip
		// on the back button.
		trace.Call("ReturnButton is have red point = " + Convert.ToBoolean(msg["value"]));
		_returnTip.gameObject.SetActive(Convert.ToBoolean(msg["value"]));
	}
	/// <summary>
	/// 显示层
	/// </summary>
	/// <param name="isActive"></param>
	public void SetTopActive(bool isActive) {
		// Looks up the Top child on every call instead of caching it.
		transform.FindChild("Top").gameObject.SetActive(isActive);
	}
	/// <summary>
	/// 按钮是否可以点击，在dialog弹出的时候,弹回来恢复
	/// </summary>
	public void SetButtonEnabled(bool isEnabled) {
		// Disabling the Button components keeps the buttons visible but stops clicks; the
		// BtnClickEffect on Bottom/Back is toggled alongside.
		_btnBack.enabled = isEnabled;
		_btnStamina.enabled = isEnabled;
		this.transform.FindChild("Bottom/Back").GetComponent<BtnClickEffect>().enabled = isEnabled;
	}

	/// <summary>
	/// Re-reads gold, stamina and shields from Lua; the monster counter is refreshed from the local
	/// _monsterNum, not from Lua data.
	/// </summary>
	public void InitDataOnRestart() {
		RefreshGold();
		RefreshStamina();
		RefreshShield();
		RefreshMonsterNum();
	}
	/// <summary>
	/// 刷新金币
	/// </summary>
	public void RefreshGold() {
		// Shows raw gold with Convert.ToString, unlike the rich-player panel, which formats with
		// FormatMoney.
		_goldText.text = Convert.ToString(_player["gold"]);
	}
	/// <summary>
	/// 刷新护盾
	/// </summary>
	public void RefreshShield() {
		// Example: shield 2 gives icon_003 on slots 0 and 1 and icon_002 on slot 2; values of 3 or
		// more fill all three slots, and 0 or less fill none. SetNativeSize resizes each image to
		// its new sprite.
		int shield = Convert.ToInt32(_player["shield"]);
		for (int i = 0; i < 3; i++) {
			if (i < shield) {
				_shieldsImg[i].sprite = Resources.Load<GameObject>("prefabs/ResRef/icon_003").
					GetComponent<SpriteRenderer>().sprite;
			} else {
				_shieldsImg[i].sprite = Resources.Load<GameObject>("prefabs/ResRef/icon_002").
					GetComponent<SpriteRenderer>().sprite;
			}
			_shieldsImg[i].SetNativeSize();
		}
	}
	/// <summary>
	/// 刷新体力
	/// </summary>
	public void RefreshStamina() {
		// Tweens the fill to stamina over max in 1 s; for example 45 of 60 gives 0.75. Stamina
		// above max only shows a full bar, while the label still shows the raw value, such as
		// 75/60.
		int stamina = Convert.ToInt32(_player["stamina"]);
		_staminaProgress.DOFillAmount((float)stamina / _staminaMax, 1);
		_staminaText.text = stamina.ToString() + "/" + _staminaMax.ToString();
		// The overflow glow fades in only when Logic reports the condition and the effect is
		// hidden. It fades out and is deactivated only when the condition clears while the effect
		// is shown. The other two combinations change nothing, so repeated calls do not restart a
		// fade.
		if (_logic.CheckStaminaEffect() && !_staminaOverflowEffect.activeSelf) {
			_staminaOverflowEffect.SetActive(true);
			Material glow = _staminaOverflowEffect.transform.FindChild("jindutiao-guang").GetComponent<SpriteRenderer>().material;
			// The zero-duration fade snaps alpha to 0, so the 1 s fade-in always starts from
			// transparent.
			glow.DOFade(0, 0);
			glow.DOFade(1, 1);
			_staminaOverflowContent.text = _logic.GetStaminaContent();
		} else if (!_logic.CheckStaminaEffect() && _staminaOverflowEffect.activeSelf) {
			Material glow = _staminaOverflowEffect.transform.FindChild("jindutiao-guang").GetComponent<SpriteRenderer>().material;
			glow.DOFade(0, 1).OnComplete(() => {
				_staminaOverflowEffect.SetActive(false);
			});
		}
	}

	/// <summary>
	/// Only guarantees _logic is set, for callers that may run before Start.
	/// </summary>
	public void AdjustUI() {
		if (_logic == null) {
			_logic = Logic.Instance;
		}
	}

	private void OpenBox() { }

	/// <summary>
	/// 显示宝箱
	/// </summary>
	/// <param name="value"></param>
	public void ShowBox(bool value) {
		_boxLayer.gameObject.SetActive(value);
	}

	/// <summary>
	/// 黑色背景
	/// </summary>
	/// <param name="show"></param>
	public void ShowBlackBG(bool show) {
		// DOKill(false) stops the running fade without completing it, so the new fade starts from
		// the current alpha and quick toggles reverse smoothly instead of stacking.
		if (show) {
			_blackMask.DOKill(false);
			_blackMask.DOFade(1, 0.5f);
		} else {
			_blackMask.DOKill(false);
			_blackMask.DOFade(0, 0.5f);
		}
	}
	/// <summary>
	/// 触控输入检查
	/// </summary>
	private bool CheckTripleGameInput() {
		//断电重连时不允许输入
		if (_logic.ForbiddenInput) {
			return false;
		}
		//剧情播放时
		if (_logic.LuaNotifyInput) {
			return false;
		}
		// An open monster box also blocks input. All three guards must pass for BackToCity,
		// BackToCityAndShowShop or OpenMonsterBox to proceed.
		if (_logic.CheckMonsterBoxOpen()) {
			return false;
		}
		return true;
	}
	#region 按钮动作
	/// <summary>
	/// 返回岛屿界面
	/// </summary>
	private void BackToCity() {
		// After the guard, it hides the board through Logic, deactivates this UI at once with no
		// slide, and hands the scene change to Lua's TripleToIsland.
		if (!CheckTripleGameInput()) {
			return;
		}
		_logic.HideGame();
		ShowTripleGameUI(false, false);
		LuaTable SceneManager = _luaMgr.CallFunction("require", "ui.sceneManager")[0] as LuaTable;
		(SceneManager["TripleToIsland"] as LuaFunction).Call();
	}
	/// <summary>
	/// 返回岛屿界面并打开Shop界面
	/// </summary>
	private void BackToCityAndShowShop() {
		// The guard is checked here because BackToCity returns nothing. Once it has passed, the
		// shop is opened with SetActive(true) right after the island switch is requested.
		if (!CheckTripleGameInput()) {
			return;
		}
		BackToCity();
		LuaTable shopUI = _luaMgr.CallFunction("require", "ui.shop")[0] as LuaTable;
		(shopUI["SetActive"] as LuaFunction).Call(new object[] { true });
	}
	#endregion

	/// <summary>
	/// Showing slides the left panel 185 units right of its rest position over 0.5 s. Hiding slides
	/// it back and, only when that finishes, deactivates the whole HUD, so a hide with effect keeps
	/// the HUD visible during the tween.
	/// </summary>
	private void PlayTopLeftEffect(bool show) {
		if (show) {
			_topleft.DOLocalMoveX(_topleftLocalPosition.x + 185, 0.5f);
		} else {
			_topleft.DOLocalMoveX(_topleftLocalPosition.x, 0.5f).OnComplete(() => {
				this.gameObject.SetActive(show);
			});
		}
	}

	/// <summary>
	/// Showing slides the right panel 219.3 units left; hiding returns it. When a show completes
	/// with _cashKingRefresh set, a hide with refresh starts. That hide clears the flag, reloads
	/// the panel, plays the change sound and slides back in, so the cycle runs once per flag set.
	/// </summary>
	private void PlayTopRightEffect(bool show, bool refresh) {
		if (show) {
			_topright.DOLocalMoveX(_toprightLocalPosition.x - 219.3f, 0.5f).OnComplete(() => {
				//宕机重连后在刷新
				if (_cashKingRefresh) {
					PlayTopRightEffect(false, true);
				}
			});
		} else {
			_topright.DOLocalMoveX(_toprightLocalPosition.x, 0.5f).OnComplete(() => {
				if (refresh) {
					_cashKingRefresh = false;
					RefreshCashKing();
					PlayTopRightEffect(true, true);
					ixteria.TTSoundManager.PlaySoundEffect("audios/tt_change_rich");
				}
			});
		}
	}

	/// <summary>
	/// Show activates at once and refreshes the panel unless a deferred refresh is pending, which
	/// the slide cycle then handles. Hide without effect deactivates at once; hide with effect
	/// leaves the object active until PlayTopLeftEffect's tween completes. Example: (false, true)
	/// slides both panels home, then deactivates.
	/// </summary>
	public void ShowTripleGameUI(bool show, bool effect) {
		if (show) {
			this.gameObject.SetActive(show);
			if (!_cashKingRefresh) {
				RefreshCashKing();
			}
		} else if (!show && (!effect)) {
			this.gameObject.SetActive(show);
		}
		if (effect) {
			PlayTopLeftEffect(show);
			PlayTopRightEffect(show, false);
		}
	}
	/// <summary>
	/// 根据游戏类型显示不同界面
	/// </summary>
	/// <param name="type"></param>
	public void ShowGameType(GameType type) {
		// Only GT_PVP switches to the PVP overlay; GT_STAGE and every other value show the stage
		// panels.
		switch (type) {
			case GameType.GT_STAGE:
				ShowStageUI(true);
				ShowPVPUI(false);
				break;
			case GameType.GT_PVP:
				ShowPVPUI(true);
				ShowStageUI(false);
				break;
			default:
				ShowStageUI(true);
				ShowPVPUI(false);
				break;
		}
	}
	/// <summary>
	/// 显示关卡UI
	/// </summary>
	/// <param name="show"></param>
	private void ShowStageUI(bool show) {
		// Toggles the four corner panels and the stamina block together; _monsterUI is not part of
		// this set.
		_topleft.gameObject.SetActive(show);
		_topright.gameObject.SetActive(show);
		_bottomleft.gameObject.SetActive(show);
		_bottomright.gameObject.SetActive(show);
		_staminaUI.gameObject.SetActive(show);
	}

	public void ShowPVPUI(bool show) {
		_PVP.SetActive(show);
	}

	#region PVP
	/// <summary>
	/// 播放结束PVP的效果
	/// @param 返回按钮点击的类型
	/// </summary>
	private void EndPVP(string type) {
		// Hides every result widget and the hit counts so the next match starts from a clean
		// overlay, then asks Lua to load "male" into both header portraits.
		_iconWin.gameObject.SetActive(false);
		_maskAnimation.gameObject.SetActive(false);
		_btnAgain.gameObject.SetActive(false);
		_btnChallenge.gameObject.SetActive(false);
		_btnShare.gameObject.SetActive(false);
		_iconLose.gameObject.SetActive(false);
		_iconReward.gameObject.SetActive(false);
		_selfPVPHPCount.gameObject.SetActive(false);
		_enemyPVPHPCount.gameObject.SetActive(false);
		LuaTable PlayerUI = _luaMgr.CallFunction("require", "ui.playerInfoUi")[0] as LuaTable;
		(PlayerUI["DownloadImage"] as LuaFunction).Call(
			new object[] { 
				"male" , 
				"Canvas/TripleUI/TripleUI(Clone)/PVP/SelfNode/Self/Portrait/Image",
				true
			}
		);
		(PlayerUI["DownloadImage"] as LuaFunction).Call(
			new object[] { 
				"male" , 
				"Canvas/TripleUI/TripleUI(Clone)/PVP/EnemyNode/Enemy/Portrait/Image",
				true
			}
		);
		// Teardown order: hide the board, hide the UI without a tween, hide the overlay and
		// countdown, and clear the expiry so FixedUpdate keeps the countdown hidden. Then remove
		// the PVP monster, clear Logic's end flag and request the island scene.
		_logic.HideGame();
		ShowTripleGameUI(false, false);
		ShowPVPUI(false);
		SetMonsterCountDown(0);
		ResetPVPMonsterExpiry();
		_logic.RemovePVPMonster();
		_logic._pvpEnd = false;
		LuaTable sceneManager = _luaMgr.CallFunction("require", "ui.sceneManager")[0] as LuaTable;
		(sceneManager["TripleToIsland"] as LuaFunction).Call();
		// Only the "again" type requires ui.PVP and calls RestartJoinPVP, and it does so after the
		// island switch call.
		if (type == "again") {
			LuaTable pvpUI = _luaMgr.CallFunction("require", "ui.PVP")[0] as LuaTable;
			(pvpUI["RestartJoinPVP"] as LuaFunction).Call();
		}
	}
	/// <summary>
	/// 播放pvp结束的效果
	/// </summary>
	/// <param name="isWin"></param>
	public void PlayPVPEndEffect(bool isWin, int value) {
		// _isEnd is set before any animation, so score updates that arrive afterwards are dropped;
		// value appears as the reward count only on a win.
		if (!_isEnd) {
			_isEnd = true;
		}
		if (isWin) {
			_iconWin.gameObject.SetActive(true);
			_pvpRewardCount.text = "x" + value;
		} else {
			_iconLose.gameObject.SetActive(true);
		}
		_maskAnimation.gameObject.SetActive(true);
		_logic._pvpEnd = true;
		// The portraits first slide apart for 0.5 s. After the interval they snap to the large
		// layout at y -568 and scale 1.4, then slide inward past their mark (to ±120) and settle
		// at ±110. When the enemy settles, the again and share buttons appear, plus the reward on
		// a win.
		Sequence squence = DOTween.Sequence();
		squence.AppendCallback(() => {
			_self.DOLocalMoveX(-90, 0.5f).SetEase(Ease.Linear);
			_enemy.DOLocalMoveX(90, 0.5f).SetEase(Ease.Linear);
		});
		squence.AppendInterval(0.5f);
		squence.AppendCallback(() => {
			_self.localPosition = new Vector3(-110, -568);
			_self.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			_enemy.localPosition = new Vector3(110, -568);
			_enemy.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			_selfPVPHPCount.gameObject.SetActive(true);
			_enemyPVPHPCount.gameObject.SetActive(true);
			_self.DOLocalMoveX(120, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_self.DOLocalMoveX(110, 0.15f).SetEase(Ease.Linear);
			});
			_enemy.DOLocalMoveX(-120, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_enemy.DOLocalMoveX(-110, 0.15f).SetEase(Ease.Linear);
				_btnAgain.gameObject.SetActive(true);
				_btnShare.gameObject.SetActive(true);
				if (isWin) {
					_iconReward.gameObject.SetActive(true);
				}
			});
		});
	}
	/// <summary>
	/// 断线重连和开始PVP
	/// 防止重复调用该函数
	/// </summary>
	public void PlayPVPStartEffect() {
		// Input stays locked for the whole intro. The only unlock is the final callback 3 s into
		// the Ready/Go sequence, which itself starts 2.2 s in, so input returns about 5.2 s after
		// the call.
		_isEnd = false;
		_logic.SetForbiddenInput(true);
		_selfPVPMonsterHP.value = 0;
		_enemyPVPMonsterHP.value = 0;
		_selfPVPHPContent.text = "0%";
		_enemyPVPHPContent.text = "0%";
		_self.localPosition = new Vector3(-110, -568);
		_self.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		_enemy.localPosition = new Vector3(110, -568);
		_enemy.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		_maskAnimation.gameObject.SetActive(true);
		_iconReady.gameObject.SetActive(false);
		_iconGo.gameObject.SetActive(false);
		// The VS icon is reparented to the overlay root for the large centered entrance and
		// returned to _HPField at 2.2 s, at scale 0.6.
		_VSIcon.transform.SetParent(_PVP.transform);
		_VSIcon.transform.localScale = new Vector3(4f, 4f, 4f);
		_VSIcon.transform.localPosition = new Vector3(0, 300, 0);
		_VSIcon.color = new Color(_VSIcon.color.r, _VSIcon.color.g, _VSIcon.color.b, 0);
		_VSIcon.gameObject.SetActive(true);
		//头像入场
		Sequence squence = DOTween.Sequence();
		squence.AppendCallback(() => {
			_self.DOLocalMoveX(120, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_self.DOLocalMoveX(110, 0.15f).SetEase(Ease.Linear);
			});
			_enemy.DOLocalMoveX(-120, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_enemy.DOLocalMoveX(-110, 0.15f).SetEase(Ease.Linear);
			});
			_VSIcon.DOFade(1, 0.4f).SetEase(Ease.Linear);
			_VSIcon.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.Linear);
			_VSIcon.transform.DOScale(1, 0.5f).SetEase(Ease.Linear);
		});
		squence.AppendInterval(1.5f);
		squence.AppendCallback(() => {
			_self.DOLocalMoveX(-140, 0.5f).SetEase(Ease.Linear);
			_enemy.DOLocalMoveX(140, 0.5f).SetEase(Ease.Linear);
			_VSIcon.DOFade(0, 0.4f).SetEase(Ease.Linear);
			_VSIcon.transform.DOLocalMoveY(300, 0.5f).SetEase(Ease.Linear);
			_VSIcon.transform.DOScale(2, 0.5f).SetEase(Ease.Linear);
			_maskAnimation.gameObject.SetActive(false);
		});
		squence.AppendInterval(0.7f);
		squence.AppendCallback(() => {
			_VSIcon.transform.SetParent(_HPField);
			_VSIcon.transform.localPosition = Vector3.zero;
			_VSIcon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			_VSIcon.DOFade(1, 0.4f).SetEase(Ease.Linear);
			_self.localPosition = new Vector3(-90, -104);
			_self.localScale = new Vector3(1f, 1f, 1f);
			_enemy.localPosition = new Vector3(90, -104);
			_enemy.localScale = new Vector3(1f, 1f, 1f);
			_self.DOLocalMoveX(78, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_self.DOLocalMoveX(68, 0.15f).SetEase(Ease.Linear);
			});
			_enemy.DOLocalMoveX(-78, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_enemy.DOLocalMoveX(-68, 0.15f).SetEase(Ease.Linear);
			});
			// Both bars are reset to full with score 0; _isEnd was cleared above, so these calls
			// are not ignored.
			SetPVPMonsterScore(true, 0);
			SetPVPMonsterScore(false, 0);
			//Ready Go
			_iconReady.color = new Color(_iconReady.color.r, _iconReady.color.g, _iconReady.color.b, 0);
			_iconReady.transform.localScale = new Vector3(1, 2, 0);
			_iconReady.transform.localPosition = new Vector3(0, 400);
			_iconReady.gameObject.SetActive(true);
			_iconGo.color = new Color(_iconReady.color.r, _iconReady.color.g, _iconReady.color.b, 0);
			_iconGo.transform.localScale = new Vector3(1, 2, 0);
			_iconGo.transform.localPosition = new Vector3(0, 400);
			_iconGo.gameObject.SetActive(true);
			// The inserted tweens share one timeline. Ready enters over 0 to 0.5 s, drifts to y 20
			// until 1 s and exits by 1.5 s; Go repeats the same pattern from 1.5 s to 3 s.
			Sequence squence2 = DOTween.Sequence();
			squence2.Insert(0, _iconReady.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(0, _iconReady.transform.DOScaleY(1, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(0, _iconReady.DOFade(1, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(0.5f, _iconReady.transform.DOLocalMoveY(20, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(1, _iconReady.transform.DOLocalMoveY(400, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(1, _iconReady.transform.DOScaleY(2, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(1, _iconReady.DOFade(0, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(1.5f, _iconGo.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(1.5f, _iconGo.transform.DOScaleY(1, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(1.5f, _iconGo.DOFade(1, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(2, _iconGo.transform.DOLocalMoveY(20, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(2.5f, _iconGo.transform.DOLocalMoveY(400, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(2.5f, _iconGo.transform.DOScaleY(2, 0.5f).SetEase(Ease.Linear));
			squence2.Insert(2.5f, _iconGo.DOFade(0, 0.5f).SetEase(Ease.Linear));
			squence2.InsertCallback(3f, () => {
				_logic.SetForbiddenInput(false);
			});
		});
	}
	/// <summary>
	/// 加入用户
	/// </summary>
	public void AddPVPUser(int uid, string name, string icon, int score, bool isSelf, LuaTable user) {
		// The avatar name comes from Lua GetGuestIcon applied to the whole user table. For self,
		// the image is requested for the header, win and lose cards; for the enemy, only for its
		// header.
		LuaTable tmplUtil = _luaMgr.CallFunction("require", "util.tmpl")[0] as LuaTable;
		string img = Convert.ToString((tmplUtil["GetGuestIcon"] as LuaFunction).Call(user)[0]);
		LuaTable PlayerUI = _luaMgr.CallFunction("require", "ui.playerInfoUi")[0] as LuaTable;
		if (isSelf) {
			_selfPVPName.text = name;
			(PlayerUI["DownloadImage"] as LuaFunction).Call(
				new object[] { 
					img, 
					"Canvas/TripleUI/TripleUI(Clone)/PVP/SelfNode/Self/Portrait/Image",
					true
				}
			);
			(PlayerUI["DownloadImage"] as LuaFunction).Call(
				new object[] { 
					img, 
					"Canvas/TripleUI/TripleUI(Clone)/PVP/Win/Portrait/Image",
					true
				}
			);
			(PlayerUI["DownloadImage"] as LuaFunction).Call(
				new object[] { 
					img, 
					"Canvas/TripleUI/TripleUI(Clone)/PVP/Lose/Portrait/Image",
					true
				}
			);
			_selfPVPMonsterHP.value = 0;
		} else {
			_enemyPVPName.text = name;
			(PlayerUI["DownloadImage"] as LuaFunction).Call(
				new object[] { 
					img, 
					"Canvas/TripleUI/TripleUI(Clone)/PVP/EnemyNode/Enemy/Portrait/Image",
					true
				}
			);
			_enemyPVPMonsterHP.value = 0;
		}
	}
	/// <summary>
	/// 加入怪物
	/// 刮怪同类型覆盖
	/// </summary>
	/// <param name="scoreLimit"></param>
	/// <param name="expiry"></param>
	public void AddPVPMonster(int scoreLimit, int expiry) {
		// Overwrites the previous monster's values; the expiry is an absolute server time that
		// FixedUpdate turns into a countdown.
		_pvpMonsterHP = scoreLimit;
		_pvpMonsterExpiry = expiry;
	}
	/// <summary>
	/// 清除过期时间
	/// </summary>
	public void ResetPVPMonsterExpiry() {
		_pvpMonsterExpiry = 0;
	}
	/// <summary>
	/// 单个玩家进度信息
	/// </summary>
	/// <param name="uid"></param>
	/// <param name="score"></param>
	private void ReponsePVPStep(int uid, int score) {
		SetPVPMonsterScore(false, score);
	}
	/// <summary>
	/// 设置分数
	/// </summary>
	/// <param name="isSelf"></param>
	/// <param name="score"></param>
	public void SetPVPMonsterScore(bool isSelf, int score) {
		// Remaining HP is (limit - score) / limit, tweened onto the slider over 1 s. Example:
		// limit 200 and score 150 give 0.25, shown as 25% with a count of 75%. Score 199 gives
		// 0.005, which truncates to 0 but is raised to 1%, so a living monster never shows 0%.
		// Scores past the limit clamp to 0%.
		if (_isEnd) {
			return;
		}
		if (isSelf) {
			float value = (float)(_pvpMonsterHP - score) / _pvpMonsterHP;
			_selfPVPMonsterHP.DOValue(value, 1);
			int hpContent = (int)(value * 100);
			hpContent = hpContent < 0 ? 0 : hpContent;
			if (value > 0 && value < 0.01) {
				hpContent = 1;
			}
			_selfPVPHPContent.text = hpContent + "%";
			// The count label shows the complement, so the two labels always sum to 100%.
			_selfPVPHPCount.text = (100 - hpContent) + "%";
		} else {
			float value = (float)(_pvpMonsterHP - score) / _pvpMonsterHP;
			_enemyPVPMonsterHP.DOValue(value, 1);
			int hpContent = (int)(value * 100);
			hpContent = hpContent < 0 ? 0 : hpContent;
			if (value > 0 && value < 0.01) {
				hpContent = 1;
			}
			_enemyPVPHPContent.text = hpContent + "%";
			_enemyPVPHPCount.text = (100 - hpContent) + "%";
		}
	}
	#endregion
	#region CashKing

	private void SetRefreshCashKing() {
		_cashKingRefresh = true;
	}

	/// <summary>
	/// Skipped while a deferred refresh is pending, leaving the update to PlayTopRightEffect's
	/// slide cycle.
	/// </summary>
	private void ResponseQueryStealTarget() {
		if (_cashKingRefresh) {
			return;
		}
		RefreshCashKing();
	}

	public void RefreshCashKing() {
		LuaTable richMan = _player["richman"] as LuaTable;
		// Returns with the previous display untouched when richman or its name is missing.
		if (richMan == null || richMan["name"] == null) {
			//临时解决新手引导强制设置到主城导致没有数据而崩溃的情况手
			return;
		}
		LuaTable tmplUtil = _luaMgr.CallFunction("require", "util.tmpl")[0] as LuaTable;
		string name = Convert.ToString(richMan["name"]);
		string img = Convert.ToString((tmplUtil["GetGuestIcon"] as LuaFunction).Call(richMan)[0]);
		LuaTable playerInfoUI = _luaMgr.CallFunction("require", "ui.playerInfoUi")[0] as LuaTable;
		(playerInfoUI["DownloadImage"] as LuaFunction).Call(new object[] { img, "TopRight/Portrait/Image", true });
		//CashKing
		_cashKingName.GetComponent<Text>().text = name;
		// Gold is formatted with FormatMoney.convert, unlike the plain gold counter.
		_cashKingMoney.GetComponent<Text>().text = FormatMoney.convert(richMan["gold"]);
	}
	#endregion

	#region Tips
	/// <summary>
	/// Hands the tip entirely to a Lua dialog module's ShowAfterDialog.
	/// </summary>
	public void PopTipsStaminaOver() {
		LuaTable connectFacebook = _luaMgr.CallFunction("require", "ui.connectFacebookDialogUI")[0] as LuaTable;
		(connectFacebook["ShowAfterDialog"] as LuaFunction).Call();
	}

	public void PopTipsGoldFull() {
		// _tipsIsPlaying blocks overlapping plays until the completion callback resets it. After a
		// 1 s hold, the panel rises 40 units and both text and background fade over 0.3 s. The
		// callback restores color, position and visibility so the next play starts from the same
		// state.
		if (_tipsIsPlaying) {
			return;
		}
		_tipsIsPlaying = true;
		_tipsGoldText.text = "金币已超上限";
		_tipsGoldText.transform.parent.gameObject.SetActive(true);
		_tipsGoldText.transform.parent.DOLocalMoveY(40, 0.3f).SetRelative().SetDelay(1f);
		_tipsGoldText.transform.GetComponent<Text>().DOFade(0, 0.3f).SetDelay(1f);
		_tipsGoldText.transform.parent.GetComponent<Image>().DOFade(0, 0.3f).OnComplete(() => {
			//还原位置、颜色
			_tipsGoldText.transform.parent.GetComponent<Image>().color = Color.white;
			_tipsGoldText.transform.GetComponent<Text>().color = Color.white;
			_tipsGoldText.transform.parent.localPosition = Vector3.zero;
			_tipsGoldText.transform.parent.gameObject.SetActive(false);
			_tipsIsPlaying = false;
		}).SetDelay(1f);
	}

	public void CheckComboTips(int combo) {
		// Combos below 2 show nothing. Combos of 2 to 3, 4 to 5, and 6 or more each pick one of
		// three banner sprites. The banner starts at x -580, eases in to 0 after 0.2 s, holds 0.4
		// s, exits to 580 and hides.
		if (combo < 2) {
			return;
		}
		string res = string.Empty;
		if (combo == 2 || combo == 3) {
			res = "prefabs/ResRef/ysz_001";
		} else if (combo == 4 || combo == 5) {
			res = "prefabs/ResRef/ysz_002";
		} else if (combo >= 6) {
			res = "prefabs/ResRef/ysz_003";
		}
		_tipsCombo.gameObject.SetActive(true);
		_tipsCombo.sprite = Resources.Load<GameObject>(res).GetComponent<SpriteRenderer>().sprite;
		_tipsCombo.transform.localPosition = new Vector3(-580f, _tipsCombo.transform.localPosition.y, 0);
		_tipsCombo.transform.DOLocalMoveX(0, 0.4f).SetDelay(0.2f).SetEase(Ease.OutBack).OnComplete(() => {
			_tipsCombo.transform.DOLocalMoveX(580, 0.3f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(() => {
				_tipsCombo.gameObject.SetActive(false);
			});
		});
	}
	#endregion
	#region 精灵
	/// <summary>
	///刷新宝箱
	/// </summary>
	private void RefreshMonsterNum() {
		// At or above the max, the count is clamped, the box button replaces the background and
		// wiggles in an endless loop: 1 s pause, tilt to 20°, then to -20°, then back. The
		// sequence targets the button, so DOKill on the button stops it. Below the max, the
		// background returns and any wiggle is killed.
		if (_monsterNum >= _monsterNumMax) {
			_monsterNum = _monsterNumMax;
			_monsterBoxBg.gameObject.SetActive(false);
			_btnMonsterBox.gameObject.SetActive(true);
			// Kills the previous wiggle and zeroes the rotation first, so repeated refreshes at
			// the max never stack loops.
			_btnMonsterBox.DOKill(false);
			_btnMonsterBox.transform.localRotation = Quaternion.Euler(0, 0, 0);
			Sequence squence = DOTween.Sequence();
			squence.SetLoops(-1);
			squence.SetTarget(_btnMonsterBox);
			squence.AppendInterval(1);
			squence.Append(_btnMonsterBox.transform.DOLocalRotate(new Vector3(0, 0, 20), 0.1f));
			squence.Append(_btnMonsterBox.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.2f));
			squence.Append(_btnMonsterBox.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f));
		} else {
			_monsterBoxBg.gameObject.SetActive(true);
			_btnMonsterBox.gameObject.SetActive(false);
			_btnMonsterBox.DOKill(false);
		}
		// Example: SetMonsterNum(12) is clamped to 10 and shows 10/10.
		_txtMonsterNum.text = _monsterNum + "/" + _monsterNumMax;
	}
	public void AddMonsterNum() {
		SetMonsterNum(_monsterNum + 1);
	}
	/// <summary>
	/// No lower bound is applied: a negative count is stored and displayed as given.
	/// </summary>
	public void SetMonsterNum(int count) {
		this._monsterNum = count;
		RefreshMonsterNum();
	}
	private void ResetMonsterNum() {
		_monsterNum = 0;
		RefreshMonsterNum();
	}
	/// <summary>
	/// 打开宝箱
	/// </summary>
	private void OpenMonsterBox() {
		// Does nothing below the threshold. Otherwise it looks up the tmpl.prog entry for the
		// player's region and island and creates a box sized by the ghost_bids count. The counter
		// resets only when that list is non-empty.
		if (!CheckTripleGameInput()) {
			return;
		}
		if (_monsterNum >= _monsterNumMax) {
			LuaTable prog = _luaMgr.CallFunction("require", "tmpl.prog")[0] as LuaTable;
			int id = _logic.GetMonsterBoxConfigID(Convert.ToInt32(_player["region"]), Convert.ToInt32(_player["island"]));
			LuaTable progInfo = prog[id] as LuaTable;
			LuaTable wave = progInfo["ghost_bids"] as LuaTable;
			if (wave.Length <= 0) {
				return;
			}
			_logic.CreateMonsterBox(null, wave.Length);
			ResetMonsterNum();
		}
	}
	#endregion

	#region Missile

	public void ShowMissileChargeEffect() {
		// The progress fills over 0 to 1 s. At 1 s the highlight fades in over 0.15 s and an
		// endless pulse starts between scale 1 and 1.15, targeting _missile. The highlight fades
		// out from 1.15 s; at 1.3 s it is hidden and the spinning light shown.
		Sequence squence = DOTween.Sequence();
		squence.AppendCallback(() => {
			_missileProgress.gameObject.SetActive(true);
			_missileProgress.DOFillAmount(1, 1f).SetEase(Ease.Linear);
		});
		squence.AppendInterval(1f);
		squence.AppendCallback(() => {
			_missileHighlight.gameObject.SetActive(true);
			_missileHighlight.DOFade(1, 0.15f).SetEase(Ease.Linear);
			Sequence squenceTwine = DOTween.Sequence();
			squenceTwine.SetLoops(-1);
			squenceTwine.SetTarget(_missile);
			squenceTwine.Append(_missile.transform.DOScale(1.15f, 0.3f));
			squenceTwine.Append(_missile.transform.DOScale(1f, 0.3f));
		});
		squence.AppendInterval(0.15f);
		squence.AppendCallback(() => {
			_missileHighlight.DOFade(0, 0.15f).SetEase(Ease.Linear);
		});
		squence.AppendInterval(0.15f);
		squence.AppendCallback(() => {
			_missileHighlight.gameObject.SetActive(false);
			_missileLight.gameObject.SetActive(true);
		});
	}

	public void ShowMissileLaunchEffect() {
		// Stops the endless charge pulse, whose sequence was given _missile as its target.
		_missile.DOKill(false);
		_missileHighlight.gameObject.SetActive(true);
		// After a 0.3 s highlight flash the button parts are hidden and reset to scale 1 and fill
		// 0, then BoomBullet is asked to add a boom.
		_missileHighlight.DOFade(1, 0.3f).SetEase(Ease.Linear).OnComplete(() => {
			_missileHighlight.gameObject.SetActive(false);
			_missile.gameObject.SetActive(false);
			_missile.transform.localScale = Vector3.one;
			_missileProgress.gameObject.SetActive(false);
			_missileProgress.fillAmount = 0f;
			_missileLight.gameObject.SetActive(false);
			BoomBullet.GetInstance().AddBoom();
		});
	}

	public void ResetMissileEffect() {
		// Pops the missile back in from scale 0: overshoot to 1.25, dip to 0.8, settle at 1, 0.7 s
		// in total.
		_missile.transform.localScale = Vector3.zero;
		_missile.gameObject.SetActive(true);
		Sequence squence = DOTween.Sequence();
		squence.Append(_missile.transform.DOScale(1.25f, 0.3f).SetEase(Ease.Linear));
		squence.Append(_missile.transform.DOScale(0.8f, 0.2f));
		squence.Append(_missile.transform.DOScale(1f, 0.2f));
	}
	#endregion

	#region 彩虹游戏

	public void ShowBeginRainbowEffect() {
		_rainbowBeginEffectLayer.gameObject.SetActive(true);
		_rainbowBeginRainbowEffect.gameObject.SetActive(true);
		// Named InvokeRepeating: RefreshBeginCountdown runs with no initial delay, then every
		// second until it cancels itself.
		InvokeRepeating("RefreshBeginCountdown", 0, 1);
	}

	private void ShowRainbowEffect(bool isShow) {
		// Swaps the normal stamina bar for the rainbow one. Showing also copies Logic.RainbowTime
		// and starts the per-second timer; hiding only swaps the visuals back.
		_barStamina.gameObject.SetActive(!isShow);
		_barRainbow.gameObject.SetActive(isShow);
		_rainbowEffect.gameObject.SetActive(isShow);
		if (isShow) {
			_staminaText.text = "MAX";
			_txtRainbowTime.text = "00:" + _logic.RainbowTime;
			_rainbowTime = _logic.RainbowTime;
			InvokeRepeating("RefreshRainbowTime", 0, 1);
		}
	}

	/// <summary>
	/// Starting at 3, the ticks show digit 3, then hide 3 and show 2, then hide 2 and show 1. The
	/// fourth tick finds 0: it stops the timer, starts rainbow mode, hides the layer, resets the
	/// counter and hides all digits.
	/// </summary>
	private void RefreshBeginCountdown() {
		if (_rainbowBeginCountdown <= 0) {
			CancelInvoke("RefreshBeginCountdown");
			ShowRainbowEffect(true);
			_rainbowBeginEffectLayer.gameObject.SetActive(false);
			_rainbowBeginCountdown = 3;
			for (int i = 1; i <= _rainbowBeginCountdown; i++) {
				_rainbowBeginCountdownObj[i].gameObject.SetActive(false);
			}
		} else {
			if (_rainbowBeginCountdownObj.ContainsKey((int)_rainbowBeginCountdown + 1)) {
				_rainbowBeginCountdownObj[(int)_rainbowBeginCountdown + 1].gameObject.SetActive(false);
			}
			_rainbowBeginCountdownObj[(int)_rainbowBeginCountdown].gameObject.SetActive(true);
			_rainbowBeginCountdown--;
		}
	}

	/// <summary>
	/// Each tick formats, then decrements. From 15 the label reads 00:15 through 00:10, then 00:09
	/// through 00:04, then bare 3, 2, 1, 0 at font size 40. At 0 the timer stops, the font returns
	/// to 26, the normal bar returns and RefreshStamina rewrites the stamina label.
	/// </summary>
	private void RefreshRainbowTime() {
		if (_rainbowTime <= 3) {
			_txtRainbowTime.fontSize = 40;
			_txtRainbowTime.text = _rainbowTime.ToString();
		} else if (_rainbowTime < 10) {
			_txtRainbowTime.text = "00:0" + _rainbowTime;
		} else {
			_txtRainbowTime.text = "00:" + _rainbowTime;
		}
		if (_rainbowTime <= 0) {
			CancelInvoke("RefreshRainbowTime");
			_txtRainbowTime.fontSize = 26;
			ShowRainbowEffect(false);
			RefreshStamina();
		}
		_rainbowTime--;
	}
	#endregion
}
