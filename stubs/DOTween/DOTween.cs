// Stand-in for DOTween (DG.Tweening, DG.Tweening.Core): tweens advanced by the frame loop in game
// time, with the ease curves the scripts name, and the shortcut extensions they call.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Defines eight curves besides Unset; DOTween's Ease also has others, such as InSine or
    /// OutBounce, which are not defined in this stub.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        InOutQuad,
        OutCubic,
        OutQuart,
        InOutQuart,
        OutQuint,
        InOutQuint
    }

    /// <summary>
    /// Has no Kill, SetDelay or SetLoops here, unlike DOTween's tweens.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>True while the tween runs; false once it has finished, completed or been killed.</summary>
        public bool active = true;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal float duration;
        internal float elapsed;
        internal UnityEngine.Object target;
        internal Action begin;
        internal Action<float> apply;
        private bool begun;

        /// <summary>Jumps to the end value and fires OnComplete.</summary>
        public void Complete()
        {
            if (!active)
            {
                return;
            }
            elapsed = duration;
            Advance(0f);
        }

        internal void Advance(float dt)
        {
            if (ReferenceEquals(target, null) == false && target == null)
            {
                active = false;
                return;
            }
            if (!begun)
            {
                begun = true;
                begin?.Invoke();
            }
            elapsed = Math.Min(duration, elapsed + dt);
            bool done = elapsed >= duration - 1e-5f;
            apply(done ? 1f : Evaluate(ease, duration <= 0 ? 1f : elapsed / duration));
            onUpdate?.Invoke();
            if (done)
            {
                active = false;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.OutCubic: return 1 - (float)Math.Pow(1 - t, 3);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8 * (float)Math.Pow(t, 4) : 1 - (float)Math.Pow(-2 * t + 2, 4) / 2;
                case Ease.OutQuint: return 1 - (float)Math.Pow(1 - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16 * (float)Math.Pow(t, 5) : 1 - (float)Math.Pow(-2 * t + 2, 5) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.AfterUpdate += Update;
        }

        private static void Update(float dt)
        {
            // A negative delta is the engine's reset.
            if (dt < 0)
            {
                tweens.Clear();
                return;
            }
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    Engine.Guard(() => t.Advance(dt));
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static Tweener Add<T>(UnityEngine.Object target, DOGetter<T> getter, Action<T, T, float> set, T end, float duration)
        {
            T start = default;
            var tween = new Tweener { target = target, duration = duration };
            tween.begin = () => start = getter();
            tween.apply = k => set(start, end, k);
            tweens.Add(tween);
            return tween;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(null, getter, (a, b, k) => setter(a + (b - a) * k), endValue, duration);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.Add(target, () => target.color, (a, b, k) => target.color = Color.LerpUnclamped(a, b, k), endValue, duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, () => target.localScale, (a, b, k) => target.localScale = Vector3.LerpUnclamped(a, b, k), endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(target, () => target.localPosition, (a, b, k) => target.localPosition = Vector3.LerpUnclamped(a, b, k), endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Add(target, () => target.localPosition.x, (a, b, k) => target.localPosition = new Vector3(a + (b - a) * k, target.localPosition.y, target.localPosition.z), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            DOTween.Add(target, () => target.localPosition.y, (a, b, k) => target.localPosition = new Vector3(target.localPosition.x, a + (b - a) * k, target.localPosition.z), endValue, duration);

        public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration) =>
            DOTween.Add(target, () => (float)target.maxVisibleCharacters, (a, b, k) => target.maxVisibleCharacters = (int)Math.Round(a + (b - a) * k), endValue, duration);
    }
}
