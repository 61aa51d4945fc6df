using System;
using System.Collections.Generic;

namespace MMO.Framework
{
    /// <summary>
    /// 主线程执行异步
    /// </summary>
    public class GTAsync : GTMonoSingleton<GTAsync>
    {
        /// <summary>
        /// 异步队列
        /// </summary>
        private static List<Action> m_Asyncs = new List<Action>();

        /// <summary>
        /// 添加一个异步任务
        /// </summary>
        /// <param name="callback">委托</param>
        public void Run(Action callback)
        {
            m_Asyncs.Add(callback);
        }

        /// <summary>
        /// 执行异步任务
        /// </summary>
        public void Execute()
        {
            // The queue is static, so tasks from every GTAsync instance share it and run in order
            // of adding.
            if (m_Asyncs.Count > 0)
            {
                // Count is read again on each pass, so a task added by a running task also runs in
                // this same pass.
                try
                {
                    for (int i = 0; i < m_Asyncs.Count; i++)
                    {
                        m_Asyncs[i]();
                    }
                }
                finally
                {
                    // Cleared even when a task throws, so no task runs again on the next Execute.
                    m_Asyncs.Clear();
                }
            }
        }
    }
}
