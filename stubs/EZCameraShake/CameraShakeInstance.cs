// Stand-in for EZ Camera Shake (EZCameraShake.CameraShakeInstance): one shake that fades in, then out.
using System;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// Magnitude scales the shake, Roughness is how fast it jitters. It fades in over fadeInTime,
    /// then out over fadeOutTime, and is done after both. The offsets are a smooth noise per axis
    /// in -1..1, times Magnitude, the current fade and PositionInfluence (units) or
    /// RotationInfluence (degrees).
    /// </summary>
    public class CameraShakeInstance
    {
        private static int s_Seed;

        public float Magnitude;
        public float Roughness;
        public Vector3 PositionInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 RotationInfluence = new Vector3(1f, 1f, 1f);

        private readonly float m_FadeInTime;
        private readonly float m_FadeOutTime;
        private readonly float m_Seed;
        private float m_Age;
        private float m_Tick;

        public CameraShakeInstance(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            Magnitude = magnitude;
            Roughness = roughness;
            m_FadeInTime = Math.Max(0f, fadeInTime);
            m_FadeOutTime = Math.Max(0f, fadeOutTime);
            m_Seed = ++s_Seed * 17.31f;
        }

        /// <summary>
        /// 0..1: rising during the fade-in, falling during the fade-out.
        /// </summary>
        public float CurrentFade
        {
            get
            {
                if (m_Age < m_FadeInTime)
                {
                    return m_Age / m_FadeInTime;
                }
                if (m_FadeOutTime <= 0f)
                {
                    return 0f;
                }
                return Mathf.Clamp01(1f - (m_Age - m_FadeInTime) / m_FadeOutTime);
            }
        }

        public bool IsFinished
        {
            get { return m_Age >= m_FadeInTime + m_FadeOutTime; }
        }

        /// <summary>
        /// Moves the shake on by dt and gives the magnitude-scaled, faded noise (before influence).
        /// </summary>
        internal Vector3 Step(float dt)
        {
            m_Age += dt;
            m_Tick += dt * Roughness;
            float scale = Magnitude * CurrentFade;
            return new Vector3(Noise(m_Tick, m_Seed), Noise(m_Tick, m_Seed + 5.7f), Noise(m_Tick, m_Seed + 11.3f)) * scale;
        }

        // A smooth pseudo-noise in -1..1.
        private static float Noise(float x, float seed)
        {
            return (float)(Math.Sin(x * 6.283 + seed) * 0.6 + Math.Sin(x * 14.19 + seed * 1.7) * 0.4);
        }
    }
}
