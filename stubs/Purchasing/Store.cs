// Stand-in for the platform's in-app purchase store (billing): a purchase or a restore is answered on the
// next frame. A purchase is answered unpaid unless a test has called Approve for that product first; a paid
// product is then owned by the account, and Restore answers with the products the account owns. Nothing is
// charged and nothing is granted here: the game grants on the paid answer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Purchasing
{
    public static class Store
    {
        private static readonly HashSet<string> approved = new HashSet<string>();
        private static readonly List<string> owned = new List<string>();

        /// <summary>The products asked for, in order (purchases only).</summary>
        public static List<string> Requests { get; } = new List<string>();

        static Store()
        {
            Engine.OnReset += () => { approved.Clear(); owned.Clear(); Requests.Clear(); };
        }

        /// <summary>Test side: the next purchase of this product is answered paid.</summary>
        public static void Approve(string productId) => approved.Add(productId);

        public static void Buy(string productId, Action<bool> onAnswer)
        {
            Requests.Add(productId);
            bool paid = productId != null && approved.Remove(productId);
            if (paid) owned.Add(productId);
            Debug.Log("Store: " + productId + (paid ? " paid" : " not paid"));
            Engine.Post(() => onAnswer(paid));
        }

        public static void Restore(Action<IList<string>> onAnswer)
        {
            var products = owned.ToArray();
            Debug.Log("Store: restore, " + products.Length + " owned");
            Engine.Post(() => onAnswer(products));
        }
    }
}
