using System;
using SollaRo;
using SollaRo.Utils;
using UnityEngine;

namespace XiEventSystem
{
    [Serializable]
    public class XiEventModel
    {
        public string event_name;
    }

    /// <summary>
    /// Data sent with every event.
    /// </summary>
    [Serializable]
    public class XiEventBaseData
    {
        public string app_name;
        public string app_version;
        public string user_id;
        public string bundle_id;
        public string country_code;
        public string os_version;
        public string device_type;
        public bool wifi;
        public string customer_user_id;
        public string android_id;
        public string gaid;
        public string platform;
    }

    /// <summary>
    /// Sends each event as one JSON record of the common data, the advertise id and the event's
    /// fields. The tracking server is outside, so the record goes out through Debug.Log.
    /// </summary>
    public class XiEventTracker : Singleton<XiEventTracker>
    {
        private XiEventBaseData m_CommonData = new XiEventBaseData();
        private string m_AdvertiseId;

        public void ConfigCommonData(XiEventBaseData data)
        {
            m_CommonData = data;
        }

        public void ConfigAdvertiseId(string advertiseId)
        {
            m_AdvertiseId = advertiseId;
        }

        public void TrackBehaviorEvent(XiEventModel model)
        {
            // The user may sign in after the common data was configured.
            string userId = GiftUserInfoCache.Instance.CurrentUser.user_id;
            if (!string.IsNullOrEmpty(userId))
            {
                m_CommonData.user_id = userId;
            }
            string countryCode = GiftUserInfoCache.Instance.CurrentUser.country_code;
            if (!string.IsNullOrEmpty(countryCode))
            {
                m_CommonData.country_code = countryCode;
            }
            LitJson.JsonData record = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(m_CommonData));
            record["advertise_id"] = m_AdvertiseId;
            LitJson.JsonData fields = LitJson.JsonMapper.ToObject(LitJson.JsonMapper.ToJson(model));
            foreach (string key in fields.Keys)
            {
                record[key] = fields[key];
            }
            Debug.Log("XiEventTracker: " + record.ToJson());
        }
    }
}
