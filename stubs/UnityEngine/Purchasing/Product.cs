/*
 * Stand-in for Unity IAP's Product: a store item known by its definition id. The transaction id
 * and receipt are set by the store stand-in when a purchase goes through.
 */
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public Product(string id)
        {
            definition = new ProductDefinition(id);
        }
    }
}
