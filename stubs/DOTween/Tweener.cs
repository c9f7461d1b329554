// Stand-in for DOTween's tween (DG.Tweening.Tweener) and the types the game names with it: TweenCallback, Ease,
// LoopType. A tween changes one value of one target from its value at the tween's first frame to the end value,
// along its ease, and is advanced each frame by the hidden manager (DG.Tweening.Core.DOTweenComponent).
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // The eases the game uses; a tween without SetEase uses OutQuad, DOTween's default.
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InOutQuad,
        InCubic,
        OutExpo,
        OutBounce
    }

    public enum LoopType
    {
        Restart
    }

    public class Tweener
    {
        internal readonly UnityEngine.Object target;
        internal bool paused;
        internal bool killed;

        private readonly float duration;
        private readonly Func<Action<float>> startup;
        private Action<float> apply;
        private Ease ease = Ease.OutQuad;
        private int loops = 1;
        private TweenCallback onComplete;
        private float elapsed;

        // startup reads the start value at the tween's first frame and returns the setter of the eased progress (0..1).
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            DOTweenComponent.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        // -1 loops forever; each loop restarts from the start value.
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Moves the tween on by dt; at the end it sets the end value, stops and calls OnComplete once.
        internal void Advance(float dt)
        {
            Start();
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops)
            {
                Complete();
            }
            else if (duration > 0f)
            {
                apply(Evaluate(ease, (elapsed % duration) / duration));
            }
            else
            {
                apply(1f);
            }
        }

        internal void Complete()
        {
            Start();
            killed = true;
            apply(1f);
            if (onComplete != null)
            {
                onComplete();
            }
        }

        private void Start()
        {
            if (apply == null)
            {
                apply = startup != null ? startup() : delegate (float t) { };
            }
        }

        private static float Evaluate(Ease ease, float t)
        {
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.InSine:
                    return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutExpo:
                    return 1f - MathF.Pow(2f, -10f * t);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return k * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
