/*
 * Serializable data record for one store product, holding its kind, an ownership flag, numeric and
 * display prices, currency and identifiers. Every string field starts empty rather than null.
 */
using System;

namespace Cyvatix.StoreCore
{
    [Serializable]
    public class Product
    {
        //Product
        public ProductType ProductType;
        public bool IsBought=false;
        public decimal PriceValue;
        //Configurable Identifier
        public string ID = string.Empty;
        public string StoreId = string.Empty;
        public string Title = string.Empty;
        public string Description = string.Empty;
        public string Price = string.Empty;
        public string CurrencyCode = string.Empty;
    }
}
