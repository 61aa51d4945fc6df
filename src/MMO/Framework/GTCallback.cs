/*
 * Collects parameterless callbacks for one-shot firing: AddListener queues each once, Invoke runs
 * them in insertion order and empties the list unless told to keep it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MMO.Framework
{
    public class GTCallback
    {
        /// <summary>
        /// callback队列
        /// </summary>
        private List<Action> m_callbacks = null;

        /// <summary>
        /// constructor
        /// </summary>
        public GTCallback()
        {
            m_callbacks = new List<Action>();
        }

        /// <summary>
        /// 添加一个委托
        /// </summary>
        /// <param name="callback">委托</param>
        public void AddListener(Action callback)
        {
            // Duplicate delegates (same method and target) are ignored, so a listener runs at most
            // once per Invoke.
            if (!m_callbacks.Contains(callback))
            {
                m_callbacks.Add(callback);
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Invoke(bool clear = true)
        {
            // Count is re-read each pass, so listeners added mid-Invoke also run; a throwing
            // callback skips the rest and the clear.
            for (int i = 0; i < m_callbacks.Count; i++)
            {
                m_callbacks[i]();
            }
            if (clear)
            {
                Release();
            }
        }

        /// <summary>
        /// 手动释放
        /// </summary>
        public void Release()
        {
            m_callbacks.Clear();
        }

        /// <summary>
        /// 是否有委托满足执行
        /// </summary>
        /// <returns></returns>
        public Boolean CanInvoke()
        {
            return m_callbacks.Count > 0;
        }
    }
}
