// Stand-in for Curvy (FluffyUnderware.Curvy.Controllers.SplineController): moves its transform along a CurvySpline.
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
    /// <summary>
    /// Position is a distance in world units along Spline, clamped to [0, Length]. Each Update
    /// moves it by Speed * Time.deltaTime and places this transform there, facing along the path.
    /// Refresh builds the path data for the current Spline; until then nothing moves.
    /// </summary>
    public class SplineController : MonoBehaviour
    {
        [SerializeField]
        private CurvySpline m_Spline;
        [SerializeField]
        private float m_Speed;
        [SerializeField]
        private float m_InitialPosition;
        private float m_Position;
        private float m_Length;
        private bool m_Initialized;

        public CurvySpline Spline
        {
            get { return m_Spline; }
            set
            {
                if (!ReferenceEquals(value, m_Spline))
                {
                    m_Spline = value;
                    m_Initialized = false;
                }
            }
        }

        public float Speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        public float InitialPosition
        {
            get { return m_InitialPosition; }
            set { m_InitialPosition = value; }
        }

        /// <summary>
        /// True once Refresh has built the data for a Spline that still exists.
        /// </summary>
        public bool IsInitialized
        {
            get { return m_Initialized && m_Spline != null; }
        }

        /// <summary>
        /// The path length from the last Refresh (0 before any).
        /// </summary>
        public float Length
        {
            get { return m_Length; }
        }

        public float Position
        {
            get { return m_Position; }
            set
            {
                if (IsInitialized)
                {
                    m_Position = Mathf.Clamp(value, 0f, m_Length);
                    Place();
                }
                else
                {
                    m_Position = value;
                }
            }
        }

        /// <summary>
        /// Reads the spline's control points and places the transform. A newly set spline starts
        /// at InitialPosition.
        /// </summary>
        public void Refresh()
        {
            if (m_Spline == null)
            {
                m_Initialized = false;
                return;
            }
            bool fresh = !m_Initialized;
            m_Spline.Refresh();
            m_Length = m_Spline.Length;
            m_Initialized = true;
            Position = fresh ? m_InitialPosition : m_Position;
        }

        /// <summary>
        /// The world position at a distance along the path and a rotation looking along it.
        /// </summary>
        public void GetPositionAndRotation(float distance, out Vector3 position, out Quaternion rotation)
        {
            if (m_Spline == null)
            {
                position = transform.position;
                rotation = transform.rotation;
                return;
            }
            position = m_Spline.InterpolateByDistance(distance);
            var tangent = m_Spline.GetTangentByDistance(distance);
            rotation = tangent.sqrMagnitude > 1e-12f ? Quaternion.LookRotation(tangent, Vector3.up) : Quaternion.identity;
        }

        private void Update()
        {
            if (!IsInitialized)
            {
                return;
            }
            Position = m_Position + m_Speed * Time.deltaTime;
        }

        private void Place()
        {
            Vector3 position;
            Quaternion rotation;
            GetPositionAndRotation(m_Position, out position, out rotation);
            transform.position = position;
            transform.rotation = rotation;
        }
    }
}
