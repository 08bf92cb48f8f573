// Stand-in for DOTween's TweenSettingsExtensions: chained settings and sequence building.
namespace DG.Tweening {
    public static class TweenSettingsExtensions {
        // -1 loops forever; 0 counts as 1.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops < -1 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween {
            t.ease = ease;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween {
            t.relative = true;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween {
            t.target = target;
            return t;
        }

        // The tween is killed once the linked object is destroyed.
        public static T SetLink<T>(this T t, UnityEngine.GameObject gameObject) where T : Tween {
            // DOTween's SetLink also takes a LinkBehaviour; here the only behaviour is kill on
            // destroy.
            t.link = gameObject;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) {
            s.Add(s.duration, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
            s.Add(atPosition, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval) {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) {
            s.Add(s.duration, null, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) {
            s.Add(atPosition, null, callback);
            return s;
        }
    }
}
