/*
 * Event data for a purchase outcome, holding the result, an optional message and the product
 * involved. The first constructor leaves Product null, which StoreManager uses for immediate
 * failures.
 */
using System;

namespace Cyvatix.StoreCore
{
    public class StorePurchaseResultArgs : EventArgs
    {
        public StorePurchaseResultArgs(PurchaseResult result, string message = "")
        {
            Result = result;
            Message = message;
        }

        public StorePurchaseResultArgs(PurchaseResult result, Product product, string message = "")
        {
            Result = result;
            Product = product;
            Message = message;
        }

        public Product Product { get; private set; }
        public PurchaseResult Result { get; private set; }
        public string Message { get; private set; }
    }
}
