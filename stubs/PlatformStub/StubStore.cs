// Stand-in for a platform store (the App Store's or Google Play's billing), which can't be had
// here. It holds the products its caller gives it and answers every request at once, raising each
// event with itself as sender. Purchases go unpaid unless a test's own call sets PaysPurchases.
namespace PlatformStub
{
    using System;
    using System.Linq;
    using Cyvatix.Core;
    using Cyvatix.StoreCore;

    public class StubStore : IStore, IConnection
    {
        public StubStore(params Product[] products)
        {
            m_products = products;
        }

        public event EventHandler<ResultEventArgs> ConnectResult;
        public event EventHandler<StorePurchaseResultArgs> Purchased;
        public event EventHandler<ResultEventArgs> Restored;
        public event EventHandler<StoreResponceProductsEventArgs> ProductsResponsed;

        public Product[] Products
        {
            get
            {
                return m_products;
            }
        }

        /// <summary>
        /// Whether purchases are paid; only tests set it.
        /// </summary>
        internal bool PaysPurchases { get; set; }

        public void Connect()
        {
            ConnectResult.SafeInvoke(this, new ResultEventArgs(true));
        }

        public void RequestProducts()
        {
            ProductsResponsed.SafeInvoke(this, new StoreResponceProductsEventArgs(true, m_products));
        }

        public void PurchaseProduct(string productId)
        {
            var product = m_products.FirstOrDefault(p => p.ID == productId);
            if (product == null || !PaysPurchases)
            {
                Purchased.SafeInvoke(this, new StorePurchaseResultArgs(PurchaseResult.Fail, product));
                return;
            }

            product.IsBought = true;
            Purchased.SafeInvoke(this, new StorePurchaseResultArgs(PurchaseResult.Success, product));
        }

        public void RestorePurchases()
        {
            foreach (var product in m_products.Where(p => p.IsBought))
            {
                Purchased.SafeInvoke(this, new StorePurchaseResultArgs(PurchaseResult.Success, product));
            }

            Restored.SafeInvoke(this, new ResultEventArgs(true));
        }

        readonly Product[] m_products;
    }
}
