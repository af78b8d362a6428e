namespace Cyvatix.StoreCore
{
    /// <summary>
    /// Тип магазина.
    /// </summary>
    public enum StoreType
    {
        /// <summary>
        /// Explicit values keep each store type stable if entries are reordered.
        /// </summary>
        iOSAppStore = 0,
        MacAppStore = 1,
        GooglePlay = 2,
        WindowsStore = 3

    }

    /// <summary>
    /// Внутреннее состояние магазина.
    /// </summary>
    public enum StoreState{
        /// <summary>
        /// StandBy means no request is pending; StoreManager sets the other states when a request
        /// starts and back to StandBy on its reply.
        /// </summary>
        StandBy             =0, //готов принимать заказы
        Connecting          =1, //идет подключенние
        Purchasing          =2, //идет покупка продукта
        Restoring           =3, //идет восстановление
        ProductsRequsting   =4, //идет запрос продуктов
    }

	public enum PurchaseResult
	{
		/// <summary>
		/// Deferred is a third outcome besides Success and Fail, so handlers should not treat it as
		/// failure.
		/// </summary>
		Fail,
		Deferred,
		Success
	}

    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

}
