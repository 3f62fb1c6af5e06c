// Plain stand-in for the app store (the place of Unity IAP), written for this project. It answers
// every purchase unpaid: only a test's own call to MarkPaid makes a product paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AppStore
{
    public enum ProductType { Consumable, NonConsumable }

    public static class Store
    {
        static readonly Dictionary<string, ProductType> products = new Dictionary<string, ProductType>();
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly HashSet<string> owned = new HashSet<string>();

        /// <summary>The purchases asked for, in order.</summary>
        public static readonly List<string> Requests = new List<string>();

        public static void AddProduct(string id, ProductType type) => products[id] = type;

        /// <summary>Asks the store to buy a product; the answer is true only for a paid one.</summary>
        public static void Purchase(string id, Action<string, bool> onResult)
        {
            Requests.Add(id);
            bool ok = products.ContainsKey(id) && paid.Remove(id);
            if (ok && products[id] == ProductType.NonConsumable) owned.Add(id);
            onResult(id, ok);
        }

        /// <summary>The non-consumable products this account has bought.</summary>
        public static void Restore(Action<IEnumerable<string>> onRestored) => onRestored(owned.ToList());

        /// <summary>Test only: the next purchase of this product is paid.</summary>
        public static void MarkPaid(string id) => paid.Add(id);

        public static void Reset()
        {
            products.Clear(); paid.Clear(); owned.Clear(); Requests.Clear();
        }
    }
}
