// Stand-in for the Unity engine's in-app purchasing types that the game's Purchaser uses (no
// store): nothing initialises purchasing, so these only carry data. Products can be built by the
// host (id, price) to drive the listener's callbacks.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class ProductCollection
    {
        List<Product> all;

        public ProductCollection(List<Product> products)
        {
            all = products;
        }

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Starts true and changes only when set, whereas Unity's value comes from the store's
        /// product data.
        /// </summary>
        public bool availableToPurchase { get; set; } = true;

        /// <summary>
        /// Unity's Product has no public constructor; here the host builds one from an id and price
        /// text, and the metadata holds only that text.
        /// </summary>
        public Product(string id, string localizedPriceString = "")
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(localizedPriceString);
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
            storeSpecificId = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        public ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        DuplicateTransaction,
        Unknown
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }
}
