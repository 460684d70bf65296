// Stand-in for DOTween's shortcut extensions on Transform and Image used by the game.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return new Tweener(target, duration, t => target.position = Ease(start, endValue, t));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return new Tweener(target, duration, t => target.localPosition = Ease(start, endValue, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return new Tweener(target, duration, t => target.localScale = Ease(start, endValue, t));
        }

        /// <summary>Swings the scale by punch and back, vibrato times, fading out; it ends on the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = target.localScale;
            return new Tweener(target, duration, t =>
            {
                float wave = MathF.Sin(t * MathF.PI * 2f * Math.Max(1, vibrato)) * (1f - t);
                target.localScale = t >= 1f ? start : start + punch * (wave < 0f ? wave * elasticity : wave);
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = target.fillAmount;
            return new Tweener(target, duration, t => target.fillAmount = t >= 1f ? endValue : start + (endValue - start) * t * (2f - t));
        }

        // DOTween's default ease (out-quad); exactly the end value at t = 1.
        private static Vector3 Ease(Vector3 start, Vector3 end, float t)
        {
            return t >= 1f ? end : Vector3.Lerp(start, end, t * (2f - t));
        }
    }
}
