// Stand-in for DOTween (DG.Tweening, not available here): tweens wait in a list that DOTween.ManualUpdate moves on.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public delegate void TweenCallback();

    public delegate void TweenCallback<T>(T value);

    public enum Ease {
        Linear,
        OutQuad,
        OutExpo,
        OutBounce
    }

    public enum RotateMode {
        FastBeyond360
    }

    // A delayed call, or (as Tweener) a value going from start to end.
    public class Tween {
        internal readonly float duration;
        internal readonly bool ignoreTimeScale;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal Tween(float duration, bool ignoreTimeScale) {
            this.duration = duration;
            this.ignoreTimeScale = ignoreTimeScale;
            DOTween.tweens.Add(this);
        }
    }

    public class Tweener: Tween {
        internal Vector3 start;
        internal Vector3 end;
        internal readonly Action<Vector3> setter;

        /// <summary>
        /// The start value is read here, when the tween is made; DOTween reads it when the tween
        /// starts playing.
        /// </summary>
        internal Tweener(Vector3 start, Vector3 end, float duration, Action<Vector3> setter) : base(duration, false) {
            this.start = start;
            this.end = end;
            this.setter = setter;
        }

        internal void Set(float progress) {
            setter(start + (end - start) * Eased(progress));
        }

        private float Eased(float t) {
            switch (ease) {
                case Ease.Linear:
                    return t;
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();

        // Moves every waiting tween on; a finished one takes its end value, runs OnComplete and leaves the list.
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) {
            foreach (var tween in tweens.ToArray()) {
                if (!tweens.Contains(tween)) continue;
                tween.elapsed += tween.ignoreTimeScale ? unscaledDeltaTime : deltaTime;
                var tweener = tween as Tweener;
                if (tween.elapsed < tween.duration) {
                    if (tweener != null) tweener.Set(tween.elapsed / tween.duration);
                    continue;
                }
                tweens.Remove(tween);
                if (tweener != null) tweener.Set(1);
                if (tween.onComplete != null) tween.onComplete();
            }
        }

        // Drops every waiting tween without completing it; returns how many there were.
        public static int KillAll() {
            int count = tweens.Count;
            tweens.Clear();
            return count;
        }
    }

    public static class DOVirtual {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) {
            return new Tween(delay, ignoreTimeScale) { onComplete = callback };
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) {
            return new Tweener(new Vector3(from, 0, 0), new Vector3(to, 0, 0), duration, v => onVirtualUpdate(v.x));
        }
    }

    public static class ShortcutExtensions {
        // The angles are kept as given: the turn goes the full way (FastBeyond360).
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) {
            return new Tweener(target.rotation.eulerAngles, endValue, duration, v => target.rotation = Quaternion.Euler(v.x, v.y, v.z));
        }

        /// <summary>
        /// The snapping argument is ignored here; DOTween rounds the values to whole numbers when
        /// it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) {
            return new Tweener(target.position, endValue, duration, v => target.position = v);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) {
            return new Tweener(target.localScale, new Vector3(endValue, endValue, endValue), duration, v => target.localScale = v);
        }
    }

    public static class DOTweenModuleUI {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) {
            return new Tweener(new Vector3(target.anchoredPosition.x, 0, 0), new Vector3(endValue, 0, 0), duration,
                v => target.anchoredPosition = new Vector2(snapping ? (float)Math.Round(v.x) : v.x, target.anchoredPosition.y));
        }
    }

    public static class TweenExtensions {
        // Drops the tween without completing it.
        public static void Kill(this Tween t) {
            DOTween.tweens.Remove(t);
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T: Tween {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T: Tween {
            t.onComplete = action;
            return t;
        }

        // Sets the target to the given value now and tweens back to where it was.
        public static T From<T>(this T t) where T: Tweener {
            var start = t.start;
            t.start = t.end;
            t.end = start;
            t.setter(t.start);
            return t;
        }
    }
}
