// Stand-in for the app store's purchase service (not a real store): every purchase and restore is answered unpaid unless a test set the product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class Store
    {
        static readonly HashSet<string> s_Paid = new HashSet<string>();

        static Store()
        {
            Engine.OnReset += () => s_Paid.Clear();
        }

        /// <summary>For tests only: from now on the store answers productId as paid.</summary>
        public static void SetPaid(string productId)
        {
            s_Paid.Add(productId);
        }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            onResult(Answer(productId));
        }

        public static void Restore(string productId, Action<bool> onResult)
        {
            onResult(Answer(productId));
        }

        static bool Answer(string productId)
        {
            if (s_Paid.Contains(productId)) return true;
            Engine.Print("store", productId + " unpaid");
            return false;
        }
    }
}
