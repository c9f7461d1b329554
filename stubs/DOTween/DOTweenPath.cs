// Stand-in for DOTween's DOTweenPath component (DG.Tweening.DOTweenPath): each time its object becomes active it
// runs for `duration` seconds (a view's `duration=`; 1 s by default) and then invokes `onComplete`. The path itself
// is art the game does not ship: nothing moves.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public float duration = 1f;
        public UnityEvent onComplete = new UnityEvent();

        private void OnEnable()
        {
            Core.DOTweenComponent.Kill(this, false);
            new Tweener(this, duration, null).OnComplete(delegate
            {
                onComplete.Invoke();
            });
        }
    }
}
