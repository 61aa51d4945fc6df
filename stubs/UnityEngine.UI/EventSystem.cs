// Stand-in for Unity's UnityEngine.EventSystems: EventSystem, event data, RaycastResult and the
// pointer handler interfaces. No input module runs; the host calls the handlers itself, and
// RaycastAll hits nothing (there is no rendered UI to hit).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        /// <summary>The most recently enabled EventSystem that is still live and enabled.</summary>
        public static EventSystem current
        {
            get
            {
                for (int i = s_Systems.Count - 1; i >= 0; i--)
                {
                    var system = s_Systems[i];
                    if (system == null)
                    {
                        s_Systems.RemoveAt(i);
                    }
                    else if (system.IsActive())
                    {
                        return system;
                    }
                }
                return null;
            }
        }

        private void OnEnable()
        {
            s_Systems.Remove(this);
            s_Systems.Add(this);
        }

        private void OnDisable()
        {
            s_Systems.Remove(this);
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
