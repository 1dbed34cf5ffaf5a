// Stand-in for DOTween (DG.Tweening): the tweens the game starts move their value linearly over the
// duration in simulated time (ticked by UnityEngine.Engine.Frame) and call OnComplete at the end.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease
    {
        OutExpo,
        OutBack,
        InBack
    }

    public sealed class Tweener
    {
        internal UnityEngine.Object _target;
        internal float _duration;
        internal float _elapsed;
        internal Action<float> _apply;
        internal Action _onComplete;
    }

    public static class DOTween
    {
        private static readonly List<Tweener> _tweens = new List<Tweener>();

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

        // Stops the target's tweens; with complete they first jump to their end and call OnComplete.
        internal static void Kill(UnityEngine.Object target, bool complete)
        {
            var killed = _tweens.FindAll(t => t._target == target);
            foreach (var tween in killed)
            {
                _tweens.Remove(tween);
                if (complete)
                {
                    tween._apply(1);
                    tween._onComplete?.Invoke();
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

        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>
        /// Returns the tween unchanged, so every tween here moves linearly, whereas DOTween shapes
        /// progress by the chosen ease curve.
        /// </summary>
        public static Tweener SetEase(this Tweener tween, Ease ease) => tween;

        public static Tweener OnComplete(this Tweener tween, Action action)
        {
            tween._onComplete = action;
            return tween;
        }
    }
}
