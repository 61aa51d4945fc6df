using System;
using UnityEngine;

namespace MMO.Framework {
    /// <summary>
    /// 物体销毁管理,持续N秒销毁
    /// </summary>
    public class GTGameObjectDestroy : MonoBehaviour {

        /// <summary>
        /// 持续销毁时间
        /// </summary>
        private float m_DestroyTime = 0;

        /// <summary>
        /// -1 means no countdown is running. Update acts only while this is not negative.
        /// </summary>
        private float m_DestroyStartTime = -1.0f;
        private System.Action m_Finish;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="destroyTime"></param>
        public void Init(float destroyTime, Action onFinish) {
            m_DestroyTime = destroyTime;
            m_Finish = onFinish;
            m_DestroyStartTime = Time.time;
            enabled = true;
        }

        /// <summary>
        /// 停止销毁
        /// </summary>
        public void Stop() {
            // The callback is kept and the component stays enabled. A later Init starts the
            // countdown again.
            m_DestroyStartTime = -1.0f;
        }

        private void Update() {
            // The time comparison is strict. For example, Init(2) at time 5.0 destroys on the first
            // frame after 7.0.
            if (m_DestroyStartTime >= 0 && Time.time - m_DestroyStartTime > m_DestroyTime) {
                if (m_Finish != null) {
                    m_Finish();
                    // Cleared so the callback runs at most once.
                    m_Finish = null;
                }
                Destroy(gameObject);
            }
        }
    }
}
