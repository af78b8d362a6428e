/*
 * Routes purchase, restore and product-list requests from game code to one registered IStore, and
 * passes the store's answers on through its own events. Register must come first, then Connect,
 * and every other request checks both. If either is missing, the request raises its failure event
 * at once instead of calling the store. Each request sets m_currentState and subscribes a private
 * callback to the store's event just before calling the store. That callback sets the state back
 * to StandBy, unsubscribes itself and re-raises the same event args with the manager as sender.
 */
using UnityEngine;
using System;

namespace Cyvatix.StoreCore
{
    using Cyvatix.Core;

    public class StoreManager
    {
        public static int STORE_TIMEOUT = 5;  // Сколько времени ждать ответ от магазина (+ установки соединения).

        //events
        public event EventHandler<ResultEventArgs> Connected;
        public event EventHandler<StorePurchaseResultArgs> Purchased;
        public event EventHandler<ResultEventArgs> Restored;
        public event EventHandler<StoreResponceProductsEventArgs> ProductsResponsed;

        //properties
        /// <summary>
        /// Признак подключения магазина.
        /// </summary>
        public bool IsConnected { get; private set; }
        /// <summary>
        /// Признак регистрации магазина.
        /// </summary>
        public bool HasRegister
        {
            get
            {
                // True once Register has accepted a store. Nothing in this class clears it.
                return m_store != null;
            }
        }

        /// <summary>
        /// Единственный экземпляр менеджера.
        /// </summary>
        public static StoreManager Instance
        {
            get
            {
                return Singleton<StoreManager>.Instance;
            }
        }

        /// <summary>
        /// Список связанных продуктов.
        /// </summary>
        public Product[] Products
        {
            get
            {
                // Gives null, not an empty array, when no store is registered or it is not
                // connected, so callers must check before using the result.
                return CheckReady() ? m_store.Products : null;
            }
        }


        /// <summary>
        /// Регистрация магазина.
        /// </summary>
        /// <param name="store">Зарегистрированный магазин.</param>
        public void Register(IStore store)
        {
            // The first registered store wins. Later calls are ignored with a warning, and this
            // class offers no way to replace or remove the store.
            if (m_store != null)
            {
                Debug.LogWarning("Попытка повторной регистрации магазина.");
                return;
            }

            m_store = store;
        }

        /// <summary>
        /// Подключение зарегистрированного магазина.
        /// </summary>
        public void Connect()
        {
            if (m_store == null)
            {
                Debug.LogWarning("Нет зарегистрированного магазина.");
                // Listeners waiting on Connected still get an answer, a failure result, even when
                // there is nothing to connect.
                Connected.SafeInvoke(this, new ResultEventArgs(false));

                return;
            }

            // Only stores that also implement IConnection go through a handshake, and its outcome
            // arrives later in OnConnectResult.
            var connectable = m_store as IConnection;

            if (connectable != null)
            {
                m_currentState = StoreState.Connecting;

                // Subscribing before calling Connect means a result raised synchronously inside
                // Connect is still caught.
                connectable.ConnectResult += OnConnectResult;
                connectable.Connect();
            }
            else
            {
                // A store without IConnection counts as connected at once, and this branch raises
                // no Connected event.
                IsConnected = true;
            }
        }

        /// <summary>
        /// Асинхронная покупка продукта.
        /// Результат возвращается через вызов события Purchased.
        /// </summary>
        /// <param name="alias">Алиас покупаемого продукта.</param>
        public void PurchaseProduct(string alias)
        {
            if (!CheckReady())
            {
                Purchased.SafeInvoke(this, new StorePurchaseResultArgs(PurchaseResult.Fail));
                return;
            }

            m_currentState = StoreState.Purchasing;
            // OnPurchase detaches itself when the result arrives, because the state is then
            // Purchasing.
            m_store.Purchased += OnPurchase;
            m_store.PurchaseProduct(alias);
        }

