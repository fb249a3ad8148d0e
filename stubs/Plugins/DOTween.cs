// Stand-in for the DOTween tweening plug-in: tweens advanced with scaled time by Engine's frame
// loop; start values are read when a tween starts (after its delay); unset ease is OutQuad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InQuart, OutQuart, InBack, OutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, delayed, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal bool speedBased, relative, started, killed, completed;
        internal TweenCallback onStart, onComplete;

        public bool IsPlaying() => !killed && !completed;

        public void Kill(bool complete = false)
        {
            if (killed || completed) return;
            if (complete)
            {
                if (!started) Begin();
                Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
                Finish();
            }
            killed = true;
        }

        internal abstract void Begin();
        internal abstract void Apply(float t);

        void Finish()
        {
            completed = true;
            onComplete?.Invoke();
        }

        internal void Update(float dt)
        {
            if (!started)
            {
                delayed += dt;
                if (delayed < delay) return;
                started = true;
                Begin();
                onStart?.Invoke();
                if (killed) return;
                dt = delayed - delay;
            }
            elapsed += dt;
            while (true)
            {
                float t = duration <= 0f ? 1f : Mathf.Min(elapsed / duration, 1f);
                bool backwards = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
                Apply(Evaluate(backwards ? 1f - t : t));
                if (t < 1f) return;
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops) { Finish(); return; }
                elapsed -= duration;
                if (duration <= 0f) return;
                if (loopType == LoopType.Restart) Apply(Evaluate(0f));
            }
        }

        float Evaluate(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1f - Mathf.Pow(1f - t, 4f);
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
                case Ease.OutBounce: return Bounce(t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;
        internal Tweener(Action begin, Action<float> apply) { this.begin = begin; this.apply = apply; }
        internal override void Begin() => begin();
        internal override void Apply(float t) => apply(t);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void KillAllInternal() => tweens.Clear();

        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.target is UnityEngine.Object o && !o) t.killed = true;
                if (!t.killed && !t.completed) t.Update(dt);
            }
            tweens.RemoveAll(t => t.killed || t.completed);
        }

        internal static int Kill(object target, bool complete)
        {
            var list = tweens.Where(t => t.target == target && t.IsPlaying()).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        /// <summary>A tween from getter's value (read when it starts) to end; lerp and distance define the type.</summary>
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, float> distance, Func<T, T, T> add)
        {
            T from = default, to = end;
            Tweener tween = null;
            tween = new Tweener(() =>
            {
                from = getter();
                to = tween.relative ? add(from, end) : end;
                if (tween.speedBased) tween.duration = distance(from, to) / duration;
            }, t => setter(lerp(from, to, t)));
            tween.target = target;
            tween.duration = duration;
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener Float(object target, DOGetter<float> g, DOSetter<float> s, float end, float duration) =>
            Make(target, g, s, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => Math.Abs(b - a), (a, b) => a + b);

        internal static Tweener Vector(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration) =>
            Make(target, g, s, end, duration, (a, b, t) => a + (b - a) * t, Vector3.Distance, (a, b) => a + b);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Float(null, () => getter(), v => setter((int)Math.Round(v)), endValue, duration);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            Vector(null, () => getter(), v => setter(v), endValue, duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.Vector(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            DOTween.Float(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            DOTween.Float(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            DOTween.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.Euler(endValue);
            return DOTween.Float(t, () => { from = t.localRotation; return 0f; }, k => t.localRotation = Quaternion.Slerp(from, to, k), 1f, duration);
        }
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f)
        {
            Vector3 origin = Vector3.zero;
            return DOTween.Float(t, () => { origin = t.position; return 0f; },
                k => t.position = k >= 1f ? origin : origin + UnityEngine.Random.insideUnitSphere * strength * (1f - k), 1f, duration)
                .SetEase(Ease.Linear);
        }
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.Vector(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            DOTween.Float(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            DOTween.Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);

        static Tweener Fade(object target, Func<Color> get, Action<Color> set, float endValue, float duration) =>
            DOTween.Float(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Fade(g, () => g.color, c => g.color = c, endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) => Fade(r, () => r.color, c => r.color = c, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    /// <summary>A tween set in the inspector: scales its object to endValueV3 and back, looping.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3 = Vector3.one * 1.2f;
        public float duration = 0.5f;
        public int loops = -1;
        public Ease easeType = Ease.Linear;
        [NonSerialized] Tween tween;

        public void DOPlay()
        {
            if (tween != null && tween.IsPlaying()) return;
            tween = transform.DOScale(endValueV3, duration).SetEase(easeType).SetLoops(loops, LoopType.Yoyo);
        }

        public void DOKill() => tween?.Kill();

    }
}
