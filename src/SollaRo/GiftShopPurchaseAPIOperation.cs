/*
 * Request and response shapes for shop purchases and server time sync. Each operation fixes its
 * HTTP method and builds its route from the cached user id when it is constructed, using
 * no_user_id for a null id. A later user change therefore does not alter an existing operation.
 */
using SollaRo.Utils;
using GiftUnityNetwork;
namespace SollaRo
{
    public class GiftShopPurchaseAPIOperation : GiftAPIOperation
    {
        public GiftShopPurchaseAPIOperation()
        {
            this.method = "POST";
            string user_id = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;
            if (user_id == null)
            {
                user_id = "no_user_id";
            }
            this.route = "/shop/purchase/" + user_id;
        }

        /// <summary>
        /// With true, inserts iap_check_only into the route, so "/shop/purchase/u1" becomes
        /// "/shop/purchase/iap_check_only/u1"; false leaves the route as it is.
        /// </summary>
        public void CheckReceiptOnly(bool checkOnly)
        {
            if (checkOnly)
            {
                this.route = this.route.Replace("/shop/purchase/", "/shop/purchase/iap_check_only/");
            }
        }
    }
    public class GiftShopPurchaseAPIInput : GiftAPIInput
    {
        public GiftShopPurchaseAPIInput()
        {
            // Created up front so callers can set the receipt fields without a null check.
            this.purchase_data = new GiftShopReceiptInfo();
        }

        public GiftShopReceiptInfo purchase_data;
        public string sku;
        public string purchase_method;
        public string product_id;
        public string transaction_id;
        public string language;
        public string price;
    }
    /// <summary>
    /// Response of a purchase: the updated user and their owned items.
    /// </summary>
    public class GiftShopPurchaseAPIOutput
    {
        public SollaRo.GiftUser user;
        public System.Collections.Generic.List<SollaRo.GiftShopPurchasedItem> user_package;
    }

    public class GiftShopPurchasedItem
    {
        public string property_id;
        public string apply_type;
        public string desc;
        public long remain_time;
        public long expired_timestamp;
    }
    /// <summary>
    /// Receipt payload nested in the purchase input as purchase_data.
    /// </summary>
    public class GiftShopReceiptInfo
    {
        public string data;
        public string udid;
        public string is_sandbox;
        public string sec;
    }

    public class GiftIAPProductInfo
    {
        public string sku;
        public string productId;
        public string transactionId;
        public string price;
        public string base64Receipt;

        /// <summary>
        /// Includes the full receipt text, so the string can be long.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sku:{0},productId:{1},transactionId:{2},price:{3},receipt:{4}", sku, productId, transactionId, price, base64Receipt);
        }
    }
    /// <summary>
    /// Same route pattern as the other operations, for a GET of the server time.
    /// </summary>
    public class SyncTimeAPIOperation : GiftAPIOperation
    {
        public SyncTimeAPIOperation()
        {
            this.method = "GET";
            string user_id = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;
            if (user_id == null)
            {
                user_id = "no_user_id";
            }
            this.route = "/tbc/sync_time/" + user_id;
        }
    }
    public class SyncTimeAPIInput : GiftAPIInput
    {
        public SyncTimeAPIInput()
        {
        }
    }
    public class SyncTimeAPIOutput : GiftAPIOutput
    {
        public long utc_time;
    }
}
