/*
 * Draws a product text field and a Call Pay button that sends a Facebook Canvas payment for the
 * typed product, with action purchaseitem and quantity 1, and passes the result to HandleResult.
 */
using Facebook.Unity;

namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);
            if (Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
          FB.Canvas.Pay(this.payProduct, "purchaseitem", 1, null, null, null, null, null, this.HandleResult);
        }
    }
}
