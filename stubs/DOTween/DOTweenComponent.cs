// Stand-in for DOTween's hidden manager (DG.Tweening.Core.DOTweenComponent): a "[DOTween]" object kept by
// DontDestroyOnLoad, made with the first tween, that advances every tween each frame by Time.deltaTime.
// A tween whose target has been destroyed is dropped without a word.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;
        private readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                GameObject manager = new GameObject("[DOTween]");
                DontDestroyOnLoad(manager);
                instance = manager.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        // Kills the target's tweens (completing them first when asked); returns how many.
        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            int count = 0;
            foreach (Tweener tween in Of(target))
            {
                tween.killed = true;
                count++;
                if (complete)
                {
                    tween.Complete();
                }
            }
            return count;
        }

        internal static int Pause(UnityEngine.Object target)
        {
            int count = 0;
            foreach (Tweener tween in Of(target))
            {
                tween.paused = true;
                count++;
            }
            return count;
        }

        private static List<Tweener> Of(UnityEngine.Object target)
        {
            List<Tweener> found = new List<Tweener>();
            if (instance != null)
            {
                foreach (Tweener tween in instance.tweens)
                {
                    if (!tween.killed && ReferenceEquals(tween.target, target))
                    {
                        found.Add(tween);
                    }
                }
            }
            return found;
        }

        // Tweens made during this pass start next frame. An exception in a tween or its OnComplete stops that tween
        // only; the first one is thrown again once every tween has had its turn.
        private void Update()
        {
            float dt = Time.deltaTime;
            ExceptionDispatchInfo failure = null;
            foreach (Tweener tween in tweens.ToArray())
            {
                if (tween.killed)
                {
                    continue;
                }
                if (tween.target == null)
                {
                    tween.killed = true;
                    continue;
                }
                if (tween.paused)
                {
                    continue;
                }
                try
                {
                    tween.Advance(dt);
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    if (failure == null)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                }
            }
            tweens.RemoveAll(tween => tween.killed);
            if (failure != null)
            {
                failure.Throw();
            }
        }
    }
}
