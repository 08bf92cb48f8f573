// Stand-in for DOTween's shortcut extensions (Transform, UI, Material), TweenerCore and its options types.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core {
    /// <summary>
    /// Carries no values here; DOTween's TweenerCore exposes startValue, endValue and plugOptions
    /// and methods such as ChangeEndValue.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct {
        internal TweenerCore() {
        }
    }
}

namespace DG.Tweening.Plugins.Options {
    /// <summary>
    /// Empty here; in DOTween these hold per-tween options such as snapping.
    /// </summary>
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
}

namespace DG.Tweening {
    public static class ShortcutExtensions {
        static readonly System.Random random = new System.Random();

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) {
            return Vec(t, duration, tw => Lerp(tw, t.position, end, v => t.position = Snap(v, snapping)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) {
            return Vec(t, duration, tw => Lerp(tw, t.localPosition, end, v => t.localPosition = Snap(v, snapping)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false) {
            return Vec(t, duration, tw => Lerp(tw, t.localPosition.x, end, v => {
                var p = t.localPosition;
                p.x = snapping ? Mathf.Round(v) : v;
                t.localPosition = p;
            }));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) {
            return Vec(t, duration, tw => Lerp(tw, t.localPosition.y, end, v => {
                var p = t.localPosition;
                p.y = snapping ? Mathf.Round(v) : v;
                t.localPosition = p;
            }));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, float end, float duration) {
            return Vec(t, duration, tw => Lerp(tw, t.localScale, new Vector3(end, end, end), v => t.localScale = v));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform t, float end, float duration) {
            return Vec(t, duration, tw => Lerp(tw, t.localScale.y, end, v => {
                var s = t.localScale;
                s.y = v;
                t.localScale = s;
            }));
        }

        // Fast mode: each euler angle turns the short way round.
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) {
            return DOTween.Add(new Tweener(), t, duration, tw => {
                Vector3 from = t.localEulerAngles;
                Vector3 by = tw.relative ? end : new Vector3(Short(end.x - from.x), Short(end.y - from.y), Short(end.z - from.z));
                return e => t.localEulerAngles = from + by * e;
            });
        }

        // Moves through the current position then each point, timed by the straight distances.
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
                PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) {
            // pathMode, resolution and gizmoColor are ignored here; DOTween uses resolution to
            // sample curved paths.
            return DOTween.Add(new Tweener(), t, duration, tw => {
                var p = new Vector3[path.Length + 1];
                p[0] = t.localPosition;
                path.CopyTo(p, 1);
                var len = new float[p.Length];
                for (int i = 1; i < p.Length; i++) {
                    len[i] = len[i - 1] + Vector3.Distance(p[i - 1], p[i]);
                }
                float total = len[p.Length - 1];
                return e => {
                    float d = Mathf.Clamp01(e) * total;
                    int i = 1;
                    while (i < p.Length - 1 && len[i] < d) {
                        i++;
                    }
                    float seg = len[i] - len[i - 1];
                    float u = seg > 0 ? (d - len[i - 1]) / seg : 1;
                    Vector3 a = p[i - 1], b = p[i];
                    if (pathType == PathType.Linear) {
                        t.localPosition = a + (b - a) * u;
                        return;
                    }
                    Vector3 a0 = i > 1 ? p[i - 2] : a, b1 = i < p.Length - 1 ? p[i + 1] : b;
                    float u2 = u * u, u3 = u2 * u;
                    t.localPosition = (a * 2 + (b - a0) * u + (a0 * 2 - a * 5 + b * 4 - b1) * u2 + (a * 3 - a0 - b * 3 + b1) * u3) * 0.5f;
                };
            });
        }

        // Random offsets (vibrato per second, within strength) that fade out back to the start scale.
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90) {
            // randomness is ignored here; DOTween uses it to vary the direction of each shake.
            return DOTween.Add(new Tweener(), t, duration, tw => {
                int n = Math.Max(2, (int)(vibrato * duration));
                var p = new Vector3[n + 1];
                p[0] = p[n] = t.localScale;
                for (int i = 1; i < n; i++) {
                    float k = 1 - (float)i / n;
                    p[i] = p[0] + new Vector3(strength.x * Rand() * k, strength.y * Rand() * k, strength.z * Rand() * k);
                }
                return e => {
                    float x = Mathf.Clamp01(e) * n;
                    int i = Math.Min((int)x, n - 1);
                    t.localScale = p[i] + (p[i + 1] - p[i]) * (x - i);
                };
            });
        }

        // Adds its change each frame, so several blendable moves on one transform sum up.
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 by, float duration, bool snapping = false) {
            // snapping is ignored here, unlike DOTween, which rounds the moved values.
            return DOTween.Add(new Tweener(), t, duration, tw => {
                Vector3 last = Vector3.zero;
                return e => {
                    t.localPosition += by * e - last;
                    last = by * e;
                };
            });
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic g, float end, float duration) {
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(), g, duration, tw => Lerp(tw, g.color.a, end, v => {
                var c = g.color;
                c.a = v;
                g.color = c;
            }));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Material m, float end, float duration) {
            return DOTween.Add(new TweenerCore<Color, Color, ColorOptions>(), m, duration, tw => Lerp(tw, m.color.a, end, v => {
                var c = m.color;
                c.a = v;
                m.color = c;
            }));
        }

        // Adds its change each frame, so several blendable color tweens sum up.
        public static Tweener DOBlendableColor(this Graphic g, Color end, float duration) {
            return DOTween.Add(new Tweener(), g, duration, tw => {
                Color by = tw.relative ? end : end - g.color;
                Color last = new Color(0, 0, 0, 0);
                return e => {
                    g.color += by * e - last;
                    last = by * e;
                };
            });
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image img, float end, float duration) {
            return DOTween.Add(new TweenerCore<float, float, FloatOptions>(), img, duration,
                tw => Lerp(tw, img.fillAmount, Mathf.Clamp01(end), v => img.fillAmount = v));
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider s, float end, float duration, bool snapping = false) {
            return DOTween.Add(new TweenerCore<float, float, FloatOptions>(), s, duration,
                tw => Lerp(tw, s.value, end, v => s.value = snapping ? Mathf.Round(v) : v));
        }

        // Kills the top-level tweens whose target is this component.
        public static int DOKill(this Component c, bool complete = false) {
            return DOTween.Kill(t => t.target == (object)c, complete);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Vec(Transform t, float duration, Func<Tweener, Action<float>> setup) {
            return DOTween.Add(new TweenerCore<Vector3, Vector3, VectorOptions>(), t, duration, setup);
        }

        static Action<float> Lerp(Tweener tw, float from, float end, Action<float> set) {
            float to = tw.relative ? from + end : end;
            return e => set(from + (to - from) * e);
        }

        static Action<float> Lerp(Tweener tw, Vector3 from, Vector3 end, Action<Vector3> set) {
            Vector3 to = tw.relative ? from + end : end;
            return e => set(from + (to - from) * e);
        }

        static Vector3 Snap(Vector3 v, bool snapping) {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        static float Short(float d) {
            d %= 360;
            return d > 180 ? d - 360 : (d < -180 ? d + 360 : d);
        }

        static float Rand() {
            return (float)(random.NextDouble() * 2 - 1);
        }
    }
}
