// Stand-in for DOTween's Transform and Component shortcuts (DG.Tweening.ShortcutExtensions): DOMove, DORotate,
// DOLocalRotate, DORotateQuaternion, and DOKill / DOPause of the tweens whose target is the component.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, delegate
            {
                Vector3 from = target.position;
                return t => target.position = from + (endValue - from) * t;
            });
        }

        // Turns each axis the short way (at most 180 degrees) and ends on exactly endValue.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, delegate
            {
                Vector3 from = target.eulerAngles;
                Vector3 change = ShortWay(endValue - from);
                return t => target.rotation = Quaternion.Euler(t >= 1f ? endValue : from + change * t);
            });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, delegate
            {
                Vector3 from = target.localEulerAngles;
                Vector3 change = ShortWay(endValue - from);
                return t => target.localRotation = Quaternion.Euler(t >= 1f ? endValue : from + change * t);
            });
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener(target, duration, delegate
            {
                Quaternion from = target.rotation;
                return t => target.rotation = t >= 1f ? endValue : Quaternion.Slerp(from, endValue, t);
            });
        }

        // complete: the tweens jump to their end and call OnComplete before they are killed.
        public static int DOKill(this Component target, bool complete = false)
        {
            return Core.DOTweenComponent.Kill(target, complete);
        }

        public static int DOPause(this Component target)
        {
            return Core.DOTweenComponent.Pause(target);
        }

        private static Vector3 ShortWay(Vector3 change)
        {
            return new Vector3(ShortWay(change.x), ShortWay(change.y), ShortWay(change.z));
        }

        private static float ShortWay(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }
    }
}
