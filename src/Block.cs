/*
 * Drives one tile of a match board in Unity: its grid position, egg health and special type, plus
 * every visual it shows, built from Resources prefabs and timed with DOTween delays. Elimination
 * enters through StartEliminate, which calls PlayEliminateEffect to pick the effect for the
 * special type. Each effect plays a clip through PlayBlockAnimation and returns the time its own
 * step ends, and StartEliminate then fires a bullet at the monster and destroys the tile at that
 * time. The move methods raise the doAction counter when their tween starts and lower it when it
 * ends, so IsDoingAction reports motion still running. Grid size, timings, cell lookup and
 * grid-to-local conversion all come from the shared Logic.Instance, and Awake must run before any
 * animation call because it caches the child model and its Animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A tile placed on the board. Its visuals are parented to this tile, to its parent or to Logic's
/// transform, depending on whether they must survive the tile's destruction.
/// </summary>
public class Block : MonoBehaviour
{
    //数值属性
    private int     _health;

    //特效资源
    private GameObject _newbieEffectPrefab;     //引导特效
    private GameObject _newbieSelectPrefab;     //引导选择特效
    private GameObject _selectEffectPrefab;     //选择特效

    private GameObject _meshModel;      //方块模型
    private Animation _animation;       //动画组件

    /// <summary>
    /// Read once when the component is constructed, so every method in this tile uses that same
    /// Logic instance.
    /// </summary>
    private Logic      _logicIntance = Logic.Instance;          //全局逻辑管理
    private int        _blockID;

    public BlockType blockType = BlockType.BT_BLOCK_RED;
    public SpecialBlockType specialType = SpecialBlockType.SBT_NORMAL;
    public bool isSelected = false;      //是否被选中
    /// <summary>
    /// Maps each grid cell a color tile will strike to that strike's extra delay in seconds. Only
    /// AddColorEliminatePosList adds entries, and only on SBT_COLOR tiles. PlayColorEliminateEffect
    /// reads the map.
    /// </summary>
    public Dictionary<Vector2, float> colorEliminatePosList = new Dictionary<Vector2, float>();    //move move手指元素爆炸列表
    /// <summary>
    /// Derived from blockID: x is the tens part and is checked against ColumnMax, y is the
    /// remainder and is checked against RowMax.
    /// </summary>
    public Vector2 pos = new Vector2(0, 0);

    /// <summary>
    /// Count of move tweens still running. Each move method raises it when its tween starts and
    /// lowers it in OnComplete.
    /// </summary>
    private int doAction = 0;

    static int eliminateTimes = 0;

    /// <summary>
    /// Negative values are stored as 0, so setting -2 leaves 0. Setting health does not refresh the
    /// egg clip; only Break and Start do that.
    /// </summary>
    public int Health
    {
        get { return _health;}
        set 
        {
            _health = value;
            if (value < 0)
            {
                _health = 0;
            }
        }
    }

    /// <summary>
    /// Setting the ID also renames the GameObject and recomputes pos. For example, 37 gives
    /// "Block_37" and pos (3,7), and 105 gives pos (10,5).
    /// </summary>
    public int blockID
    {
        get { return _blockID; }
        set 
        {
            _blockID = value;
            name = "Block_" + _blockID.ToString();
            pos.x = _blockID / 10;
            pos.y = _blockID % 10;
        }
    }

    /// <summary>
    /// The first child, cached in Awake. The model's scale and the clips all live on it.
    /// </summary>
    public GameObject MeshModel
    {
        get { return _meshModel; }
    }

    //生成特殊方块效果
    public void SetSpecialBlockEffect(SpecialBlockType specialType, float delay, bool isChangeEffect = false)
    {
        // All work runs in the callback after the delay. The specialType parameter hides the
        // field, so the argument alone picks the overlay and the field is left unchanged.
        DOTween.Sequence().SetDelay(delay).OnComplete(() =>{
            switch (specialType)
            {
                case SpecialBlockType.SBT_BOOM_FIRST_3:
                case SpecialBlockType.SBT_BOOM_FIRST_5:
                {
                    // Flame overlay, attached as a child with a hand-tuned local offset, tilt and
                    // scale so it sits on the model.
                    GameObject prefab = Instantiate(Resources.Load("effects/huo/huo")) as GameObject;
                    prefab.transform.parent         = this.transform;
                    prefab.transform.localPosition  = new Vector3(-0.02542924f, 0.185f, -0.01185194f);
                    prefab.transform.localRotation  = Quaternion.Euler(-31.2f, 0, 0);
                    prefab.transform.localScale     = new Vector3(0.95f, 0.95f, 0.95f);
                }
                break;
                case SpecialBlockType.SBT_BOOM_SECOND_3:
                case SpecialBlockType.SBT_BOOM_SECOND_5:
                {
                    GameObject prefab = Instantiate(Resources.Load("effects/huo/huo1")) as GameObject;
                    prefab.transform.parent         = this.transform;
                    prefab.transform.localPosition  = new Vector3(-0.012f, 0.064f, -0.152f);
                    prefab.transform.localRotation  = Quaternion.Euler(45, 0, 0);
                    prefab.transform.localScale     = new Vector3(0.95f, 0.95f, 0.95f);
                }
                break;
                // Horizontal and vertical arrow overlays share the same offset and scale, and
                // differ only in which prefab is loaded.
                case SpecialBlockType.SBT_CROSS_H:
                    {
                        //横
                        GameObject prefab = Instantiate(Resources.Load("effects/jiantou/heng")) as GameObject;
                        prefab.transform.parent = this.transform;
                        prefab.transform.localPosition = new Vector3(0.0f, 0.09f, 0.01f);
                        prefab.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        prefab.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    }
                break;
                case SpecialBlockType.SBT_CROSS_V:
                    {
                        //竖
                        GameObject prefab = Instantiate(Resources.Load("effects/jiantou/shu")) as GameObject;
                        prefab.transform.parent = this.transform;
                        prefab.transform.localPosition = new Vector3(0.0f, 0.09f, 0.01f);
                        prefab.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        prefab.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                    }
                break;
                default:
                break;
            }
            // An extra transformation burst shown on top of the type overlay, for example when an
            // existing tile is turned into a special one.
            if (isChangeEffect)
            {
                GameObject prefab = Instantiate(Resources.Load("effects/baozha/xiao1_change")) as GameObject;
                prefab.transform.parent         = this.transform;
                prefab.transform.localPosition  = new Vector3(-0.019f, 0.068f, -0.187f);
                prefab.transform.localRotation  = Quaternion.Euler(0, 0, 0);
                prefab.transform.localScale     = new Vector3(0.35f, 0.35f, 0.35f);
            }
            // Any type ordered after SBT_NORMAL, except SBT_COLOR, shrinks the model to 0.76 and
            // lifts it by 0.016 to make room for the overlay. The change is applied again on each
            // call, so two calls leave 0.76 × 0.76 = 0.5776 of the size. Children added above are
            // appended after it, so GetChild(0) is still the model.
            if (specialType > SpecialBlockType.SBT_NORMAL && specialType != SpecialBlockType.SBT_COLOR)
            {
                this.transform.GetChild(0).localScale = this.transform.GetChild(0).localScale * 0.76f;
                this.transform.GetChild(0).localPosition = this.transform.GetChild(0).localPosition + new Vector3(0, 0.016f, 0);
            }
        });
    }
    /// <summary>
    /// Only Move, MoveAndBack, GatherUp, Drop and UpsetPos change the counter. Clips started by
    /// PlayBlockAnimation are not counted.
    /// </summary>
    public bool IsDoingAction()
    {
        return (doAction > 0);//doAction为动画数量，0没有动画，因为动画结束还可能会触发底层动画所以必须要这个参数，代替简单判断animation播放状态
    }

    //播放方块引导特效
    public void PlayGuideEffect(Vector2 otherPos)
    {
        //下一个方块的效果位置直接先计算好
        Vector3 effectPos           = new Vector3(0, 0.07f, -0.2f);

        //表示下一个方块在方块的什么方向：左上右下
        float directionZ            = 0;
        //表示下一个方块的offset
        if (otherPos.x != pos.x)
        {
            // Only a difference of exactly ±1 on one axis changes the angle and offset. If x
            // differs, y is not checked. Any other offset leaves angle 0 and the default position.
            // For example, pos (3,7) with otherPos (3,8) gives y difference +1, so the angle is 0
            // and the arrow sits at (0.04, 0.11, -0.2).
            int value = (int)(otherPos.x - pos.x);
            if (value == -1)
            {
                directionZ = 90;
                effectPos.x += -0.04f;
                effectPos.y += 0.04f;
            }
            else if (value == 1)
            {
                directionZ = 270;
                effectPos.x += 0.04f;
                effectPos.y += -0.04f;
            }
        }
        else if (otherPos.y != pos.y)
        {
            int value = (int)(otherPos.y - pos.y);
            if (value == -1)
            {
                directionZ = 180;
                effectPos.x += -0.04f;
                effectPos.y += -0.04f;
            }
            else if (value == 1)
            {
                directionZ = 0;
                effectPos.x += 0.04f;
                effectPos.y += 0.04f;
            }
        }

        // The arrow is built only once. A later call while it exists does nothing, even with a new
        // otherPos, so StopNewbieEffect must run first to aim it again.
        if (_newbieEffectPrefab == null)
        {
            _newbieEffectPrefab = Instantiate(Resources.Load("prefabs/triple_game/GuideEffect")) as GameObject;
            _newbieEffectPrefab.transform.parent = this.transform;
            _newbieEffectPrefab.transform.localPosition = effectPos;
            // The angle is set as a world rotation, so the tile's own rotation does not turn the
            // arrow.
            _newbieEffectPrefab.transform.rotation = Quaternion.Euler(0, 0, directionZ);
            _newbieEffectPrefab.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);

            float time = 0.5f;
            // This local pos hides the field. It holds the arrow's resting local position, and
            // every nudge returns to that spot.
            Vector3 pos = _newbieEffectPrefab.transform.localPosition;
            Sequence sequence = DOTween.Sequence();
            // The loop runs forever, and every 2*time seconds it starts a nudge out and back of
            // 0.07 toward the target. It is linked to the arrow, so it ends when StopNewbieEffect or
            // the tile's removal destroys the arrow.
            sequence.SetLoops(-1);
            sequence.SetLink(_newbieEffectPrefab);
            sequence.AppendCallback(
                () =>
                {
                    // The loop can fire after StopNewbieEffect has hidden the arrow but before
                    // Destroy takes effect, so a hidden or missing arrow is skipped.
                    if (_newbieEffectPrefab != null && _newbieEffectPrefab.activeSelf)
                    {
                        Sequence move = DOTween.Sequence();
                        move.AppendCallback(() =>
                        {
                            // The rotation is set again on each cycle with a 1° X tilt. Angles 0,
                            // 90, 180 and 270 nudge +y, -x, -y and +x, matching the offsets chosen
                            // above.
                            _newbieEffectPrefab.transform.rotation = Quaternion.Euler(1, 0, directionZ);
                            if (directionZ == 0)
                            {
                                _newbieEffectPrefab.transform.DOLocalMoveY(pos.y + 0.07f, time, false).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    _newbieEffectPrefab.transform.DOLocalMoveY(pos.y, time, false).SetEase(Ease.Linear);
                                });
                            }
                            if (directionZ == 90)
                            {
                                _newbieEffectPrefab.transform.DOLocalMoveX(pos.x - 0.07f, time, false).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    _newbieEffectPrefab.transform.DOLocalMoveX(pos.x, time, false).SetEase(Ease.Linear);
                                });
                            }
                            if (directionZ == 180)
                            {
                                _newbieEffectPrefab.transform.DOLocalMoveY(pos.y - 0.07f, time, false).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    _newbieEffectPrefab.transform.DOLocalMoveY(pos.y, time, false).SetEase(Ease.Linear);
                                });
                            }
                            if (directionZ == 270)
                            {
                                _newbieEffectPrefab.transform.DOLocalMoveX(pos.x + 0.07f, time, false).SetEase(Ease.Linear).OnComplete(() =>
                                {
                                    _newbieEffectPrefab.transform.DOLocalMoveX(pos.x, time, false).SetEase(Ease.Linear);
                                });
                            }
                        });
                    }
                });
            // One out-and-back nudge takes 2 × time = 1 s, so this interval lets each nudge finish
            // before the next starts.
            sequence.AppendInterval(time * 2);
        }
    }


    //播放方块引导特效
    public void PlayGuideEffect(Vector3 pos = new Vector3())
    {        
        // The arrow appears only when a non-zero target is passed and no arrow exists yet. With
        // the default argument only the click marker below is shown. The arrow is not parented, so
        // it stays at the tile's world position plus the offset from the moment it was created.
        if (_newbieEffectPrefab == null && pos != Vector3.zero)
        {
            Vector3 offset = new Vector3(-0.03f, 0.33f, -0.1f);
            _newbieEffectPrefab = Instantiate(Resources.Load("prefabs/triple_game/GuideEffect")) as GameObject;
            _newbieEffectPrefab.transform.position = this.transform.position + offset;
            _newbieEffectPrefab.transform.rotation = Quaternion.Euler(45, 0, 0);

            Sequence moveSequence = DOTween.Sequence();
            moveSequence.SetLoops(-1);
            moveSequence.SetLink(_newbieEffectPrefab);
            // Every 2 s the arrow glides 1 s to the target and 1 s back. The trips run back to
            // back, and the first starts after a 2 s wait.
            moveSequence.AppendInterval(2);
            moveSequence.AppendCallback(
                () =>
                {
                    if (_newbieEffectPrefab != null && _newbieEffectPrefab.activeSelf)
                    {
                        Sequence move = DOTween.Sequence();
                        // Tagging the glide with the arrow lets DOTween find or kill it by that
                        // object.
                        move.SetTarget(_newbieEffectPrefab);
                        move.Append(_newbieEffectPrefab.transform.DOMove(pos + offset, 1));
                        move.Append(_newbieEffectPrefab.transform.DOMove(this.transform.position + offset, 1));
                    }
                });
        }
        // The click marker is independent of the arrow and is parented to the tile, so it follows
        // the tile's movement.
        if (_newbieSelectPrefab == null)
        {
            _newbieSelectPrefab = Instantiate(Resources.Load("effects/shubiaodianji/shubiaodianji")) as GameObject;
            _newbieSelectPrefab.transform.parent = this.transform;
            _newbieSelectPrefab.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            _newbieSelectPrefab.transform.localPosition = new Vector3(0.0f, 0.05f, 0.0f);
        }
    }
    /// <summary>
    /// Each object is deactivated before Destroy because Destroy only takes effect at the end of
    /// the frame, and the loops above skip inactive arrows. The fields are cleared so the next
    /// PlayGuideEffect builds fresh objects.
    /// </summary>
    public void StopNewbieEffect()
    {
        if (_newbieEffectPrefab != null)
        {
            _newbieEffectPrefab.SetActive(false);
            Destroy(_newbieEffectPrefab);
            _newbieEffectPrefab = null;
        }
        if (_newbieSelectPrefab != null)
        {
            _newbieSelectPrefab.SetActive(false);
            Destroy(_newbieSelectPrefab);
            _newbieSelectPrefab = null;
        }
    }
    //播放方块被选择特性
    public void PlaySelectedEffect()
    {
        // StopSelectedEffect destroys any existing frame and clears the field, so a fresh frame is
        // built here. isSelected is set after that call because the call resets it.
        StopSelectedEffect();
        isSelected = true;
        if (_selectEffectPrefab == null)
        {
            _selectEffectPrefab = Instantiate(Resources.Load("effects/kuang/kuang-prefab")) as GameObject;
            _selectEffectPrefab.transform.parent = this.transform;
            _selectEffectPrefab.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
            _selectEffectPrefab.transform.localPosition = new Vector3(0.0f, 0.083f, 0.1f);
            _selectEffectPrefab.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            // Starts the frame's Animator on its "kuang1" state.
            _selectEffectPrefab.GetComponent<Animator>().Play("kuang1");
        }
        else
        {
            _selectEffectPrefab.SetActive(true);
            _selectEffectPrefab.GetComponent<Animator>().Play("kuang1");
            _selectEffectPrefab.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        }

        // Returns the model to its idle clip once the frame is shown.
        PlayBlockAnimation(BlockAnimation.BA_NORMAL);
    }

    public void StopSelectedEffect()
    {
        // Clearing the flag comes first, so the tile counts as deselected even when no frame
        // exists.
        isSelected = false;
        if (_selectEffectPrefab != null)
        {
            _selectEffectPrefab.SetActive(false);
            Destroy(_selectEffectPrefab.gameObject);
            _selectEffectPrefab = null;
        }
    }

    /// <summary>
    /// Picks the burst prefab name under effects/xiao/ for a color. Rainbow and any type not listed
    /// share the blue prefab.
    /// </summary>
    private string GetEffectPrefabName(BlockType type)
    {
        switch (type)
        {
            case BlockType.BT_BLOCK_BLUE:
                return "xiao_lan";
            case BlockType.BT_BLOCK_GREEN:
                return "xiao_lv";
            case BlockType.BT_BLOCK_YELLOW:
                return "xiao_huang";
            case BlockType.BT_BLOCK_RED:
                return "xiao_hong";
            case BlockType.BT_BLOCK_PURPLE:
                return "xiao_zi";
            case BlockType.BT_BLOCK_LIGHTBLUE:
                return "xiao_cheng";
            case BlockType.BT_BLOCK_RAINBOW:
                return "xiao_lan";
            default:
                return "xiao_lan";
        }
    }
    /// <summary>
    /// Plays the "dead" clip at time, which adds EliminateTime. At time + EliminateTime it shakes
    /// neighbours (ET_NORMAL only), hides the model, plays the sound and spawns a burst. The burst
    /// is parented to Logic's transform so it outlives the tile, and it is removed 0.583 s later.
    /// The method returns that moment plus 0.3 s. Example: time 0.2 and EliminateTime 0.3 put the
    /// burst at 0.5, and the method returns 0.8.
    /// </summary>
    public float PlayNormalEliminateEffect(float time, EliminateType type, float crossDelay)
    {
        StopSelectedEffect();
        time += PlayBlockAnimation(BlockAnimation.BA_DEAD, false, time, type);
        DOTween.Sequence().SetDelay(time).OnComplete(() =>
            {
                if (type == EliminateType.ET_NORMAL)
                { 
                    StartShakeEffect();
                }

                // The model is hidden rather than destroyed, because StartEliminate destroys the
                // whole tile only after the returned time.
                _meshModel.SetActive(false);
                PlayEliminateAudios(specialType);
                string prefabName = GetEffectPrefabName(blockType);
                GameObject effectPrefab = null;
                if (type == EliminateType.ET_NORMAL)
                {
                    effectPrefab = Instantiate(Resources.Load("effects/xiao/" + prefabName)) as GameObject;
                }
                else
                {
                    effectPrefab = Instantiate(Resources.Load("effects/xiao/" + prefabName)) as GameObject;
                }
                effectPrefab.transform.parent           = _logicIntance.transform;
                effectPrefab.transform.localPosition    = this.transform.localPosition + new Vector3(0.0f, 0.06f, -0.1f);
                effectPrefab.transform.localScale       = new Vector3(0.7f, 0.7f, 0.7f);

                DOTween.Sequence().SetDelay(0.583f).OnComplete(() =>
                    {
                        Destroy(effectPrefab);
                    });
            });
        time += 0.3f;
        return time;
    }

    /// <summary>
    /// Fires one bullet from cell pos toward the board edge in dir. Off-board cells return at once,
    /// and PlayCrossEliminateEffect relies on that when its band reaches past an edge.
    /// </summary>
    private void PlayCrossBulletWithDir(Direction dir, Vector2 pos)
    {
        if (!_logicIntance.IsPosInMatrix(pos))
        {
            return;
        }

        Vector3 directionVec = new Vector3(0, 0, 0);
        Vector3 destinationPos = new Vector3(0, 0, 0);
        Vector3 offsetPos = new Vector3(0, 0.055f, 0);
        // count is the number of cells flown, and the flight lasts count × EliminateTimeCross, so
        // the bullet's speed per cell is the same in every direction.
        int Z_MAX = _logicIntance.RowMax;
        int X_MAX = _logicIntance.ColumnMax;
        int count = 0;

        switch (dir)
        {
            case Direction.D_UP:
                directionVec.z      = 90;
                // The far edge is row RowMax and the near edges are row 1 and column 1. Each
                // destination sits half a block beyond that edge cell. Example: RowMax 9 and pos.y
                // 4 give an upward flight of 5 cells, ending above row 9. If pos.y is at or above
                // RowMax, count stays 0.
                if(Z_MAX - pos.y > 0)
                {
                    count           = Z_MAX - (int)pos.y;
                }
                destinationPos = _logicIntance.CalculatePositonWithPos(new Vector2(pos.x, Z_MAX)) + offsetPos + new Vector3(0.0f, _logicIntance.BlockWidth / 2.0f, 0.0f);
                break;
            case Direction.D_DOWN:
                directionVec.z      = 270;
                count               = (int)pos.y;
                destinationPos = _logicIntance.CalculatePositonWithPos(new Vector2(pos.x, 1)) + offsetPos + new Vector3(0.0f, -_logicIntance.BlockWidth / 2.0f, 0.0f);
                break;
            case Direction.D_RIGHT:
                directionVec.z      = 0;
                count               = X_MAX - (int)pos.x;
                destinationPos = _logicIntance.CalculatePositonWithPos(new Vector2(X_MAX, pos.y)) + offsetPos + new Vector3(_logicIntance.BlockWidth / 2.0f, 0.0f, 0.0f);
                break;
            case Direction.D_LEFT:
                directionVec.z      = 180;
                count               = (int)pos.x;
                destinationPos = _logicIntance.CalculatePositonWithPos(new Vector2(1, pos.y)) + offsetPos + new Vector3(-_logicIntance.BlockWidth / 2.0f, 0.0f, 0.0f);
                break;
            default:
                directionVec.z      = 0;
                count               = X_MAX - (int)pos.x;
                destinationPos = _logicIntance.CalculatePositonWithPos(new Vector2(X_MAX, pos.y)) + offsetPos + new Vector3(_logicIntance.BlockWidth / 2.0f, 0.0f, 0.0f);
                break;
        }

        Vector3 startPos = _logicIntance.CalculatePositonWithPos(pos);
        GameObject flashEffectPrefab = Instantiate(Resources.Load("effects/zidan/zid-s_effect")) as GameObject;
        // Parented to the tile's parent, so the bullet keeps flying after StartEliminate destroys
        // the tile at the same moment it was launched.
        flashEffectPrefab.transform.parent = this.transform.parent;
        flashEffectPrefab.transform.localPosition   = startPos + offsetPos;
        flashEffectPrefab.transform.localEulerAngles = Vector3.zero + directionVec;
        flashEffectPrefab.transform.localScale      = new Vector3(0.3f, 0.3f, 0.3f);

        // With count 0 the tween lasts 0 s, so the end flash appears immediately at the start
        // cell.
        flashEffectPrefab.transform.DOLocalMove(destinationPos, count * _logicIntance.EliminateTimeCross).SetEase(Ease.Linear).OnComplete(() =>
            {
                GameObject endEffect = Instantiate(Resources.Load("effects/baozha/bao-guang")) as GameObject;
                endEffect.transform.parent              = flashEffectPrefab.transform.parent;
                endEffect.transform.localPosition       = flashEffectPrefab.transform.localPosition;
                // The end flash is the bullet's angle turned -90°, and it is removed after 0.417
                // s.
                endEffect.transform.localEulerAngles    = flashEffectPrefab.transform.localEulerAngles + new Vector3(0, 0, -90);
                endEffect.transform.localScale          = new Vector3(0.4f, 0.4f, 0.4f);

                DOTween.Sequence().SetDelay(0.417f).OnComplete(() =>
                    {
                        endEffect.SetActive(false);
                        Destroy(endEffect);
                    });
                flashEffectPrefab.SetActive(false);
                Destroy(flashEffectPrefab);
            });
    }

    /// <summary>
    /// After the dead clip, fires bullets left and right from this tile's own cell. The returned
    /// time covers only the clip, not the flight, so StartEliminate does not wait for the bullets
    /// to land.
    /// </summary>
    public float PlayCrossEliminateEffectByHori(float time, EliminateType type = EliminateType.ET_NORMAL)
    {
        StopSelectedEffect();
        time += PlayBlockAnimation(BlockAnimation.BA_DEAD, false, time, type);
        DOTween.Sequence().SetDelay(time).OnComplete(() =>
                {
                    PlayCrossBulletWithDir(Direction.D_LEFT, this.pos);
                    PlayCrossBulletWithDir(Direction.D_RIGHT, this.pos);
                });
        return time;
    }
    /// <summary>
    /// Same as the horizontal version, but fires up and down.
    /// </summary>
    public float PlayCrossEliminateEffectByVert(float time, EliminateType type = EliminateType.ET_NORMAL)
    {
        StopSelectedEffect();
        time += PlayBlockAnimation(BlockAnimation.BA_DEAD, false, time, type);
        DOTween.Sequence().SetDelay(time).OnComplete(() =>
                {
                    PlayCrossBulletWithDir(Direction.D_UP, this.pos);
                    PlayCrossBulletWithDir(Direction.D_DOWN, this.pos);
                });
        return time;
    }

    /// <summary>
    /// count is the band width, and (count - 1) / 2 is its half-width. Width 3 gives half-width 1:
    /// columns x-1..x+1 each fire up and down, and rows y-1..y+1 each fire left and right, making a
    /// cross three cells thick. Width 1 gives a single-line cross.
    /// </summary>
    public float PlayCrossEliminateEffect(float time, int count, EliminateType type = EliminateType.ET_NORMAL)
    {
        StopSelectedEffect();
        time += PlayBlockAnimation(BlockAnimation.BA_DEAD, false, time, type);
        DOTween.Sequence().SetDelay(time).OnComplete(() =>
            {
                // The reassignment happens inside the callback, which runs once, so the halving is
                // not applied twice.
                count = (count - 1) / 2;
                for (int i = (int)this.pos.x - count; i <= this.pos.x + count; ++i)
                {
                    Vector2 pos = new Vector2(i, this.pos.y);
                    PlayCrossBulletWithDir(Direction.D_UP, pos);
                    PlayCrossBulletWithDir(Direction.D_DOWN, pos);
                }
                for (int j = (int)this.pos.y - count; j <= this.pos.y + count; ++j)
                {
                    Vector2 pos = new Vector2(this.pos.x, j);
                    PlayCrossBulletWithDir(Direction.D_LEFT, pos);
                    PlayCrossBulletWithDir(Direction.D_RIGHT, pos);
                }
            });
        return time;
    }

    //播放爆炸效果
    public float PlayBoomEliminateEffect(float time, EliminateType type = EliminateType.ET_NORMAL)
    {
        // After the dead clip, an explosion is spawned under the tile's parent so it survives the
        // tile. It is scaled 1.2 for the two _5 variants of the field specialType and 0.6 for
        // every other type.
        StopSelectedEffect();
        time += PlayBlockAnimation(BlockAnimation.BA_DEAD, false, time, type);
        DOTween.Sequence().SetDelay(time).OnComplete(()=>{
            GameObject boomEffectPrefab = Instantiate(Resources.Load("effects/baozha/9gong/9gong")) as GameObject;
            boomEffectPrefab.transform.parent = this.transform.parent;
            boomEffectPrefab.transform.localPosition = this.transform.localPosition + new Vector3(0.0f, 0.055f, -0.1f);
            if (specialType == SpecialBlockType.SBT_BOOM_FIRST_5 || specialType == SpecialBlockType.SBT_BOOM_SECOND_5)
            {
                boomEffectPrefab.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

            }
            else
            {
                boomEffectPrefab.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            //此处延迟时间与动画播放时间匹配
            DOTween.Sequence().SetDelay(1.0f).OnComplete(() =>
            {
                boomEffectPrefab.SetActive(false);
                Destroy(boomEffectPrefab);
            });
        });
        return time;
    }

    /// <summary>
    /// isFlash chooses the large central flash or the smaller side burst. Either one is parented to
    /// Logic's transform, scaled 1.4 and removed after 1 s.
    /// </summary>
    private void ColorStartEffect(Vector3 position, bool isFlash)
    {
        GameObject effectObj = null;
        if (isFlash)
        {
            effectObj = Instantiate(Resources.Load("effects/baozha/dashan")) as GameObject;
        }
        else
        {
            effectObj = Instantiate(Resources.Load("effects/baozha/dashan1")) as GameObject;
        }
        effectObj.transform.parent = _logicIntance.transform;
        effectObj.transform.localPosition = position;
        effectObj.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);

        DOTween.Sequence().SetDelay(1.0f).OnComplete(() =>
            {
                effectObj.SetActive(false);
                Destroy(effectObj);
            });
    }
    /// <summary>
    /// Shows one central flash, then four side bursts 0.3 s apart at diagonal offsets of ±0.15:
    /// upper-left, lower-right, lower-left, upper-right. The last burst is gone 2.2 s after the
    /// start.
    /// </summary>
    private void PlayColorStartEffect(Vector3 position)
    {
        ColorStartEffect(position, true);
        DOTween.Sequence().SetDelay(0.3f).OnComplete(() =>
            {
                ColorStartEffect(position + new Vector3(-0.15f, 0.15f, 0.0f), false);
            });
        DOTween.Sequence().SetDelay(0.6f).OnComplete(() =>
            {
                ColorStartEffect(position + new Vector3(0.15f, -0.15f, 0.0f), false);
            });
        DOTween.Sequence().SetDelay(0.9f).OnComplete(() =>
            {
                ColorStartEffect(position + new Vector3(-0.15f, -0.15f, 0.0f), false);
            });
        DOTween.Sequence().SetDelay(1.2f).OnComplete(() =>
            {
                ColorStartEffect(position + new Vector3(0.15f, 0.15f, 0.0f), false);
            });
    }

    public float PlayColorEliminateEffect(float time, EliminateType type)
    {
        StopSelectedEffect();

        //双色手指1，2，3，4发光爆炸
        if (time <= 0)
        {
            // With time at or below zero the flashes start now; otherwise they wait for time.
            PlayColorStartEffect(this.transform.localPosition + new Vector3(0, 0, -0.1f));
        }
        else
        {
            DOTween.Sequence().SetDelay(time).OnComplete(() =>
                {
                    PlayColorStartEffect(this.transform.localPosition + new Vector3(0, 0, -0.1f));
                });
        }

        // The rotate clip adds no time, because only BA_DEAD returns a duration, so the return
        // value is ignored here.
        PlayBlockAnimation(BlockAnimation.BA_ROTATE, false, time, type);

        float delayTime = 0;

        // Both prefabs are loaded once and then instantiated for each target.
        UnityEngine.Object effectPrefab = Resources.Load("effects/zidan/zidan-c");
        UnityEngine.Object endObj       = Resources.Load("effects/baozha/daji_color");
        Vector3 effectPos = this.transform.localPosition + new Vector3(0.0f, 0.055f, -0.01f);
        // Targets whose cell is empty are skipped before the maximum is updated, so they do not
        // lengthen the returned time.
        foreach (KeyValuePair<Vector2, float> item in colorEliminatePosList)
        {
            Block block = _logicIntance.GetBlockWithPos(item.Key);
            if (block == null)
            {
                continue;
            }
            Vector3 destinationPos = block.transform.localPosition + new Vector3(0.0f, 0.055f, -0.1f);

            GameObject effectPrefab1 = Instantiate(effectPrefab) as GameObject;
            effectPrefab1.transform.parent = this.transform.parent;
            effectPrefab1.transform.localPosition = effectPos;
            effectPrefab1.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            float effectTime = 0.7f;
            // effectTime is used both as an extra wait and as the flight length. A bullet leaves
            // at time + delay + 0.7 and lands 0.7 s later. Example: time 0.5 with delays 0.1 and
            // 0.4 gives launches at 1.3 and 1.6 and landings at 2.0 and 2.3, while the method
            // returns 0.9.
            effectPrefab1.transform.DOLocalMove(destinationPos, effectTime).SetDelay(time + item.Value + effectTime).OnComplete(() =>
                {
                    // The impact effect is created where the bullet stopped, under the same
                    // parent, and removed after 0.5 s.
                    GameObject endEffect = Instantiate(endObj) as GameObject;
                    endEffect.transform.parent          = effectPrefab1.transform.parent;
                    endEffect.transform.localPosition   = effectPrefab1.transform.localPosition;
                    endEffect.transform.localScale      = new Vector3(1, 1, 1);

                    effectPrefab1.SetActive(false);
                    Destroy(effectPrefab1);
                    DOTween.Sequence().SetDelay(0.5f).OnComplete((()=>{
                        endEffect.SetActive(false);
                        Destroy(endEffect);
                    }));
                });
            if (delayTime < item.Value)
            {
                delayTime = item.Value;
            }
        }
        // The returned time is time plus the largest delay. Bullet flights and the start flashes
        // are not included.
        time += delayTime;
        return time;
    }

    /// <summary>
    /// Plays one match sound chosen by the passed type. Any type not listed stays silent.
    /// </summary>
    private void PlayEliminateAudios(SpecialBlockType specialType)
    {
        switch (specialType)
        {
            case SpecialBlockType.SBT_BOOM_FIRST_3:
            case SpecialBlockType.SBT_BOOM_SECOND_3:
            case SpecialBlockType.SBT_BOOM_FIRST_5:
            case SpecialBlockType.SBT_BOOM_SECOND_5:
                ixteria.TTSoundManager.PlaySoundEffect("audios/tt_Match5");
            break;
            case SpecialBlockType.SBT_CROSS_H:
            case SpecialBlockType.SBT_CROSS_V:
            case SpecialBlockType.SBT_CROSS_T:
            case SpecialBlockType.SBT_CROSS:
                ixteria.TTSoundManager.PlaySoundEffect("audios/tt_Match4");
            break;
            case SpecialBlockType.SBT_COLOR:
                ixteria.TTSoundManager.PlaySoundEffect("audios/tt_Match6");
            break;
            case SpecialBlockType.SBT_NORMAL:
                ixteria.TTSoundManager.PlaySoundEffect("audios/tt_Match");
            break;
        }
    }

    /// <summary>
    /// Plays a named clip on the model's legacy Animation, now when time is exactly 0 and otherwise
    /// after time seconds. isQueue queues the clip after the current one instead of replacing it.
    /// Only BA_DEAD returns a duration (EliminateTime), and callers add that to their timeline;
    /// every other clip returns 0. Unlisted values fall back to "normal".
    /// </summary>
    public float PlayBlockAnimation(BlockAnimation animation, bool isQueue = false, float time = 0, EliminateType type = EliminateType.ET_NORMAL)
    {
        float animationTime = 0;
        string animationName = string.Empty;

        switch (animation)
        {
            case BlockAnimation.BA_NORMAL:
                animationName = "normal";
                break;
            case BlockAnimation.BA_DOWN:
                animationName = "down";
                break;
                //动画时间
            case BlockAnimation.BA_DEAD:
                animationName = "dead";
                animationTime += _logicIntance.EliminateTime;
                break;
            case BlockAnimation.BA_CLICK:
                animationName = "click";
                break;
            case BlockAnimation.BA_WAKEN:
                animationName = "waken";
                break;
            case BlockAnimation.BA_LANDING:
                animationName = "landing";
                break;
            case BlockAnimation.BA_HURT_U:
                animationName = "hurt-u";
                break;
            case BlockAnimation.BA_HURT_D:
                animationName = "hurt-d";
                break;
            case BlockAnimation.BA_HURT_L:
                animationName = "hurt-l";
                break;
            case BlockAnimation.BA_HURT_R:
                animationName = "hurt-r";
                break;
            case BlockAnimation.BA_ROTATE:
                animationName = "rotate";
                break;
            default:
                animationName = "normal";
                break;
        }

        {
            // Effects on the model's AnimationContrller are cleared right away, even when the clip
            // itself is delayed.
            if (_meshModel.GetComponent<AnimationContrller>() != null)
            {
                _meshModel.GetComponent<AnimationContrller>().removeAllEffect();
            }
        }

        if (time == 0)
        {
            if (isQueue)
            {
                _animation.PlayQueued(animationName);
            }
            else
            {
                _animation.Play(animationName);
            }
        }
        else
        {
            DOTween.Sequence().SetDelay(time).OnComplete(() =>
                {
                    if (isQueue)
                    {
                        _animation.PlayQueued(animationName);
                    }
                    else
                    {
                        _animation.Play(animationName);
                    }
                });
        }
        return animationTime;
    }

    //添加颜色消除形状列表
    public void AddColorEliminatePosList(Vector2 pos, float delay)
    {
        // Only color tiles keep targets. The first delay recorded for a cell wins, and later adds
        // for the same cell are ignored.
        if(specialType == SpecialBlockType.SBT_COLOR && !colorEliminatePosList.ContainsKey(pos))
        {
            colorEliminatePosList.Add(pos, delay);
        }
    }

    public void Eliminate(float time = 0)
    {
        // Destroys the whole tile after time seconds, with no effect or sound.
        Destroy(gameObject, time);
    }

    public float StartEliminate(float time, EliminateType type, float crossDelay, bool isDouble)
    {
        // endTime is the moment the chosen effect finishes its own step. SetData is called with 0
        // right away, before any effect has played.
        float endTime = PlayEliminateEffect(time, type, crossDelay);
        _logicIntance.SetData(this, 0);

        // What happens at endTime depends on GameType. Any type other than stage or PVP just
        // destroys the tile.
        DOTween.Sequence().SetDelay(endTime).OnComplete(() =>
        {
            if (_logicIntance.GameType == GameType.GT_STAGE)
            {
#region zidan
                GameObject eliminateBullet;
                // isDouble picks the "zidan-gs" pool entry instead of "zidan-g". If the pool
                // returns nothing, the tile is destroyed and no bullet flies.
                if (isDouble)
                {
                    eliminateBullet = ixteria.ObjectPool.GetInstance().GetGameObject("zidan-gs", "effects/zidan/zidan-gs");
                }
                else
                {
                    eliminateBullet = ixteria.ObjectPool.GetInstance().GetGameObject("zidan-g", "effects/zidan/zidan-g");
                }
                if (eliminateBullet == null)
                {
                    Destroy(gameObject);
                    return;
                }
                EliminateBullet bullet = eliminateBullet.GetComponent<EliminateBullet>();
                if (bullet == null)
                {
                    bullet = eliminateBullet.AddComponent<EliminateBullet>();
                }
                // The bullet starts at the tile's local x and y with z -0.2, under Logic's
                // transform so it outlives the tile, aimed at the monster's world position.
                bullet.Init(
                    new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -0.2f),
                    Quaternion.Euler(0, 0, 0),
                    new Vector3(1, 1, 1),
                    _logicIntance.transform,
                    _logicIntance.GetMonster().transform.position,
                    0);
#endregion
            }
            else if (_logicIntance.GameType == GameType.GT_PVP)
            {
                // In PVP the bullet is instantiated directly, and its Monsterbullet component is
                // pointed at the PVP monster.
                GameObject eliminateBullet = Instantiate(Resources.Load("effects/zidan/zidan-g")) as GameObject;

                eliminateBullet.transform.SetParent(_logicIntance.transform);
                eliminateBullet.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, -0.2f);
                eliminateBullet.transform.localScale = new Vector3(1, 1, 1);
                Monsterbullet bullet = (Monsterbullet)eliminateBullet.GetComponent("Monsterbullet");
                bullet.target = _logicIntance.GetMonsterPVP().gameObject;
            }
            Destroy(gameObject);
        });
        return endTime;
    }

    //播放移除效果
    private float PlayEliminateEffect(float time, EliminateType type, float crossDelay)
    {
        // Each branch returns an absolute end time that already includes the start time, so the
        // result is that branch's value. A normal tile whose blockType is BT_BLOCK_COLOR takes the
        // color path. Any special type not listed returns 0, so StartEliminate's follow-up runs
        // with no delay.
        float animationTime = 0;
        switch (specialType)
        {
            case SpecialBlockType.SBT_NORMAL:

                if(blockType != BlockType.BT_BLOCK_COLOR)
                {
                    animationTime += PlayNormalEliminateEffect(time, type, crossDelay);
                }
                else
                {
                    animationTime += PlayColorEliminateEffect(time, type);
                }
                break;

            case SpecialBlockType.SBT_BOOM_FIRST_3:
            case SpecialBlockType.SBT_BOOM_SECOND_3:
            case SpecialBlockType.SBT_BOOM_FIRST_5:
            case SpecialBlockType.SBT_BOOM_SECOND_5:
                animationTime += PlayBoomEliminateEffect(time, type);
                break;
            case SpecialBlockType.SBT_COLOR:
                animationTime += PlayColorEliminateEffect(time, type);
                break;
            case SpecialBlockType.SBT_CROSS_H:
                animationTime += PlayCrossEliminateEffectByHori(time, type);
                break;
            case SpecialBlockType.SBT_CROSS_V:
                animationTime += PlayCrossEliminateEffectByVert(time, type);
                break;
            case SpecialBlockType.SBT_CROSS_T:
                animationTime += PlayCrossEliminateEffect(time, 3, type);
                break;
            case SpecialBlockType.SBT_CROSS:
                animationTime += PlayCrossEliminateEffect(time, 1, type);
                break;
        }
        return animationTime;
    }

    #region ShakeEffect

    /// <summary>
    /// Shakes the four orthogonal neighbours. Each loop covers the cells one before and one after
    /// on its axis, skips this tile's own cell, off-board cells and empty cells. Example: pos (3,7)
    /// checks (2,7), (4,7), (3,6) and (3,8).
    /// </summary>
    private void StartShakeEffect()
    {
        //左右
        for (int x = (int)pos.x - 1; x < pos.x + 2; x++)
        {
            Vector2 check = new Vector2(x, pos.y);
            if (x == pos.x || !_logicIntance.IsPosInMatrix(check))
            {
                continue;
            }
            Block block = _logicIntance.GetBlockWithPos(check);

            if (block == null)
            {
                continue;
            }
            // The left neighbour plays hurt-l and the right one hurt-r. Below (y-1) plays hurt-d
            // and above plays hurt-u, so each neighbour's clip matches its side of the
            // elimination.
            if (x < pos.x)
            {
                block.PlayShakeEffect(Direction.D_LEFT);
            }
            else if (x > pos.x)
            {
                block.PlayShakeEffect(Direction.D_RIGHT);
            }
        }

        //上下
        for (int y = (int)pos.y - 1; y < pos.y + 2; y++)
        {
            Vector2 check = new Vector2(pos.x, y);
            if (y == pos.y || !_logicIntance.IsPosInMatrix(check))
            {
                continue;
            }
            Block block = _logicIntance.GetBlockWithPos(check);

            if (block == null)
            {
                continue;
            }
            if (y < pos.y)
            {
                block.PlayShakeEffect(Direction.D_DOWN);
            }
            else if (y > pos.y)
            {
                block.PlayShakeEffect(Direction.D_UP);
            }
        }
    }

    /// <summary>
    /// Maps a side to its hurt clip. An unknown direction uses hurt-u.
    /// </summary>
    public void PlayShakeEffect(Direction dir)
    {
        switch (dir)
        {
            case Direction.D_UP:
                PlayBlockAnimation(BlockAnimation.BA_HURT_U);
                break;
            case Direction.D_DOWN:
                PlayBlockAnimation(BlockAnimation.BA_HURT_D);
                break;
            case Direction.D_RIGHT:
                PlayBlockAnimation(BlockAnimation.BA_HURT_R);
                break;
            case Direction.D_LEFT:
                PlayBlockAnimation(BlockAnimation.BA_HURT_L);
                break;
            default:
                PlayBlockAnimation(BlockAnimation.BA_HURT_U);
                break;
        }
    }

    #endregion

    #region Destroy
    //破裂接口
    public void Break()
    {
        // Health only goes down while above zero, and each hit shows the next egg stage. Example:
        // 3 → 2 plays "break". At 0, further calls change nothing.
        if (_health > 0)
        {
            _health--;
            refreshEggState();
        }
    }

    #endregion

    #region Move
    //移动接口

    public void MoveAndBack(Vector2 targetPos)
    {
        // Slides toward the neighbour and yoyos back, so the counter stays raised for 2 ×
        // SwapTime. DOBlendableLocalMoveBy moves relative to the current position and can combine
        // with other move tweens.
        StopSelectedEffect();
        Vector3 target = _logicIntance.CalculatePositonWithPos(targetPos - pos);
        doAction++;
        transform.DOBlendableLocalMoveBy(target, _logicIntance.SwapTime).SetEase(Ease.OutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                doAction--;
            });
    }

    public void Move(Vector2 targetPos)
    {
        StopSelectedEffect();
        // A relative move over SwapTime. pos and blockID are not updated here, so the caller must
        // keep the grid data in step.
        Vector3 target = _logicIntance.CalculatePositonWithPos(pos - targetPos);
        doAction++;
        transform.DOBlendableLocalMoveBy(target, _logicIntance.SwapTime).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                doAction--;
            });
    }

    /// <summary>
    /// Pulls the tile by the converted grid offset over EliminateTime, the same span as the dead
    /// clip.
    /// </summary>
    public void GatherUp(Vector2 targetPos)
    {
        StopSelectedEffect();
        Vector3 target = _logicIntance.CalculatePositonWithPos(targetPos - pos);
        doAction++;
        transform.DOBlendableLocalMoveBy(target, _logicIntance.EliminateTime).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                doAction--;
            });
    }

    public void Drop(int dropCount, float delayTime = 0)
    {
        StopSelectedEffect();
        // targetPos becomes the number of cells the tile starts above the top row, or 0 if it
        // starts on the board. Example: RowMax 9, y 8 and dropCount 3 give 11 - 9 = 2.
        int targetPos = (int)pos.y + dropCount;
        if (targetPos > _logicIntance.RowMax)
        {
            targetPos -= _logicIntance.RowMax;
        }
        else
        {
            targetPos = 0;
        }

        if (targetPos > 0) 
        {
            // A tile entering from above is hidden (scale 0) while it crosses the off-board cells.
            // With fall time T = sqrt(dropCount / DropAcceleration), the delay is targetPos × T /
            // dropCount, which is 2T/3 in the example above.
            float delay = targetPos * (Mathf.Sqrt(dropCount / _logicIntance.DropAcceleration) / dropCount);
            transform.localScale = Vector3.zero;
            DOTween.Sequence().SetDelay(delay + delayTime).OnComplete(() =>
                {
                    // Restores the 0.66 scale set in Awake.
                    transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
                });
        }

        //非落下方块没有delayTime，避免问题
        PlayBlockAnimation(BlockAnimation.BA_DOWN, false, delayTime);

        // The fall time grows with the square root of the distance, so a fall of 4 cells takes
        // twice as long as a fall of 1.
        float time = Mathf.Sqrt(dropCount / _logicIntance.DropAcceleration);
        Vector3 target = _logicIntance.CalculatePositonWithPos(new Vector2(0, dropCount));
        doAction++;
        // The counter is raised before the delay, so IsDoingAction is true during the wait as
        // well. On landing the tile plays "landing" and then queues "normal".
        transform.DOBlendableLocalMoveBy(-target, time).SetDelay(delayTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                doAction--;
                PlayBlockAnimation(BlockAnimation.BA_LANDING);
                PlayBlockAnimation(BlockAnimation.BA_NORMAL, true);
            });
    }

    public void UpsetPos(Vector2 targetPos, float time)
    {
        StopSelectedEffect();
        // Unlike the other move methods, this tweens to an absolute converted position with an
        // InBack ease, and pos is not changed.
        Vector3 target = _logicIntance.CalculatePositonWithPos(targetPos);
        doAction++;
        transform.DOLocalMove(target, time).SetEase(Ease.InBack).OnComplete(() =>
            {
                doAction--;
            });
    }

    //鸡蛋形态显示
    private void refreshEggState()
    {
        string animationName = string.Empty;
        // Egg tiles show a stage for health 3, 2 and 1, and any other value falls back to normal.
        switch (_health)
        {
            case 3:
                animationName = "normal";
                break;
            case 2: 
                animationName = "break";
                break;
            case 1:
                animationName = "empty";
                break;
            default:
                animationName = "normal";
                break;
        }
        // Plays on the model's Animation. Break calls this after each hit, and Start calls it once
        // for egg tiles.
        _animation.Play(animationName);
    }

    #endregion

    #region Override

    void Awake()
    {
        // Sets the standard tile scale, which Drop restores after hiding a tile. The first child
        // must be the model, because every clip and the model's scaling go through these cached
        // references.
        gameObject.transform.localScale = new Vector3(0.66f, 0.66f, 0.66f);
        _meshModel = transform.GetChild(0).gameObject;
        _animation = _meshModel.GetComponent<Animation>();
    }

	// Use this for initialization
	void Start () {
        // Block types ordered after BT_BLOCK_RAINBOW show their egg stage. Health must be set
        // before Start runs, or the default stage is shown.
        if (blockType > BlockType.BT_BLOCK_RAINBOW)
        {
            refreshEggState();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void DestroySelf()
    {
        // Destroys the tile right away, without the delay Eliminate allows.
        Destroy(gameObject);
    }

    #endregion
}
