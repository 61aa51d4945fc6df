// Stand-in for EZ Camera Shake (EZCameraShake.CameraShaker): applies shakes to its camera's local transform.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    /// <summary>
    /// While shakes run, each Update sets the local position and rotation to the pose they had
    /// when the first of them started, plus the summed offsets; when the last ends that pose is
    /// restored.
    /// </summary>
    public class CameraShaker : MonoBehaviour
    {
        /// <summary>
        /// The shaker that woke last.
        /// </summary>
        public static CameraShaker Instance;

        private readonly List<CameraShakeInstance> m_Shakes = new List<CameraShakeInstance>();
        private Vector3 m_RestPosition;
        private Quaternion m_RestRotation;

        /// <summary>
        /// The shakes still running.
        /// </summary>
        public List<CameraShakeInstance> ShakeInstances
        {
            get { return new List<CameraShakeInstance>(m_Shakes); }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }

        public CameraShakeInstance Shake(CameraShakeInstance shake)
        {
            if (shake == null)
            {
                return null;
            }
            if (m_Shakes.Count == 0)
            {
                m_RestPosition = transform.localPosition;
                m_RestRotation = transform.localRotation;
            }
            m_Shakes.Add(shake);
            return shake;
        }

        private void Update()
        {
            if (m_Shakes.Count == 0)
            {
                return;
            }
            var position = Vector3.zero;
            var rotation = Vector3.zero;
            for (int i = 0; i < m_Shakes.Count; i++)
            {
                var shake = m_Shakes[i];
                var noise = shake.Step(Time.deltaTime);
                position += Vector3.Scale(noise, shake.PositionInfluence);
                rotation += Vector3.Scale(noise, shake.RotationInfluence);
            }
            m_Shakes.RemoveAll(s => s.IsFinished);
            if (m_Shakes.Count == 0)
            {
                transform.localPosition = m_RestPosition;
                transform.localRotation = m_RestRotation;
                return;
            }
            transform.localPosition = m_RestPosition + position;
            transform.localRotation = m_RestRotation * Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        }
    }
}
