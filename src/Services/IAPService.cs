/*
 * Wraps Unity IAP for the store screens. Init registers every store product sold for real money
 * (PurchaseType "IAP") by its Sku and starts the store once. Purchase and Restore go to the
 * store; its answers reach the views through the actions they add: a delivered purchase calls
 * the success actions with the product id, transaction id and receipt and then the detail
 * actions with the product, and a failed one calls the fail actions with the product id and the
 * reason's name.
 */
using System;
using System.Linq;
using UnityEngine.Purchasing;

namespace QUARENEX.Services
{
    public class IAPService : IStoreListener
    {
        private IStoreController _storeController;
        private IExtensionProvider _extensionProvider;
        private Action<string, string, string> _purchaseSuccessAction;
        private Action<Product> _purchaseSuccessDetailAction;
        private Action<string, string> _purchaseFailAction;

        public void Init(UserService userService)
        {
            if (_storeController != null)
            {
                return;
            }
            var builder = new ConfigurationBuilder();
            foreach (var storeProduct in userService.StoreProductList.Where(x => x.PurchaseType == "IAP"))
            {
                builder.AddProduct(storeProduct.Sku);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void Purchase(string sku)
        {
            _storeController.InitiatePurchase(sku);
        }

        public void Restore(Action<bool> success)
        {
            _extensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(success);
        }

        public void AddPurchaseSuccessAction(Action<string, string, string> action)
        {
            _purchaseSuccessAction += action;
        }

        public void AddPurchaseSuccessDetailAction(Action<Product> action)
        {
            _purchaseSuccessDetailAction += action;
        }

        public void AddPurchaseFailAction(Action<string, string> action)
        {
            _purchaseFailAction += action;
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _extensionProvider = extensions;
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var product = e.purchasedProduct;
            _purchaseSuccessAction?.Invoke(product.definition.id, product.transactionID, product.receipt);
            _purchaseSuccessDetailAction?.Invoke(product);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            _purchaseFailAction?.Invoke(product.definition.id, reason.ToString());
        }

        #endregion
    }
}
