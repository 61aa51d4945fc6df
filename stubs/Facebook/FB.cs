// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB.Canvas.Pay, the result
// types IResult and IPayResult, and FacebookDelegate<T>. It is a stand-in for billing: no payment
// can be made here, so Pay always answers unpaid, with Error and RawResult saying so.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        /// <summary>What went wrong, or null when the call succeeded.</summary>
        string Error { get; }

        /// <summary>The answer as the service sent it (JSON).</summary>
        string RawResult { get; }

        /// <summary>Whether the user cancelled.</summary>
        bool Cancelled { get; }
    }

    public interface IPayResult : IResult
    {
    }

    internal class PayResult : IPayResult
    {
        public PayResult(string error, string rawResult)
        {
            Error = error;
            RawResult = rawResult;
        }

        public string Error { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled
        {
            get { return false; }
        }

        public override string ToString()
        {
            return "Error: " + Error + ", Cancelled: " + Cancelled + ", RawResult: " + RawResult;
        }
    }

    public static class FB
    {
        public static class Canvas
        {
            /// <summary>
            /// Asks for a Canvas payment. There is no payment service here, so the callback always
            /// gets an unpaid result: Error set, RawResult the request with that error.
            /// </summary>
            public static void Pay(
                string product,
                string action,
                int quantity,
                int? quantityMin,
                int? quantityMax,
                string requestId,
                string pricepointId,
                string testCurrency,
                FacebookDelegate<IPayResult> callback)
            {
                string error = "payment not made: no Facebook Canvas payment service here";
                Dictionary<string, object> raw = new Dictionary<string, object>();
                raw["error"] = error;
                raw["product"] = product;
                raw["action"] = action;
                raw["quantity"] = quantity;
                raw["request_id"] = requestId;
                PayResult result = new PayResult(error, JsonSerializer.Serialize(raw));
                Debug.Log("FB.Canvas.Pay: " + result);
                if (callback != null)
                {
                    callback(result);
                }
            }
        }
    }
}
