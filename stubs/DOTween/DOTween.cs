// Stand-in for DOTween (DG.Tweening): the tweens the game starts move their value linearly over the
// duration in simulated time (ticked by UnityEngine.Engine.Frame) and call OnComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutExpo,
        OutBack,
        InBack
    }

    public abstract class Tween
    {
        internal UnityEngine.Object _target;
        internal float _duration;
        internal float _elapsed;
        internal Action<float> _apply;
        internal TweenCallback _onComplete;
        internal Ease _ease;
    }

    public sealed class Tweener : Tween
    {
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static void Clear() => _tweens.Clear();

        internal static void Update(float deltaTime)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween._target)
                {
                    _tweens.Remove(tween);
                    continue;
                }
                tween._elapsed += deltaTime;
                float k = tween._duration <= 0 ? 1 : Math.Min(1, tween._elapsed / tween._duration);
                try
                {
                    tween._apply(k);
                    if (k >= 1)
                    {
                        _tweens.Remove(tween);
                        tween._onComplete?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    _tweens.Remove(tween);
                    Debug.LogException(e);
                }
            }
        }

        internal static Tweener To<T>(UnityEngine.Object target, float duration, T start, Action<T, float> apply)
        {
            var tween = new Tweener { _target = target, _duration = duration, _apply = k => apply(start, k) };
            _tweens.Add(tween);
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, target.localScale, (s, k) => target.localScale = Vector3.Lerp(s, endValue, k));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, target.localRotation.eulerAngles,
                (s, k) => target.localRotation = Quaternion.Euler(Vector3.Lerp(s, endValue, k)));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.To(target, duration, target.volume, (s, k) => target.volume = Mathf.Lerp(s, endValue, k));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, duration, target.alpha, (s, k) => target.alpha = Mathf.Lerp(s, endValue, k));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(target, duration, target.color, (s, k) => target.color = Color.Lerp(s, endValue, k));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween._ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween._onComplete = action;
            return tween;
        }
    }
}
