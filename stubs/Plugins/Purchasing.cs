// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers unpaid, so a product has no receipt unless a test gives it one.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string storeSpecificId { get; private set; }

        public ProductDefinition(string storeSpecificId)
        {
            this.storeSpecificId = storeSpecificId;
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

    // The store's catalogue: it lists every product the game asks for, without a price.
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

        public Product GetProduct(string productID)
        {
            Product product;
            if (!m_Products.TryGetValue(productID, out product))
                m_Products[productID] = product = new Product(new ProductDefinition(productID), new ProductMetadata(string.Empty));
            return product;
        }
    }
}
