namespace Cyvatix.StoreCore.Example
{
    using System;
    using System.Linq;
    using PlatformStub;

    /// <summary>
    /// The game's part: hands the product ids from the command line to the stand-in store and runs
    /// every operation through StoreManager.Instance, printing each event that comes back.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var store = new StubStore(args.Select(id => new Product { ID = id }).ToArray());
            var manager = StoreManager.Instance;

            manager.Connected += (sender, e) => Console.WriteLine("Connected: {0}", e.Success);
            manager.ProductsResponsed += (sender, e) => Console.WriteLine("ProductsResponsed: {0}, products: {1}",
                e.IsSuccess, e.Products == null ? "none" : string.Join(", ", e.Products.Select(p => p.ID)));
            manager.Purchased += (sender, e) => Console.WriteLine("Purchased: {0}, product: {1}",
                e.Result, e.Product == null ? "none" : e.Product.ID);
            manager.Restored += (sender, e) => Console.WriteLine("Restored: {0}", e.Success);

            // A purchase before any store is registered: the manager warns and answers Fail.
            manager.PurchaseProduct(args.FirstOrDefault());

            manager.Register(store);
            manager.Connect();
            manager.RequestProducts();
            foreach (var id in args)
            {
                manager.PurchaseProduct(id);
            }
            manager.RestorePurchases();
        }
    }
}
