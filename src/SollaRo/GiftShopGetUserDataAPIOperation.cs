/*
 * Request shapes for reading the user's shop data. The operation is a GET to a route ending in the
 * current user id, read when the operation is built, or in no_user_id when that id is null.
 */
using SollaRo;
using SollaRo.Utils;
using GiftUnityNetwork;
using UnityEngine;

namespace SollaRo
{
    public class GetUserDataAPIOperation : GiftAPIOperation
    {
        public GetUserDataAPIOperation()
        {
            this.method = "GET";
            string user_id = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;
            if (user_id == null)
            {
                user_id = "no_user_id";
            }
            this.route = "/tbc/user/user_data/" + user_id;
        }
    }
    public class GetUserDataAPIInput : GiftAPIInput
    {
        public GetUserDataAPIInput()
        {
        }
    }
    public class GetUserDataAPIOutput
    {
        public bool is_Purchase_NoAds;
        public int store_ui_param_index;
    }

   

}
