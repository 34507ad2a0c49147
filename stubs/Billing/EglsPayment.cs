// Stand-in for the EGLS SDK's payment screen: a purchase is answered unpaid (the SDK's pay error)
// unless ApproveNextPayment was called first, which lets exactly the next purchase be paid. This is
// a stand-in, not the real library: no payment is ever taken.
using System;

namespace Egls
{
    public static class EglsPayment
    {
        private static bool s_approveNext;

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
            Console.WriteLine("[EGLS] payment " + productId + " (" + amount + ") order " + cpOrderInfo + ": " + (paid ? "paid" : "unpaid"));
            return paid;
        }
    }
}
