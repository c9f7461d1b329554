// Stand-in for DOTween's UI shortcuts (DG.Tweening.ShortcutExtensions46): DOAnchorPos, DOAnchorPosX/Y and
// DOAnchorPos3D on a RectTransform, DOFade and DOFillAmount on an Image; and for the snapping option of the vector
// tweens (DG.Tweening.Plugins.Options.VectorOptions).
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new Tweener(target, duration, delegate
            {
                Vector2 from = target.anchoredPosition;
                return t => target.anchoredPosition = new Vector2(
                    options.Snap(from.x + (endValue.x - from.x) * t), options.Snap(from.y + (endValue.y - from.y) * t));
            });
        }

        // Moves x only; y stays as it is each frame.
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new Tweener(target, duration, delegate
            {
                float from = target.anchoredPosition.x;
                return t => target.anchoredPosition = new Vector2(
                    options.Snap(from + (endValue - from) * t), target.anchoredPosition.y);
            });
        }

        // Moves y only; x stays as it is each frame.
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new Tweener(target, duration, delegate
            {
                float from = target.anchoredPosition.y;
                return t => target.anchoredPosition = new Vector2(
                    target.anchoredPosition.x, options.Snap(from + (endValue - from) * t));
            });
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            VectorOptions options = new VectorOptions { snapping = snapping };
            return new Tweener(target, duration, delegate
            {
                Vector3 from = target.anchoredPosition3D;
                return t => target.anchoredPosition3D = new Vector3(options.Snap(from.x + (endValue.x - from.x) * t),
                    options.Snap(from.y + (endValue.y - from.y) * t), options.Snap(from.z + (endValue.z - from.z) * t));
            });
        }

        // Tweens the alpha of the Image's color; r, g and b stay as they are each frame.
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, duration, delegate
            {
                float from = target.color.a;
                return t =>
                {
                    Color color = target.color;
                    color.a = from + (endValue - from) * t;
                    target.color = color;
                };
            });
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new Tweener(target, duration, delegate
            {
                float from = target.fillAmount;
                return t => target.fillAmount = from + (endValue - from) * t;
            });
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        // Whole numbers only.
        public bool snapping;

        internal float Snap(float value)
        {
            return snapping ? (float)System.Math.Round(value) : value;
        }
    }
}
