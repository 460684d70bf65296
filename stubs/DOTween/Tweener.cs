// Stand-in for DOTween's tweens: each one runs on the engine's frame loop and ends exactly on its target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Tweener
    {
        private readonly Component target;
        private readonly float duration;
        private readonly Action<float> apply;
        private readonly float createdAt;
        private float elapsed;

        /// <summary>apply gets the progress 0..1; it is called with exactly 1 on the last frame.</summary>
        internal Tweener(Component target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            createdAt = Time.time;
            TweenRunner.Add(this);
        }

        // Advances one frame; true when the tween is over (finished, or its target destroyed).
        internal bool Advance()
        {
            if (target == null || target.gameObject == null)
            {
                return true;
            }
            if (Time.time == createdAt)
            {
                // Created during this frame: it starts moving on the next one.
                return false;
            }
            elapsed += Time.deltaTime;
            bool done = elapsed >= duration - 0.0001f;
            apply(done ? 1f : elapsed / duration);
            return done;
        }
    }

    // The hidden object whose Update advances every live tween.
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (runner == null)
            {
                // First tween, or the old runner was destroyed with its scene objects.
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        private void Update()
        {
            // In creation order, so a later tween on the same value writes last.
            for (int i = 0; i < tweens.Count; )
            {
                if (tweens[i].Advance())
                {
                    tweens.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }
    }
}
