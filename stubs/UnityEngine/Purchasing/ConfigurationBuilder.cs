/*
 * Stand-in for Unity IAP's ConfigurationBuilder: collects the product ids the store should know.
 */
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        public ConfigurationBuilder AddProduct(string id)
        {
            Products.Add(new Product(id));
            return this;
        }
    }
}
