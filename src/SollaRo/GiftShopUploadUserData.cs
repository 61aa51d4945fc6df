/*
 * Request shapes for posting the user's data to the upload_user_data route of the current user id,
 * which is fixed when the operation is built. data takes any object, and the response has no
 * fields.
 */
using GiftUnityNetwork;
using SollaRo;
using SollaRo.Utils;

namespace SollaRo
{
    public class LoadUserDataAPIOperation : GiftAPIOperation
    {
        public LoadUserDataAPIOperation()
        {
            this.method = "POST";
            string user_id = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;
            if (user_id == null)
            {
                user_id = "no_user_id";
            }
            this.route = "/tbc/user/upload_user_data/" + user_id;
        }
    }
    public class LoadUserDataAPIInput : GiftAPIInput
    {
        public LoadUserDataAPIInput()
        {
        }
        public object data;
    }

    public class LoadUserDataAPIOutput
    {
        public LoadUserDataAPIOutput()
        {
        }
    }
}
