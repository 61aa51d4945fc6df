/*
 * A serializable event record extending XiEventModel, which supplies event_name;
 * StackRunEventsManager fills only the fields each event needs and leaves the rest at their
 * defaults.
 */
using System;

namespace XiEventSystem
{
    [Serializable]
    public class XiBehaviorEventModel : XiEventModel
    {
        public int level;
        public string action;
        public string result;
        public string type;
        public bool load_result;
        public string ad_platform;
        public string placement_id;
        public int use_time;
        public string where;
        public bool get_reward;
    }
}
