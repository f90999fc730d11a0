/*
 * The store behind the Unity IAP stand-in. It answers unpaid: every purchase fails at once with
 * PaymentDeclined and a restore reports failure. Only a test sets Paid, after which purchases are
 * delivered at once with a made-up transaction id and receipt and a restore succeeds.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        public static bool Paid;

        private readonly IStoreListener _listener;
        private readonly List<Product> _products;

        internal StandInStore(IStoreListener listener, List<Product> products)
        {
            _listener = listener;
            _products = products;
        }

        public void InitiatePurchase(string productId)
        {
            var product = _products.Find(x => x.definition.id == productId) ?? new Product(productId);
            if (!Paid)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandInStore\",\"TransactionID\":\"" + product.transactionID + "\"}";
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : class
        {
            return this as T;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            callback(Paid);
        }
    }
}
