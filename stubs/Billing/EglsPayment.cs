// Stand-in for the EGLS SDK's payment screen: a purchase is answered unpaid (the SDK's pay error)
// unless ApproveNextPayment was called first, which lets exactly the next purchase be paid; the store
// keeps the orders it was paid for, which the game's server asks about (IsPaid). This is a stand-in,
// not the real library: no payment is ever taken.
using System;
using System.Collections.Generic;

namespace Egls
{
    public static class EglsPayment
    {
        private static bool s_approveNext;
        private static readonly HashSet<string> s_paidOrders = new HashSet<string>();

        /// <summary>Lets the next purchase be answered as paid; later ones are unpaid again.</summary>
        public static void ApproveNextPayment()
        {
            s_approveNext = true;
        }

        /// <summary>Answers one purchase: true when it was paid.</summary>
        internal static bool Pay(string amount, string productId, string cpOrderInfo)
        {
            bool paid = s_approveNext;
            s_approveNext = false;
            if (paid)
            {
                lock (s_paidOrders) s_paidOrders.Add(cpOrderInfo);
            }
            Console.WriteLine("[EGLS] payment " + productId + " (" + amount + ") order " + cpOrderInfo + ": " + (paid ? "paid" : "unpaid"));
            return paid;
        }

        /// <summary>Whether the store was paid for this order (the server's confirmation before it gives the product).</summary>
        public static bool IsPaid(string cpOrderInfo)
        {
            lock (s_paidOrders) return cpOrderInfo != null && s_paidOrders.Contains(cpOrderInfo);
        }
    }
}
