/*
 * Stand-in for Unity IAP's ProductDefinition: the store id of a product.
 */
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }
}
