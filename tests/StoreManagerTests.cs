/*
 * Checks how StoreManager forwards store events, using xunit facts that each build their own
 * manager instead of the shared Instance, so that subscriptions and registrations stay within one
 * test. Record subscribes to all four manager events and turns each into one line of text, so a
 * single assertion can compare the whole sequence in order. ConnectedTo and RequestAll set up the
 * usual call orders. FakeStore and FakeConnectingStore let a test raise store events by hand, at
 * any moment and with any sender, to check what the manager forwards, drops or rejects.
 */
namespace Cyvatix.StoreCore.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cyvatix.Core;
    using PlatformStub;
    using Xunit;

    public class StoreManagerTests
    {
        [Fact]
        public void InstanceIsAlwaysTheSameManager()
        {
            Assert.NotNull(StoreManager.Instance);
            // Two reads must give back the very same object, not merely equal ones.
            Assert.Same(StoreManager.Instance, StoreManager.Instance);
        }

        [Fact]
        public void RegisterSetsHasRegister()
        {
            var manager = new StoreManager();
            manager.Register(new StubStore());

            Assert.True(manager.HasRegister);
        }

        [Fact]
        public void ConnectRaisesConnectedAndSetsIsConnected()
        {
            var manager = new StoreManager();
            // Recording starts before Register so that the Connected event is caught; StubStore
            // answers Connect within the call, so the line is already in the list when Connect
            // returns.
            var events = Record(manager);
            manager.Register(new StubStore());

            manager.Connect();

            Assert.True(manager.IsConnected);
            Assert.Equal(new[] { "Connected True" }, events);
        }

        [Fact]
        public void RequestProductsForwardsTheStoresProducts()
        {
            var store = new StubStore(new Product { ID = "coins" }, new Product { ID = "gems" });
            var manager = ConnectedTo(store);
            // Record comes after ConnectedTo, so the Connected event from setup stays out of the
            // list and only the products answer is expected.
            var events = Record(manager);

            manager.RequestProducts();

            Assert.Equal(new[] { "Products True coins,gems" }, events);
            // Same rather than Equal: the manager's Products is expected to be the store's own
            // array.
            Assert.Same(store.Products, manager.Products);
        }

        [Fact]
        public void PaidPurchaseForwardsSuccessWithItsProduct()
        {
            // Without PaysPurchases the stub answers Fail even for an id it holds.
            var store = new StubStore(new Product { ID = "coins" }) { PaysPurchases = true };
            var manager = ConnectedTo(store);
            var events = Record(manager);

            manager.PurchaseProduct("coins");

            Assert.Equal(new[] { "Purchased Success coins" }, events);
        }

        [Fact]
        public void RestoreForwardsEachBoughtProductThenRestored()
        {
            var store = new StubStore(new Product { ID = "coins" }, new Product { ID = "gems" }) { PaysPurchases = true };
            var manager = ConnectedTo(store);
            manager.PurchaseProduct("coins");
            manager.PurchaseProduct("gems");
            // Recording starts after the purchases, so only restore's events are checked:
            // StubStore raises one Success for each product with IsBought set, in array order,
            // then Restored, giving coins, gems, Restored True.
            var events = Record(manager);

            manager.RestorePurchases();

            Assert.Equal(new[] { "Purchased Success coins", "Purchased Success gems", "Restored True" }, events);
        }

        [Fact]
        public void WithoutStoreEveryOperationFails()
        {
            var manager = new StoreManager();
            var events = Record(manager);

            manager.Connect();
            RequestAll(manager);

            Assert.False(manager.IsConnected);
            Assert.Null(manager.Products);
            // With no store registered, each call is expected to answer at once with a failure, a
            // null product list and a null product.
            Assert.Equal(new[] { "Connected False", "Products False null", "Purchased Fail null", "Restored False" }, events);
        }

        [Fact]
        public void FailedConnectBlocksLaterCalls()
        {
            var store = new FakeConnectingStore();
            var manager = new StoreManager();
            var events = Record(manager);
            manager.Register(store);

            manager.Connect();
            // The connection answer is raised by hand after Connect returns; a false result must
            // leave the manager unconnected and make later calls fail exactly as with no store.
            store.RaiseConnectResult(store, false);
            RequestAll(manager);

            Assert.False(manager.IsConnected);
            Assert.Null(manager.Products);
            Assert.Equal(new[] { "Connected False", "Products False null", "Purchased Fail null", "Restored False" }, events);
        }

        [Fact]
        public void SecondRegisterKeepsTheFirstStore()
        {
            var first = new StubStore(new Product { ID = "coins" });
            var manager = ConnectedTo(first);

            // A second Register is expected to be ignored, so Products still comes from the first
            // store.
            manager.Register(new StubStore(new Product { ID = "gems" }));

            Assert.Same(first.Products, manager.Products);
        }

        [Fact]
        public void StoreWithoutConnectionIsConnectedAtOnce()
        {
            var manager = new StoreManager();
            var events = Record(manager);
            // FakeStore has no IConnection, so Connect is expected to mark the manager connected
            // without raising Connected.
            manager.Register(new FakeStore());

            manager.Connect();

            Assert.True(manager.IsConnected);
            Assert.Empty(events);
        }

        [Fact]
        public void NothingIsForwardedAfterTheAnswer()
        {
            var store = new FakeStore();
            var manager = ConnectedTo(store);
            var events = Record(manager);

            // Each request is expected to forward only the first answer after it: the second
            // Purchased, the second ProductsResponsed, and the Purchased and Restored after
            // restore finished are all dropped, so ten raises give four lines.
            manager.PurchaseProduct("coins");
            store.RaisePurchased(store);
            store.RaisePurchased(store);
            manager.RequestProducts();
            store.RaiseProductsResponsed(store);
            store.RaiseProductsResponsed(store);
            manager.RestorePurchases();
            store.RaisePurchased(store);
            store.RaiseRestored(store);
            store.RaisePurchased(store);
            store.RaiseRestored(store);

            Assert.Equal(new[] { "Purchased Success null", "Products True null", "Purchased Success null", "Restored True" }, events);
        }

        [Fact]
        public void EventFromAnotherSenderThrows()
        {
            var store = new FakeStore();
            var manager = ConnectedTo(store);
            manager.PurchaseProduct("coins");
            manager.RequestProducts();
            manager.RestorePurchases();
            var connecting = new FakeConnectingStore();
            // Connect is called but ConnectResult is never raised, so this manager is still
            // waiting for its connection answer.
            ConnectedTo(connecting);

            // Every request was made first so the manager is listening; an event whose sender is a
            // string instead of the registered store is expected to throw, and SafeInvoke lets the
            // exception pass up to the raising call.
            Assert.Throws<TypeNotExpectedException>(() => store.RaisePurchased("other"));
            Assert.Throws<TypeNotExpectedException>(() => store.RaiseProductsResponsed("other"));
            Assert.Throws<TypeNotExpectedException>(() => store.RaiseRestored("other"));
            Assert.Throws<TypeNotExpectedException>(() => connecting.RaiseConnectResult("other", true));
        }

        /// <summary>
        /// With StubStore the connection succeeds within Connect; with FakeConnectingStore the
        /// manager stays waiting until RaiseConnectResult.
        /// </summary>
        static StoreManager ConnectedTo(IStore store)
        {
            var manager = new StoreManager();
            manager.Register(store);
            manager.Connect();
            return manager;
        }

        static void RequestAll(StoreManager manager)
        {
            manager.RequestProducts();
            manager.PurchaseProduct("coins");
            manager.RestorePurchases();
        }

        /// <summary>
        /// Records every event that the manager raises, one line each.
        /// </summary>
        static List<string> Record(StoreManager manager)
        {
            var events = new List<string>();
            manager.Connected += (sender, e) => events.Add("Connected " + e.Success);
            // Ids are joined with commas and no spaces, and "null" marks a missing list or
            // product, so expected strings such as "Products True coins,gems" match exactly.
            manager.ProductsResponsed += (sender, e) => events.Add("Products " + e.IsSuccess + " " +
                (e.Products == null ? "null" : string.Join(",", e.Products.Select(p => p.ID))));
            manager.Purchased += (sender, e) => events.Add("Purchased " + e.Result + " " +
                (e.Product == null ? "null" : e.Product.ID));
            manager.Restored += (sender, e) => events.Add("Restored " + e.Success);
            return events;
        }

        /// <summary>
        /// A store that answers nothing by itself; the test raises its events, with any sender.
        /// </summary>
        class FakeStore : IStore
        {
            public event EventHandler<StorePurchaseResultArgs> Purchased;
            public event EventHandler<ResultEventArgs> Restored;
            public event EventHandler<StoreResponceProductsEventArgs> ProductsResponsed;

            public Product[] Products
            {
                get
                {
                    // A new empty array on each read, so tests never compare this store's Products
                    // by identity.
                    return new Product[0];
                }
            }

            /// <summary>
            /// The request methods do nothing; answers come only from the Raise methods.
            /// </summary>
            public void PurchaseProduct(string productId)
            {
            }

            public void RestorePurchases()
            {
            }

            public void RequestProducts()
            {
            }

            public void RaisePurchased(object sender)
            {
                // No product is passed, so the recorded line reads "Purchased Success null".
                Purchased.SafeInvoke(sender, new StorePurchaseResultArgs(PurchaseResult.Success));
            }

            public void RaiseRestored(object sender)
            {
                Restored.SafeInvoke(sender, new ResultEventArgs(true));
            }

            public void RaiseProductsResponsed(object sender)
            {
                // The null list is recorded as "Products True null".
                ProductsResponsed.SafeInvoke(sender, new StoreResponceProductsEventArgs(true, null));
            }
        }

        class FakeConnectingStore : FakeStore, IConnection
        {
            public event EventHandler<ResultEventArgs> ConnectResult;

            public void Connect()
            {
            }

            public void RaiseConnectResult(object sender, bool success)
            {
                ConnectResult.SafeInvoke(sender, new ResultEventArgs(success));
            }
        }
    }
}
