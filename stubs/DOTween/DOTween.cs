// Stand-in for the DOTween library (not served by NuGet): tweens that move a value from where it is
// to an end value over a duration with an ease, advanced every frame by the engine loop (scaled
// time), then call OnComplete. A sequence runs its tweens and intervals one after another. An
// exception in a tween's setter ends only that tween, with a warning, as DOTween's safe mode does.
// Left out: loops, paths, speed-based tweens, DOTween's settings and pooling (SetRecyclable is
// accepted and ignored).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens are kept in one static list tied to the Engine current at the first Add. When
    /// Engine.Current changes, the list is cleared and Update is added to the new engine's frame
    /// hooks. Each frame, Update advances a snapshot of the list by Time.deltaTime and drops every
    /// tween that finished, was killed or threw.
    /// </summary>
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public enum Ease
    {
        Linear,
        InOutQuad,
        InOutCubic,
        InOutSine,
        OutQuad,
        OutBack
    }

    public abstract class Tween
    {
        internal object target;
        internal TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;
        internal float delay;
        internal float duration;
        internal float elapsed;
        internal bool playing = true;
        internal bool killed;
        internal bool started;

        public bool IsPlaying()
        {
            return playing && !killed;
        }

        /// <summary>
        /// In DOTween, Pause and Play are extension methods that return the tween so calls can be
        /// chained; here they are instance methods that return nothing.
        /// </summary>
        public void Pause()
        {
            playing = false;
        }

        public void Play()
        {
            playing = true;
        }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete(true);
            killed = true;
        }

        /// <summary>Jumps to the end; withCallbacks runs OnComplete too.</summary>
        public void Complete(bool withCallbacks = false)
        {
            if (killed) return;
            Begin();
            Apply(1f);
            killed = true;
            if (withCallbacks && onComplete != null) onComplete();
        }

        internal void Begin()
        {
            if (!started)
            {
                started = true;
                OnStart();
            }
        }

        /// <summary>Advances by dt; true once the tween is over.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (!playing) return false;
            elapsed += dt;
            if (elapsed < delay) return false;
            Begin();
            float t = duration <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
            Apply(Eased(t));
            if (t < 1f) return false;
            killed = true;
            if (onComplete != null) onComplete();
            return true;
        }

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 3) / 2f;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.OutBack: return 1f + 2.70158f * (t - 1f) * (t - 1f) * (t - 1f) + 1.70158f * (t - 1f) * (t - 1f);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        protected virtual void OnStart()
        {
        }

        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        private readonly Action start;
        private readonly Action<float> apply;

        internal Tweener(Action start, Action<float> apply, float duration)
        {
            this.start = start;
            this.apply = apply;
            this.duration = duration;
        }

        protected override void OnStart()
        {
            if (start != null) start();
        }

        internal override void Apply(float t)
        {
            apply(t);
        }
    }

    /// <summary>Tweens and intervals played one after another.</summary>
    public class Sequence : Tween
    {
        private readonly List<Tween> steps = new List<Tween>();
        private int current;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween tween)
        {
            DOTween.Remove(tween);
            steps.Add(tween);
            duration += tween.delay + tween.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            return Append(new Tweener(null, t => { }, interval));
        }

        internal override void Apply(float t)
        {
            float time = t * duration;
            float stepStart = 0f;
            for (int i = 0; i < steps.Count; i++)
            {
                var step = steps[i];
                float stepLength = step.delay + step.duration;
                if (i >= current && time >= stepStart)
                {
                    float local = time - stepStart;
                    step.Begin();
                    step.Apply(step.Eased(stepLength <= 0f ? 1f : Mathf.Clamp01((local - step.delay) / Math.Max(step.duration, 1e-6f))));
                    if (local >= stepLength)
                    {
                        current = i + 1;
                        if (step.onComplete != null) step.onComplete();
                    }
                }
                stepStart += stepLength;
            }
        }
    }

    public static class DOTween
    {
        private static Engine engine;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween, object target) where T : Tween
        {
            if (engine != Engine.Current)
            {
                engine = Engine.Current;
                tweens.Clear();
                engine.FrameHooks.Add(Update);
            }
            tween.target = target;
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        private static void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                bool done;
                try
                {
                    done = tween.Advance(Time.deltaTime);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode does: the tween is killed and the game goes on.
                    tween.killed = true;
                    done = true;
                    Debug.LogWarning("DOTween's safe mode captured an error: " + e.Message);
                }
                if (done) tweens.Remove(tween);
            }
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence(), null);
        }

        /// <summary>A tween from the value get reads when it starts to the end value.</summary>
        internal static Tweener FromTo(Func<float> get, Action<float> set, float endValue, float duration, object target)
        {
            float from = 0f;
            return Add(new Tweener(() => from = get(), t => set(from + (endValue - from) * t), duration), target);
        }

        internal static Tweener FromTo(Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, object target)
        {
            Vector3 from = Vector3.zero;
            return Add(new Tweener(() => from = get(), t => set(from + (endValue - from) * t), duration), target);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return FromTo(() => getter(), v => setter(v), endValue, duration, setter.Target);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return FromTo(() => getter(), v => setter((int)Math.Round(v)), endValue, duration, setter.Target);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return FromTo(() => getter(), v => setter(v), endValue, duration, setter.Target);
        }

        /// <summary>A tween of a value that lives only in the setter, from start to end.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener(null, t => setter(startValue + (endValue - startValue) * t), duration), setter.Target);
        }

        /// <summary>Ends the tweens of the target; complete jumps them to their end first.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (ReferenceEquals(tween.target, target))
                {
                    tween.Kill(complete);
                    tweens.Remove(tween);
                    count++;
                }
            }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetRecyclable<T>(this T tween, bool recyclable = true) where T : Tween
        {
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.FromTo(() => target.alpha, v => target.alpha = v, endValue, duration, target);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.FromTo(() => target.orthographicSize, v => target.orthographicSize = v, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.FromTo(() => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.FromTo(() => target.position, v => target.position = v, endValue, duration, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.FromTo(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        /// <summary>
        /// Unlike DOTween, which rotates from the transform's current rotation, this stub sets the
        /// rotation to Quaternion.Euler(endValue * t). Each tween therefore starts from zero
        /// angles, whatever the rotation was, and each Euler component moves linearly toward its
        /// end value.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(null, t => target.rotation = Quaternion.Euler(endValue.x * t, endValue.y * t, endValue.z * t), duration), target);
        }

        /// <summary>Scales up by punch and back, swinging vibrato times, each swing smaller by elasticity.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.one;
            return DOTween.Add(new Tweener(() => from = target.localScale, t =>
            {
                float swing = (float)Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1f - t * Mathf.Clamp01(elasticity));
                target.localScale = from + punch * (t >= 1f ? 0f : swing);
            }, duration), target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.FromTo(() => target.fillAmount, v => target.fillAmount = v, endValue, duration, target);
        }

        /// <summary>Types the text in, character by character.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            endValue = endValue ?? string.Empty;
            return DOTween.Add(new Tweener(null, t => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * t)), duration), target);
        }
    }
}
