/*
 * Recovers an in-app purchase that the store has charged but not yet delivered, in two stages.
 * Initialize takes the first pending receipt from BillingStore and maps its product id through
 * _arrInAppItem to a shop row. It then consumes the transaction, saves the receipt and shop id
 * under UID-scoped PlayerPrefs keys, and queues a notice. SendPurchaseDataToGameServer later posts
 * those saved values, and its coroutine clears them only when the server answers with a true
 * result, so a failed send can be retried from the saved data. PlayerPrefsManager.SetUID must be
 * called first, because every saved key is prefixed with the UID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace DorteRia
{
    /// <summary>
    /// Finishes a purchase the store still holds (paid but not consumed) and reports it to the
    /// game server. The flags shop_errMarket and shop_errServer are -999 when nothing is left.
    /// </summary>
    public class InAppPurchaser : SingletonForGameObject<InAppPurchaser>
    {
        public enum E_ProductIndex
        {
            PRODUCT_1 = 0,
            PRODUCT_2,
            PRODUCT_3,
            PRODUCT_4,
            PRODUCT_5,
        }

        /// <summary>
        /// Stored in both flags to mean nothing is outstanding; it is also the shop_id sent when no
        /// server flag was saved.
        /// </summary>
        private const int PURCHASE_ERROR_NONE = -999;
        /// <summary>
        /// Only a payload whose purchaseState equals 0 is treated as paid.
        /// </summary>
        private const int PURCHASE_STATE_PURCHASED = 0;
        private const string PURCHASE_RECEIPT = "shop_receipt";

        /// <summary>
        /// Maps each store product id to the local enum and to the Table_shopRow id that is later
        /// posted as shop_id.
        /// </summary>
        private static readonly InAppItem[] _arrInAppItem = new InAppItem[]
        {
            new InAppItem( "product_1", E_ProductIndex.PRODUCT_1, Table_shopRow.PRODUCT_1 ),
            new InAppItem( "product_2", E_ProductIndex.PRODUCT_2, Table_shopRow.PRODUCT_2 ),
            new InAppItem( "product_3", E_ProductIndex.PRODUCT_3, Table_shopRow.PRODUCT_3 ),
            new InAppItem( "product_4", E_ProductIndex.PRODUCT_4, Table_shopRow.PRODUCT_4 ),
            new InAppItem( "product_5", E_ProductIndex.PRODUCT_5, Table_shopRow.PRODUCT_5 ),
        };

        /// <summary>
        /// Drops the purchaser, so the next use starts with a new one.
        /// </summary>
        public static void Clear()
        {
            if( singletonInstance != null )
                singletonInstance.Release();
        }

        /// <summary>
        /// Asks the store for purchases it still holds; purchases are made one at a time, so there is
        /// at most one. A paid one is consumed, kept for the game server and its send is queued
        /// next; one that is not paid (or unknown) fails with its product id.
        /// </summary>
        public void Initialize( Action onSuccess_, Action<string> onFail_ )
        {
            List<string> listReceipt = BillingStore.GetPendingReceipts();
            if( listReceipt.Count > 0 )
            {
                // The receipt is JSON whose Payload field is itself a JSON string, so it is parsed
                // twice.
                PurchaseResult purchaseResult = JsonUtility.FromJson<PurchaseResult>( listReceipt[ 0 ] );
                PurchasePayloadJson payload = JsonUtility.FromJson<PurchasePayloadJson>( purchaseResult.Payload );
                InAppItem inAppItem = Array.Find( _arrInAppItem, item => item.productID == payload.productId );

                // The conditions are checked left to right, so Consume runs only for a known, paid
                // product. On any failure onFail_ gets the product id, and the market flag below
                // is left unchanged.
                if( inAppItem == null || payload.purchaseState != PURCHASE_STATE_PURCHASED || !BillingStore.Consume( purchaseResult.TransactionID ) )
                {
                    if( onFail_ != null )
                        onFail_( payload.productId );
                    return;
                }

                // Saved only after a successful consume, so the receipt survives a restart that
                // happens before the server send completes.
                PlayerPrefsManager.SetString( PURCHASE_RECEIPT, listReceipt[ 0 ] );
                PlayerPrefsManager.SetInt( PlayerPrefsManager.PURCHASE_ERROR_SERVER, inAppItem.nShopID );
                Singleton<SequenceNotice>.Instance.Insert( SequenceNotice.E_Type.REMAIN_TRANSACTION_ERROR_SERVER );
            }

            // Reached both when no receipt is pending and after a successful recovery.
            PlayerPrefsManager.SetInt( PlayerPrefsManager.PURCHASE_ERROR_MARKET, PURCHASE_ERROR_NONE );
            if( onSuccess_ != null )
                onSuccess_();
        }

        /// <summary>
        /// Sends the kept receipt to the game server. A true result clears the server flag; a
        /// failure keeps it for the next launch. Either way the notice sequence goes on.
        /// </summary>
        public void SendPurchaseDataToGameServer()
        {
            HTTPRequest request = new HTTPRequest( new Uri( NetworkManager.NETWORK_URL ) );
            request.MethodType = HTTPMethods.Post;
            request.AddField( "cmd", "purchase" );
            request.AddField( "shop_id", PlayerPrefsManager.GetInt( PlayerPrefsManager.PURCHASE_ERROR_SERVER, PURCHASE_ERROR_NONE ).ToString() );
            request.AddField( "receipt", PlayerPrefsManager.GetString( PURCHASE_RECEIPT, string.Empty ) );
            request.Send();

            StartCoroutine( WaitForPurchaseResponseCoroutine( request ) );
        }

        private IEnumerator WaitForPurchaseResponseCoroutine( HTTPRequest request_ )
        {
            // Yielding the BestHTTP request suspends the coroutine until the request finishes.
            yield return request_;

            // A missing response, an empty body or a false result keeps the saved receipt and
            // server flag for the next attempt.
            if( request_.Response != null && !string.IsNullOrEmpty( request_.Response.DataAsText ) )
            {
                ResSample data = JsonUtility.FromJson<ResSample>( request_.Response.DataAsText );
                if( data != null && data.result )
                {
                    PlayerPrefsManager.SetInt( PlayerPrefsManager.PURCHASE_ERROR_SERVER, PURCHASE_ERROR_NONE );
                    PlayerPrefsManager.DeleteKey( PURCHASE_RECEIPT );
                }
            }

            Singleton<SequenceNotice>.Instance.ShowBySequence();
        }
    }

    public class InAppItem
    {
        public string productID;
        public InAppPurchaser.E_ProductIndex eProductIndex;
        /// <summary>
        /// Posted to the server as shop_id and kept in the server flag until that post succeeds.
        /// </summary>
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
        public long purchaseTime;
        public int purchaseState;
        public string purchaseToken;
    }
}
