// Stand-in for DOTween (DG.Tweening), which can't be had here: a small working replacement of the
// tweens the game calls. A tween moves its value from where it is to its end over its duration on
// the engine's frame clock, with its ease; a zero duration takes the end at once.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Yoyo }

    public enum Ease { Unset, InQuad, InOutQuad, OutBounce }

    public class Tween
    {
        private readonly Action<float> apply;
        private readonly float duration;
        private float elapsed;
        private int loops = 1;
        private bool yoyo;
        private Ease ease;
        private TweenCallback onComplete;
        private bool killed;

        internal Tween(Action<float> apply, float duration)
        {
            this.apply = apply;
            this.duration = duration;
            if (duration <= 0f) apply(1f);
            Engine.tickers.Add(Step);
        }

        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            yoyo = loopType == LoopType.Yoyo;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public void Kill() => killed = true;

        private bool Step()
        {
            if (killed) return false;
            elapsed += Time.deltaTime;
            int loop = duration > 0f ? (int)(elapsed / duration) : loops;
            bool done = loops >= 0 && loop >= loops;
            float t = done ? (yoyo && loops % 2 == 0 ? 0f : 1f) : elapsed / duration - loop;
            if (!done && yoyo && loop % 2 == 1) t = 1f - t;
            apply(Eased(t));
            if (done) onComplete?.Invoke();
            return !done;
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutBounce:
                    // Four falling parabolas, each reaching 1, the later ones lower and shorter.
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                // An unset ease is linear here, while DOTween gives a tween with no ease set its
                // default ease, OutQuad.
                default: return t;
            }
        }
    }

    public static class ShortcutExtensions
    {
        private static float Lerp(float from, float to, float t) => from + (to - from) * t;

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tween(t => target.localScale = new Vector3(Lerp(from.x, endValue, t), Lerp(from.y, endValue, t), Lerp(from.z, endValue, t)), duration);
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            float from = target.eulerAngles.z;
            // Only z is tweened and x and y are set to zero. The angle goes straight from the
            // current value to the end, so 350 to 10 turns back 340 degrees, while DOTween's
            // default rotate mode takes the shortest way.
            return new Tween(t => target.eulerAngles = new Vector3(0f, 0f, Lerp(from, endValue.z, t)), duration);
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return new Tween(t => target.localPosition = new Vector3(target.localPosition.x, Lerp(from, endValue, t), target.localPosition.z), duration);
        }

        public static Tween DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = target.color.a;
            return new Tween(t => target.color = new Color(target.color.r, target.color.g, target.color.b, Lerp(from, endValue, t)), duration);
        }
    }
}
