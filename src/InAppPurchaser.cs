using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace DorteRia
{
    public class InAppItem
    {
        public string productID;
        public InAppPurchaser.E_ProductIndex eProductIndex;
        public int nShopID;

        public InAppItem(string productID_, InAppPurchaser.E_ProductIndex eProductIndex_, int nShopID_)
        {
            productID           = productID_;
            eProductIndex       = eProductIndex_;
            nShopID             = nShopID_;
        }
    }
    
    public class PurchaseResult
    {
        public string Store;

        public string TransactionID;

        public string Payload;
    }

    [Serializable]
    public class PurchasePayloadJson
    {
        public string orderId;
        public string packageName;
        public string productId;
        public int purchaseTime;
        public int purchaseState;
        public string purchaseToken;
    }
}
