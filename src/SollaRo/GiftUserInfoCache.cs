/*
 * Caches the signed-in user that the native side pushes as set_user JSON, and defines the request
 * that posts that user to the server. Both the route and the input read the cached user when they
 * are constructed.
 */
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
            // Takes the cached user at construction, so a later set_user does not change this
            // input's user field.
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

namespace SollaRo
{
    /// <summary>
    /// The user that the native client signed in. CurrentUser is never null; its user_id is empty
    /// until the native client sends a user.
    /// </summary>
    public class GiftUserInfoCache : Singleton<GiftUserInfoCache>
    {
        const string GiftMessageSetUser = "set_user";
        GiftUser user;

        public GiftUserInfoCache()
        {
            user = new GiftUser();
        }

        public GiftUser CurrentUser
        {
            get { return user; }
        }

        public void RegisterAsAnObserveToReceiveNativeUser()
        {
            // Until this runs, native set_user messages are not handled here and CurrentUser stays
            // the default user.
            MessageConnectUnityClient.Instance.AddMessageReceiver(GiftMessageSetUser, setUser);
        }

        private string setUser(string userJson)
        {
            Debug.Log("Did Set User " + userJson);
            GiftUser theUser = LitJson.JsonMapper.ToObject<GiftUser>(userJson);
            // A null parse result keeps the previous user.
            if (theUser != null)
            {
                user = theUser;
            }
            // The reply goes back to the message bus in every case.
            return "complete";
        }
    }
}
