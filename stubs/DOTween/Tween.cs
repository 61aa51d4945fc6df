// Stand-in for DOTween (DG.Tweening.Tween, Tweener, Sequence): timed tweens with delay, ease, loops and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Float rounding slack: a frame that reaches a boundary within this much has reached it.
        internal const float Epsilon = 1e-4f;

        public object id;
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        /// <summary>
        /// Every new tween here starts with OutQuad, whereas DOTween reads its settable
        /// DOTween.defaultEaseType, which is only OutQuad until it is changed.
        /// </summary>
        internal Ease ease = EaseCurves.Default;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal Sequence parent;
        internal bool started;
        internal bool completed;
        internal bool killed;
        // Time fed to this tween so far (delay included); a sequence uses it to feed its parts.
        internal float consumed;
        private float m_DelayElapsed;
        private int m_LoopIndex;
        private float m_LoopTime;

        /// <summary>
        /// Stops the tween; with complete it first jumps to its end (firing OnComplete).
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && !completed && !TargetGone)
            {
                if (EffectiveLoops < 0)
                {
                    if (!started)
                    {
                        started = true;
                        Startup();
                    }
                    Render(duration, IsBackwards);
                }
                else
                {
                    Advance(FullSpan - consumed + 1f);
                }
            }
            killed = true;
        }

        // Nested tweens cannot loop forever: the sequence plays them once.
        internal int EffectiveLoops
        {
            get { return parent != null && loops < 0 ? 1 : loops; }
        }

        internal float FullSpan
        {
            get { return EffectiveLoops < 0 ? float.PositiveInfinity : delay + duration * EffectiveLoops; }
        }

        internal bool TargetGone
        {
            get
            {
                var obj = target as UnityEngine.Object;
                return !ReferenceEquals(obj, null) && obj == null;
            }
        }

        private bool IsBackwards
        {
            get { return loopType == LoopType.Yoyo && m_LoopIndex % 2 == 1; }
        }

        // Reads the start values (once, when the tween starts after its delay).
        internal abstract void Startup();

        // Applies the state at a time inside one loop (0..duration), played backwards on Yoyo's return.
        internal abstract void Render(float time, bool backwards);

        internal virtual void OnLoopRestart()
        {
        }

        internal virtual void RewindState()
        {
            Render(0f, false);
        }

        internal void Advance(float dt)
        {
            if (killed || completed)
            {
                return;
            }
            if (TargetGone)
            {
                killed = true;
                return;
            }
            consumed += dt;
            if (m_DelayElapsed < delay)
            {
                m_DelayElapsed += dt;
                if (m_DelayElapsed < delay - Epsilon)
                {
                    return;
                }
                dt = Math.Max(0f, m_DelayElapsed - delay);
                m_DelayElapsed = delay;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            int loopCount = EffectiveLoops;
            while (true)
            {
                float toEnd = duration - m_LoopTime;
                if (dt < toEnd - Epsilon)
                {
                    m_LoopTime += dt;
                    Render(m_LoopTime, IsBackwards);
                    return;
                }
                dt -= Math.Max(0f, toEnd);
                m_LoopTime = duration;
                Render(duration, IsBackwards);
                if (killed)
                {
                    return;
                }
                m_LoopIndex++;
                if (loopCount >= 0 && m_LoopIndex >= loopCount)
                {
                    Complete();
                    return;
                }
                m_LoopTime = 0f;
                OnLoopRestart();
                if (duration <= 0f)
                {
                    // An endless loop of nothing: one loop per frame is enough.
                    return;
                }
            }
        }

        // Back to the start state, for a sequence that starts its next loop.
        internal void Rewind()
        {
            if (started && !TargetGone)
            {
                RewindState();
            }
            completed = false;
            consumed = 0f;
            m_DelayElapsed = 0f;
            m_LoopIndex = 0;
            m_LoopTime = 0f;
        }

        private void Complete()
        {
            completed = true;
            if (parent == null && autoKill)
            {
                killed = true;
            }
            // OnComplete is the only callback this stub fires, whereas DOTween also fires
            // OnStepComplete after each loop and OnKill when a tween dies.
            Invoke(onComplete);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // As DOTween's safe mode does: a failing callback is reported, the frame goes on.
                Debug.LogError("DOTween callback error: " + e);
            }
        }
    }

    /// <summary>
    /// Tweener is empty in this stub, whereas DOTween's Tweener also has ChangeStartValue,
    /// ChangeEndValue and ChangeValues.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    /// <summary>
    /// A tweener of one value read and written through a getter and a setter.
    /// </summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> m_Getter;
        private readonly Action<T> m_Setter;
        private readonly Func<T, T, float, T> m_Lerp;
        private readonly T m_EndValue;
        private T m_StartValue;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, Func<T, T, float, T> lerp, T endValue, float duration)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            m_Getter = getter;
            m_Setter = setter;
            m_Lerp = lerp;
            m_EndValue = endValue;
            DOTween.Register(this);
        }

        internal override void Startup()
        {
            m_StartValue = m_Getter();
        }

        internal override void Render(float time, bool backwards)
        {
            float t = duration > 0f ? time / duration : 1f;
            if (backwards)
            {
                t = 1f - t;
            }
            m_Setter(m_Lerp(m_StartValue, m_EndValue, EaseCurves.Evaluate(ease, t)));
        }
    }

    /// <summary>
    /// Shakes a transform's local rotation around its start rotation with random offsets that fade out.
    /// </summary>
    internal sealed class ShakeRotationTweener : Tweener
    {
        /// <summary>
        /// The fixed seed here gives the same shake offsets on every run and after each reset,
        /// whereas DOTween draws its shake offsets from Unity's random generator, so they differ
        /// from run to run.
        /// </summary>
        private static System.Random s_Random = new System.Random(1);
        private readonly Transform m_Transform;
        private readonly float m_Strength;
        private readonly int m_Vibrato;
        private readonly float m_Randomness;
        private readonly bool m_FadeOut;
        private Quaternion m_StartRotation;
        private Vector3[] m_Offsets;

        internal ShakeRotationTweener(Transform transform, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            target = transform;
            this.duration = Math.Max(0f, duration);
            m_Transform = transform;
            m_Strength = strength;
            m_Vibrato = vibrato;
            m_Randomness = randomness;
            m_FadeOut = fadeOut;
            DOTween.Register(this);
        }

        internal static void ResetRandom()
        {
            s_Random = new System.Random(1);
        }

        internal override void Startup()
        {
            m_StartRotation = m_Transform.localRotation;
            // vibrato shakes per second; each shake turns away from the last one by up to 180 +- randomness degrees.
            int count = Math.Max(1, (int)Math.Round(m_Vibrato * duration));
            m_Offsets = new Vector3[count + 1];
            var direction = RandomDirection();
            for (int i = 1; i < count; i++)
            {
                float fade = m_FadeOut ? 1f - (float)i / count : 1f;
                var turned = RandomDirection();
                float mix = Mathf.Clamp01(m_Randomness / 180f);
                direction = Normalized(-direction * (1f - mix) + turned * mix);
                m_Offsets[i] = direction * (m_Strength * fade);
            }
            m_Offsets[0] = Vector3.zero;
            m_Offsets[count] = Vector3.zero;
        }

        internal override void Render(float time, bool backwards)
        {
            float t = duration > 0f ? time / duration : 1f;
            if (backwards)
            {
                t = 1f - t;
            }
            float position = EaseCurves.Evaluate(ease, t) * (m_Offsets.Length - 1);
            int index = Math.Min((int)position, m_Offsets.Length - 2);
            float f = position - index;
            var a = m_Offsets[index];
            var b = m_Offsets[index + 1];
            var offset = a + (b - a) * f;
            m_Transform.localRotation = m_StartRotation * Quaternion.Euler(offset.x, offset.y, offset.z);
        }

        private static Vector3 RandomDirection()
        {
            var v = new Vector3((float)(s_Random.NextDouble() * 2 - 1), (float)(s_Random.NextDouble() * 2 - 1), (float)(s_Random.NextDouble() * 2 - 1));
            return Normalized(v);
        }

        private static Vector3 Normalized(Vector3 v)
        {
            float length = (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            return length > 1e-5f ? v / length : new Vector3(1f, 0f, 0f);
        }
    }

    /// <summary>
    /// A timeline of tweens and callbacks, each at a position in seconds.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private sealed class Entry
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Entry> m_Entries = new List<Entry>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Add(float position, Tween tween)
        {
            if (tween == null || tween.parent != null || ReferenceEquals(tween, this))
            {
                return;
            }
            tween.parent = this;
            DOTween.Detach(tween);
            m_Entries.Add(new Entry { position = position, tween = tween });
            duration = Math.Max(duration, position + tween.FullSpan);
        }

        internal void AddCallback(float position, TweenCallback callback)
        {
            m_Entries.Add(new Entry { position = position, callback = callback });
            duration = Math.Max(duration, position);
        }

        internal override void Startup()
        {
        }

        // Sequences play forwards on every loop (Yoyo acts as Restart).
        internal override void Render(float time, bool backwards)
        {
            // A Yoyo sequence here plays its timeline forwards on every loop, whereas DOTween
            // plays a Yoyo sequence backwards on each return loop.
            for (int i = 0; i < m_Entries.Count; i++)
            {
                var entry = m_Entries[i];
                if (entry.done || time + Epsilon < entry.position)
                {
                    continue;
                }
                if (entry.callback != null)
                {
                    entry.done = true;
                    Invoke(entry.callback);
                    continue;
                }
                var t = entry.tween;
                if (t.killed)
                {
                    entry.done = true;
                    continue;
                }
                float local = Math.Min(time - entry.position, t.FullSpan);
                float delta = local - t.consumed;
                if (delta > 0f || !t.started)
                {
                    t.Advance(Math.Max(0f, delta));
                }
                if (t.completed || t.killed)
                {
                    entry.done = true;
                }
                if (killed)
                {
                    return;
                }
            }
        }

        internal override void OnLoopRestart()
        {
            for (int i = m_Entries.Count - 1; i >= 0; i--)
            {
                var entry = m_Entries[i];
                entry.done = false;
                if (entry.tween != null && !entry.tween.killed)
                {
                    entry.tween.Rewind();
                }
            }
        }

        internal override void RewindState()
        {
            OnLoopRestart();
        }
    }
}
