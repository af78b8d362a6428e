namespace Cyvatix.StoreCore.Tests
{
    using System.Collections.Generic;
    using Xunit;

    public class StoreManagerTests
    {
        [Fact]
        public void PurchaseWithoutStoreFails()
        {
            var manager = new StoreManager();
            var results = new List<PurchaseResult>();
            manager.Purchased += (sender, e) => results.Add(e.Result);

            manager.PurchaseProduct("coins");

            Assert.Equal(new[] { PurchaseResult.Fail }, results);
        }
    }
}
