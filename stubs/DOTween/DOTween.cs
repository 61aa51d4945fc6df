// Stand-in for DOTween (DG.Tweening.DOTween): the tween manager, advanced by the engine stand-in's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        /// <summary>
        /// The tweens in this stub play Incremental exactly like Restart, whereas in DOTween each
        /// Incremental loop adds the start-to-end change again.
        /// </summary>
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static bool s_Hooked;

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Register(sequence);
            return sequence;
        }

        /// <summary>
        /// Kills every live tween whose id or target is the given object; returns how many.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            var snapshot = s_Tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                var t = snapshot[i];
                if (!t.killed && (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            var snapshot = s_Tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                var t = snapshot[i];
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Register(Tween tween)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                EngineHost.AfterUpdate += Update;
                EngineHost.Resetting += KillAllQuietly;
            }
            s_Tweens.Add(tween);
        }

        // A tween added to a sequence is played by the sequence, not by the manager.
        internal static void Detach(Tween tween)
        {
            s_Tweens.Remove(tween);
        }

        private static void Update()
        {
            // Only Time.deltaTime drives the tweens here, whereas DOTween also applies its global
            // and per-tween timeScale and can run tweens on unscaled time.
            float dt = Time.deltaTime;
            // Tweens created during this pass (in callbacks) start with the next frame.
            var snapshot = s_Tweens.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                var t = snapshot[i];
                if (!t.killed && t.parent == null)
                {
                    t.Advance(dt);
                }
            }
            s_Tweens.RemoveAll(t => t.killed || t.parent != null);
        }

        private static void KillAllQuietly()
        {
            for (int i = 0; i < s_Tweens.Count; i++)
            {
                s_Tweens[i].killed = true;
            }
            s_Tweens.Clear();
            ShakeRotationTweener.ResetRandom();
        }
    }
}
