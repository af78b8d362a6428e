/*
 * Contract that a platform store implements so that StoreManager can drive it. Each request method
 * starts an operation, and its outcome comes back later through the matching event.
 */
using System;

namespace Cyvatix.StoreCore
{
    using Cyvatix.Core;

    public interface IStore
    {
        #region event
        event EventHandler<StorePurchaseResultArgs> Purchased;
        event EventHandler<ResultEventArgs> Restored;
        event EventHandler<StoreResponceProductsEventArgs> ProductsResponsed;
        #endregion

        void PurchaseProduct(string productId);
        void RestorePurchases();
        void RequestProducts();

        //properties
        Product[] Products { get; }
    }
}
