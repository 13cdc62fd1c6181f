// Stand-in for Unity IAP (UnityEngine.Purchasing): the store answers unpaid, so a product has no receipt unless a test gives it one.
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
}
