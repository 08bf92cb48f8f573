// Stand-in for DOTween (DG.Tweening): the tween engine, driven once a frame by UnityEngine.Engine.Tick.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    /// <summary>
    /// Only these five eases exist here; DOTween's Ease also has many others, such as InQuad and
    /// InOutSine.
    /// </summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack, OutElastic }
    /// <summary>
    /// There is no Incremental loop type here, unlike DOTween.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// Only Full3D exists here; DOTween also has Ignore, TopDown2D and Sidescroller2D.
    /// </summary>
    public enum PathMode { Full3D }
    /// <summary>
    /// Only Fast exists here; DOTween also has FastBeyond360, WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast }

    public static class DOTween {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() {
            return Add(new Sequence(), null, 0, null);
        }

        public static int KillAll(bool complete = false) {
            return Kill(t => true, complete);
        }

        internal static int Kill(Predicate<Tween> match, bool complete) {
            var found = tweens.FindAll(t => t.active && match(t));
            foreach (var t in found) {
                t.Kill(complete);
            }
            return found.Count;
        }

        // Registers a new top-level tween; it starts playing with the next Tick.
        internal static T Add<T>(T t, object target, float duration, Func<Tweener, Action<float>> setup) where T : Tween {
            // Subscribed again each time, as Engine.Reset clears Tick's handlers.
            Engine.Tick -= Update;
            Engine.Tick += Update;
            t.target = target;
            t.duration = duration;
            if (t is Tweener tw) {
                tw.setup = setup;
            }
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) {
            tweens.Remove(t);
        }

        static void Update(float dt) {
            foreach (var t in tweens.ToArray()) {
                if (t.active) {
                    t.elapsed += dt;
                    t.Goto(t.elapsed);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static void Call(TweenCallback cb) {
            if (cb == null) {
                return;
            }
            try {
                cb();
            } catch (Exception e) {
                // DOTween's safe mode logs callback errors and keeps playing.
                Debug.LogWarning(e);
            }
        }
    }

    public abstract class Tween {
        internal object target;
        internal UnityEngine.GameObject link;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// Fixed at OutQuad here; DOTween takes the starting ease from DOTween.defaultEaseType,
        /// which is OutQuad unless changed.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal bool relative, active = true, started, done;
        internal TweenCallback onComplete;

        internal float FullTime {
            get { return delay + duration * loops; }
        }

        public void Kill(bool complete = false) {
            if (!active) {
                return;
            }
            // Completing has no effect on infinite loops, as in DOTween.
            if (complete && loops != -1) {
                Goto(FullTime);
            }
            active = false;
        }

        // Moves the tween to `time` on its own timeline (delay included).
        internal void Goto(float time) {
            if (!active || done) {
                return;
            }
            if ((target is UnityEngine.Object o && o == null) || (link is UnityEngine.Object l && l == null)) {
                active = false;
                return;
            }
            if (time < delay) {
                return;
            }
            if (!started) {
                started = true;
                Startup();
            }
            float t = time - delay;
            bool finished = loops != -1 && t >= duration * loops;
            int loop = finished ? loops - 1 : (duration > 0 ? (int)(t / duration) : 0);
            Render(loop, finished ? duration : t - loop * duration);
            if (!finished || done || !active) {
                return;
            }
            done = true;
            if (parent == null) {
                active = false;
            }
            DOTween.Call(onComplete);
        }

        internal Sequence parent;

        internal virtual void Startup() {
        }

        // Shows loop number `loop` at `pos` seconds into it.
        internal abstract void Render(int loop, float pos);

        // Makes a sequence child playable again for its parent's next loop.
        internal virtual void ResetLoop() {
            done = false;
        }
    }

    public class Tweener : Tween {
        internal Func<Tweener, Action<float>> setup;
        Action<float> apply;

        internal Tweener() {
        }

        // Reads the start value now, after any delay, as DOTween does.
        internal override void Startup() {
            apply = setup(this);
        }

        internal override void Render(int loop, float pos) {
            float f = duration > 0 ? pos / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) {
                f = 1 - f;
            }
            apply(Evaluate(ease, f));
        }

        static float Evaluate(Ease ease, float t) {
            const float s = 1.70158f;
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) {
                        return t <= 0 ? 0 : 1;
                    }
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default:
                    return -t * (t - 2);
            }
        }
    }

    // Plays its children on its own timeline; loops always restart.
    public sealed class Sequence : Tween {
        class Item {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        int curLoop;
        float prev = -1;

        internal Sequence() {
        }

        internal void Add(float at, Tween t, TweenCallback cb) {
            if (t != null) {
                DOTween.Remove(t);
                t.parent = this;
                duration = Math.Max(duration, at + t.FullTime);
            }
            duration = Math.Max(duration, at);
            items.Add(new Item { at = at, tween = t, callback = cb });
        }

        /// <summary>
        /// A sequence's ease and loop type are not used here, so it plays linearly and every loop
        /// restarts; DOTween applies both to a sequence's timeline.
        /// </summary>
        internal override void Render(int loop, float pos) {
            while (curLoop < loop && active) {
                Play(duration);
                curLoop++;
                Rewind();
            }
            Play(pos);
        }

        // Plays from `prev` up to `pos`: fires callbacks on the way and moves the children.
        void Play(float pos) {
            float from = prev;
            foreach (var item in items) {
                if (!active) {
                    return;
                }
                if (item.callback != null) {
                    if (item.at > from && item.at <= pos) {
                        prev = item.at;
                        DOTween.Call(item.callback);
                    }
                } else if (item.at <= pos) {
                    item.tween.Goto(pos - item.at);
                }
            }
            prev = pos;
        }

        internal override void ResetLoop() {
            base.ResetLoop();
            curLoop = 0;
            Rewind();
        }

        // Rewinds the children (last first) to their start values for the next loop.
        void Rewind() {
            prev = -1;
            for (int i = items.Count - 1; i >= 0; i--) {
                var t = items[i].tween;
                if (t == null) {
                    continue;
                }
                if (t is Tweener && t.started && t.active) {
                    t.Render(0, 0);
                }
                t.ResetLoop();
            }
        }
    }
}
