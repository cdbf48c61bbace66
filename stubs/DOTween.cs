// Stand-in for DG.Tweening (DOTween): real tweens advanced each engine frame on scaled or
// unscaled time, with delays, loops (Restart, Yoyo, -1 for ever), eases, relative ends,
// callbacks, kill by target, pause/play and per-tween and global time scales. Start values are
// taken when a tween starts, after its delay; a tween whose target was destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Unset, Linear, OutQuad, InOutQuad, InCubic, OutCubic, InOutQuart, InOutExpo, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public float timeScale = 1f;
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, unscaled, started, playing = true, active = true;
        internal TweenCallback onStart, onUpdate, onComplete, onKill;
        internal Action<bool> setup;
        internal Action<float> apply;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) { Apply(EndFraction()); active = false; onComplete?.Invoke(); }
            active = false;
            onKill?.Invoke();
        }

        public void Pause() { playing = false; }
        public void Play() { playing = true; }

        float EndFraction() { return loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f; }

        void Apply(float fraction)
        {
            if (!started) { started = true; setup?.Invoke(relative); }
            apply?.Invoke(Eases.Evaluate(ease, fraction));
        }

        internal void Update(float scaledDelta, float unscaledDelta)
        {
            if (!active || !playing) return;
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            float dt = (unscaled ? unscaledDelta : scaledDelta) * timeScale * DOTween.timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
            }
            if (!started)
            {
                started = true;
                setup?.Invoke(relative);
                onStart?.Invoke();
                if (!active) return;
            }
            position += dt;
            while (duration > 0 && position >= duration && (loops < 0 || completedLoops < loops - 1))
            {
                position -= duration;
                completedLoops++;
            }
            bool done = loops >= 0 && completedLoops >= loops - 1 && position >= duration;
            if (done)
            {
                completedLoops = Math.Max(loops, 1);
                apply?.Invoke(Eases.Evaluate(ease, EndFraction()));
                onUpdate?.Invoke();
                if (!active) return;
                active = false;
                onComplete?.Invoke();
                onKill?.Invoke();
                return;
            }
            float t = duration > 0 ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1f - t;
            apply?.Invoke(Eases.Evaluate(ease, t));
            onUpdate?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        public static float timeScale = 1f;

        internal static T Add<T>(T tween) where T : Tween { tweens.Add(tween); return tween; }

        /// <summary>Advances every tween by one frame; the engine calls it once per frame.</summary>
        public static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (var t in tweens.ToList())
            {
                try { t.Update(scaledDelta, unscaledDelta); }
                catch (Exception e) { t.active = false; Engine.Errors.Add(e); Console.Error.WriteLine("Exception: " + e); }
            }
            tweens.RemoveAll(t => !t.active);
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.Where(t => t.active).ToList();
            foreach (var t in all) t.Kill(complete);
            tweens.Clear();
            return all.Count;
        }

        internal static int Kill(object target, bool complete)
        {
            var hits = tweens.Where(t => t.active && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in hits) t.Kill(complete);
            return hits.Count;
        }

        internal static Tweener To(object target, float duration, Action<bool> setup, Action<float> apply)
        {
            return Add(new Tweener { target = target, duration = duration, setup = setup, apply = apply });
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            float from = 0, to = 0;
            return To(target, duration, rel => { from = get(); to = rel ? from + end : end; }, e => set(from + (to - from) * e));
        }

        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return To(target, duration, rel => { from = get(); to = rel ? from + end : end; }, e => set(Vector3.LerpUnclamped(from, to, e)));
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(null, duration, null, e => onVirtualUpdate(from + (to - from) * e));
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return DOTween.To(null, 0, null, null).SetDelay(delay).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }

    static class Eases
    {
        public static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 4) / 2;
                case Ease.InOutExpo: return t == 0 ? 0 : t == 1 ? 1 : t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration) { return DOTween.Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) { return DOTween.Float(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration); }
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration) { return DOTween.Float(t, () => t.position.z, z => { var p = t.position; p.z = z; t.position = p; }, endValue, duration); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) { return DOTween.Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) { return DOTween.Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration); }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return DOTween.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(Vector3.one * endValue, duration); }
        /// <summary>
        /// The mode argument is ignored in this stub, which lerps the raw Euler angles. Real
        /// DOTween's RotateMode.Fast takes the shortest way, so going from 350 to 10 degrees it
        /// turns 20 degrees, where this stub turns back through 340.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return DOTween.Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) { return DOTween.Vector(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration); }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) { return DOTween.Float(g, () => g.alpha, a => g.alpha = a, endValue, duration); }
        public static Tweener DOFade(this Graphic g, float endValue, float duration) { return DOTween.Float(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, duration); }
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) { return DOTween.Float(i, () => i.fillAmount, f => i.fillAmount = f, endValue, duration); }
        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration) { return DOTween.Float(c, () => c.fieldOfView, f => c.fieldOfView = f, endValue, duration); }

        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            Color from = Color.white;
            return DOTween.To(m, duration, rel => from = m.color, e => m.color = Color.LerpUnclamped(from, endValue, e));
        }
    }
}
