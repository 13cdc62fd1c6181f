// Stand-in for Unity IAP (UnityEngine.Purchasing) and the device's app store behind it. The store sells the products that
// its console lists (StoreProducts.json, beside this file) at their localized price, and answers every purchase unpaid:
// a product has no receipt unless a test gives it one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string storeSpecificId, ProductType type = ProductType.Consumable)
        {
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }

        public ProductMetadata(string localizedPriceString, string localizedTitle = "", string localizedDescription = "")
        {
            this.localizedPriceString = localizedPriceString;
            this.localizedTitle = localizedTitle;
            this.localizedDescription = localizedDescription;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public string receipt { get; set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    // The store's catalogue, as Unity IAP's codeless listener reaches it.
    public class CodelessIAPStoreListener
    {
        static CodelessIAPStoreListener s_Instance;
        readonly Dictionary<string, Product> m_Products = new Dictionary<string, Product>();

        public static CodelessIAPStoreListener Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new CodelessIAPStoreListener();
                return s_Instance;
            }
        }

        CodelessIAPStoreListener()
        {
            using (Stream stream = typeof(CodelessIAPStoreListener).Assembly.GetManifestResourceStream("StoreProducts.json"))
            using (StreamReader reader = new StreamReader(stream))
            {
                foreach (Hashtable row in (ArrayList)MiniJSON.JsonDecode(reader.ReadToEnd()))
                {
                    string id = (string)row["id"];
                    m_Products[id] = new Product(new ProductDefinition(id, (ProductType)Enum.Parse(typeof(ProductType), (string)row["type"])),
                        new ProductMetadata((string)row["price"], (string)row["title"], (string)row["description"]));
                }
            }
        }

        // The product the store sells under that id, or null.
        public Product GetProduct(string productID)
        {
            Product product;
            return productID != null && m_Products.TryGetValue(productID, out product) ? product : null;
        }

        // The store asks the player to pay; here the payment never goes through.
        public void InitiatePurchase(Product product, Action<Product, PurchaseFailureReason> onPurchaseFailed)
        {
            onPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }
    }
}