        public void RestorePurchases()
        {
            if (!CheckReady())
            {
                Restored.SafeInvoke(this, new ResultEventArgs(false));
                return;
            }

            m_currentState = StoreState.Restoring;
            // OnPurchase is attached during a restore so that Purchased events the store raises
            // meanwhile are forwarded. OnRestore later detaches both handlers.
            m_store.Purchased += OnPurchase;
            m_store.Restored += OnRestore;
            m_store.RestorePurchases();
        }

        public void RequestProducts()
        {
            if (!CheckReady())
            {
                // The failure answer carries a null product array.
                ProductsResponsed.SafeInvoke(this, new StoreResponceProductsEventArgs(false, null));
                return;
            }

            m_currentState = StoreState.ProductsRequsting;
            m_store.ProductsResponsed += OnProductsResponse;
            m_store.RequestProducts();
        }

        /// <summary>
        /// Предварительная проверка готовности магазина.
        /// </summary>
        /// <returns>Признак готовности.</returns>
        private bool CheckReady()
        {
            // The registration check comes first, so an unregistered store is reported as such
            // even though it is also unconnected.
            if (m_store == null)
            {
                Debug.LogWarning("Нет зарегистрированного магазина.");
                return false;
            }

            if (!IsConnected)
            {
                Debug.LogWarning("Нет подключенного магазина.");
                return false;
            }

            return true;
        }
        //callbacks
        private void OnPurchase(object sender, StorePurchaseResultArgs e)
        {
            var senderAsStore = sender as IStore;
            if (senderAsStore == null)
                throw new TypeNotExpectedException(
                    string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IStore).FullName,
                        sender.GetType().FullName));

            // During a restore the state is Restoring, so this handler forwards the event but
            // stays subscribed until OnRestore removes it.
            if (m_currentState == StoreState.Purchasing)//переход в состояние StandBy 
            {
                m_currentState = StoreState.StandBy;
                senderAsStore.Purchased -= OnPurchase;
            }

            // The store's args are forwarded unchanged, but the sender becomes the manager.
            Purchased.SafeInvoke(this, e);
        }

        private void OnRestore(object sender, ResultEventArgs e)
        {
            var senderAsStore = sender as IStore;
            if (senderAsStore == null)
                throw new TypeNotExpectedException(
                    string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IStore).FullName,
                        sender.GetType().FullName));

            // Ends the restore whatever the result, and removes the OnPurchase handler attached in
            // RestorePurchases.
            m_currentState = StoreState.StandBy;
            senderAsStore.Purchased -= OnPurchase;
            senderAsStore.Restored -= OnRestore;

            Restored.SafeInvoke(this, e);
        }

        private void OnProductsResponse(object sender, StoreResponceProductsEventArgs e)
        {
            var senderAsStore = sender as IStore;
            if (senderAsStore == null)
                throw new TypeNotExpectedException(
                    string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IStore).FullName,
                        sender.GetType().FullName));

            // The state returns to StandBy and the handler is removed whether or not the request
            // succeeded.
            m_currentState = StoreState.StandBy;
            senderAsStore.ProductsResponsed -= OnProductsResponse;

            ProductsResponsed.SafeInvoke(this, e);
        }

        private void OnConnectResult(object sender, ResultEventArgs e)
        {
            var senderAsConnectable = sender as IConnection;
            if (senderAsConnectable == null)
                throw new TypeNotExpectedException(
                    string.Format("Expected type: '{0}', sender type: '{1}'.", typeof(IConnection).FullName,
                        sender.GetType().FullName));

            m_currentState = StoreState.StandBy;
            senderAsConnectable.ConnectResult -= OnConnectResult;

            // IsConnected follows the reported result. After a failure, every request fails in
            // CheckReady until a later Connect succeeds.
            IsConnected = e.Success;
            Connected.SafeInvoke(this, e);
        }

        //fields
        IStore m_store = null;
        /// <summary>
        /// Set by each request and reset to StandBy by the callbacks. Only OnPurchase reads it, to
        /// decide whether to detach itself.
        /// </summary>
        StoreState m_currentState = StoreState.StandBy;

    }
}
