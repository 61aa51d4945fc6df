using System;

namespace MMO.Framework
{
    /// <summary>
    /// Per-frame hub driven by GTLauncher: Execute from Update, ExecuteLateUpdate from LateUpdate.
    /// </summary>
    public class GTUpdate : GTSingleton<GTUpdate>
    {
        public event Action OnUpdate;
        public event Action OnLateUpdate;

        public void Execute()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }

        public void ExecuteLateUpdate()
        {
            if (OnLateUpdate != null)
            {
                OnLateUpdate();
            }
        }
    }

    /// <summary>
    /// Timer hub driven by GTLauncher's Update.
    /// </summary>
    public class GTTimerManager : GTSingleton<GTTimerManager>
    {
        public event Action OnTick;

        public void Execute()
        {
            if (OnTick != null)
            {
                OnTick();
            }
        }
    }

    /// <summary>
    /// Fixed-step hub driven by GTLauncher's FixedUpdate.
    /// </summary>
    public static class GTAction
    {
        public static event Action OnFixedUpdate;

        public static void Update()
        {
            if (OnFixedUpdate != null)
            {
                OnFixedUpdate();
            }
        }
    }
}
