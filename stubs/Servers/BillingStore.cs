// Stand-in for the store's billing service behind Unity IAP (Google Play Billing): the purchases the store holds
// for this device. It answers "unpaid": it holds no purchase at all until a test's own call (AddPurchase) adds one.
// Receipts use Unity IAP's unified form {"Store","TransactionID","Payload"}; the payload is the purchase data.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public static class BillingStore
    {
        class Purchase
        {
            public string transactionId;
            public bool paid;
            public bool consumed;
            public string receipt;
        }

        static readonly object _lock = new object();
        static readonly List<Purchase> _purchases = new List<Purchase>();
        static int _nextOrder = 1;

        /// <summary>For tests only: the store takes a purchase of productId, paid or waiting for payment
        /// (purchaseState 0 or 2), not yet consumed by the game. Returns its receipt.</summary>
        public static string AddPurchase(string productId, bool paid)
        {
            lock (_lock)
            {
                string id = "GPA.STANDIN-" + (_nextOrder++).ToString("D4");
                string payload = JsonConvert.SerializeObject(new
                {
                    orderId = id,
                    packageName = "standin.package",
                    productId = productId,
                    purchaseTime = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    purchaseState = paid ? 0 : 2,
                    purchaseToken = "token." + id,
                });
                string receipt = JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = id, Payload = payload });
                _purchases.Add(new Purchase { transactionId = id, paid = paid, receipt = receipt });
                return receipt;
            }
        }

        /// <summary>Receipts of the purchases the store holds that the game has not consumed (none by default).</summary>
        public static List<string> GetPendingReceipts()
        {
            lock (_lock)
            {
                List<string> list = new List<string>();
                foreach (Purchase p in _purchases)
                    if (!p.consumed) list.Add(p.receipt);
                return list;
            }
        }

        /// <summary>Consumes a paid purchase; false when the store holds no paid, unconsumed purchase of that id.</summary>
        public static bool Consume(string transactionId)
        {
            lock (_lock)
            {
                Purchase p = _purchases.Find(x => x.transactionId == transactionId);
                if (p == null || !p.paid || p.consumed) return false;
                p.consumed = true;
                return true;
            }
        }

        /// <summary>The store's answer to "was this transaction paid?": true only for a paid purchase a test added.</summary>
        public static bool IsPaid(string transactionId)
        {
            lock (_lock)
            {
                Purchase p = _purchases.Find(x => x.transactionId == transactionId);
                return p != null && p.paid;
            }
        }

        /// <summary>For tests: back to holding nothing.</summary>
        public static void Reset()
        {
            lock (_lock) { _purchases.Clear(); _nextOrder = 1; }
        }
    }
}
