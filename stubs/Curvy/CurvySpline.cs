// Stand-in for Curvy (FluffyUnderware.Curvy.CurvySpline): a polyline through its child control points.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// The control points are the child transforms, in child order, at their world positions.
    /// They are read by Refresh (and on first use); distances are in world units along the line.
    /// </summary>
    public class CurvySpline : MonoBehaviour
    {
        private readonly List<Vector3> m_Points = new List<Vector3>();
        // m_Distances[i]: distance along the line from the first point to point i.
        private readonly List<float> m_Distances = new List<float>();
        private bool m_Built;

        public float Length
        {
            get
            {
                EnsureBuilt();
                return m_Distances.Count > 0 ? m_Distances[m_Distances.Count - 1] : 0f;
            }
        }

        /// <summary>
        /// Reads the control points again from the children.
        /// </summary>
        public void Refresh()
        {
            m_Points.Clear();
            m_Distances.Clear();
            float total = 0f;
            for (int i = 0; i < transform.childCount; i++)
            {
                var p = transform.GetChild(i).position;
                if (m_Points.Count > 0)
                {
                    total += Vector3.Distance(m_Points[m_Points.Count - 1], p);
                }
                m_Points.Add(p);
                m_Distances.Add(total);
            }
            m_Built = true;
        }

        /// <summary>
        /// The world position at a distance along the line (clamped to the ends).
        /// </summary>
        public Vector3 InterpolateByDistance(float distance)
        {
            EnsureBuilt();
            if (m_Points.Count == 0)
            {
                return transform.position;
            }
            if (m_Points.Count == 1)
            {
                return m_Points[0];
            }
            int i = SegmentAt(distance);
            float start = m_Distances[i];
            float length = m_Distances[i + 1] - start;
            float f = length > 0f ? Mathf.Clamp01((distance - start) / length) : 0f;
            return m_Points[i] + (m_Points[i + 1] - m_Points[i]) * f;
        }

        /// <summary>
        /// The unit direction of the line at a distance along it.
        /// </summary>
        public Vector3 GetTangentByDistance(float distance)
        {
            EnsureBuilt();
            if (m_Points.Count < 2)
            {
                return transform.forward;
            }
            int i = SegmentAt(distance);
            // A zero-length segment takes the direction of the next one that has a length.
            for (int j = i; j < m_Points.Count - 1; j++)
            {
                var d = m_Points[j + 1] - m_Points[j];
                if (d.sqrMagnitude > 1e-12f)
                {
                    return d.normalized;
                }
            }
            for (int j = i; j > 0; j--)
            {
                var d = m_Points[j] - m_Points[j - 1];
                if (d.sqrMagnitude > 1e-12f)
                {
                    return d.normalized;
                }
            }
            return transform.forward;
        }

        private void EnsureBuilt()
        {
            if (!m_Built)
            {
                Refresh();
            }
        }

        // The index of the segment (point i to i + 1) that holds the distance.
        private int SegmentAt(float distance)
        {
            int last = m_Points.Count - 2;
            for (int i = 0; i < last; i++)
            {
                if (distance < m_Distances[i + 1])
                {
                    return i;
                }
            }
            return last;
        }
    }
}
