using SollaRo.Utils;
using UnityEngine;

namespace SollaRo
{
    public class UpdateCurrentUserAPIOperation : GiftUnityNetwork.GiftAPIOperation
    {
        public UpdateCurrentUserAPIOperation()
        {
            this.method = "POST";
            string user_id = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;
            if (user_id == null)
            {
                user_id = "no_user_id";
            }
            this.route = "/user/" + user_id;
        }
    }
    public class UpdateCurrentUserAPIInput : GiftUnityNetwork.GiftAPIInput
    {
        public UpdateCurrentUserAPIInput()
        {
            this.user = Singleton<GiftUserInfoCache>.Instance.CurrentUser;
        }

        public string action;
        public SollaRo.GiftUser user;
    }

    public class UpdateCurrentUserAPIOutput : GiftUnityNetwork.GiftAPIOutput
    {
        public GiftUser user;
    }
}
