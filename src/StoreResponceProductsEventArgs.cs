/*
 * Event data for a product-list request, holding a success flag and the returned products.
 * Products is null in the failure StoreManager raises itself.
 */
using System;

namespace Cyvatix.StoreCore
{
    public class StoreResponceProductsEventArgs : EventArgs
    {
        public StoreResponceProductsEventArgs(bool isSuccess, Product[] products)
        {
            IsSuccess = isSuccess;
            Products = products;
        }

        public bool IsSuccess { get; private set; }
        public Product[] Products { get; private set; }
    }
}
