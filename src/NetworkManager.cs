/*
 * Sends JSON request structs to the game server over BestHTTP as POST form fields, in two modes.
 * SendAndWaitPacket shows a network cover, waits for the response on a coroutine and hands the
 * response text to a per-request parser, which calls the success or fail delegate; transport
 * failures show an error popup instead. SendPacket first saves the packet through
 * LocalPacketManager and sends it only when the network is verified, and the saved copy is deleted
 * after the send completes. HTTPRequest objects are recycled between an in-use list and an
 * available list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System;
using BestHTTP;

namespace DorteRia
{
    public class NetworkManager : Singleton<NetworkManager>
    {
        #region delegate on receive
        public delegate void DelegateOnSuccess();
        public delegate void DelegateOnFail();
        /// <summary>
        /// Parser for one response type: it receives the raw response text plus the caller's
        /// delegates and decides which of them to run.
        /// </summary>
        private delegate void DelegateOnReceive( string strData_, DelegateOnSuccess onSuccess_, DelegateOnFail onFail_ );
        #endregion delegate on receive
        /// <summary>
        /// Each request built by SendPacketToServer reads this at send time, so a change affects
        /// only later requests.
        /// </summary>
        public static string NETWORK_URL = "https://dev1.server.example/ppr_server/api.php"; // setting: the host points it at the game server
        private const float TIME_DELAY = 0.5f;
        private const int STRING_ID_NETWORK_ERROR = 130000;
        private List<HTTPRequest> _listAvailableRequest = new List<HTTPRequest>();
        private List<HTTPRequest> _listUseRequest = new List<HTTPRequest>();
        /// <summary>
        /// Used only to turn the counter into a distinct cover key; MIN and MAX span the whole int
        /// range so any counter value converts.
        /// </summary>
        private enum E_Network { MIN = int.MinValue, MAX = int.MaxValue };
        /// <summary>
        /// Starts at int.MinValue and rises by one for each waited request, so each concurrent wait
        /// gets its own cover key: the first uses int.MinValue, the second int.MinValue + 1.
        /// </summary>
        private int _nNetworkLoading = int.MinValue;
        #region private method
        private void SendPacket<T>( T data_ ) where T : struct
        {
            // The packet is saved before any send so it survives a failed or skipped send; the
            // returned path lets the response coroutine delete it afterwards.
            string strPath = LocalPacketManager.Instance.Write( data_ );
            // When the network is not verified, nothing is sent now and the saved copy stays in
            // place.
            if( IRVManager.Instance.currentNetStatus == InternetReachabilityVerifier.Status.NetVerified )
            {
                string strData = JsonUtility.ToJson( data_ );
                SendLocalPacket( strPath, strData );
            }
        }

        private void SendAndWaitPacket<T>( T data_, DelegateOnReceive onReceive_, DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null ) where T : struct
        {
            string strData = JsonUtility.ToJson( data_ );
            HTTPRequest request = SendPacketToServer( strData );
            // The key is read before the increment, so the coroutine hides exactly the cover that
            // this call showed.
            E_Network eNetwork = ( E_Network )_nNetworkLoading;
            CoverManager.Instance.ShowDelay( eNetwork, true, TIME_DELAY );
            ++_nNetworkLoading;
            // The coroutine runs on DorteRiaDK's instance rather than on this object.
            DorteRiaDK.Instance.StartCoroutine( WaitForResponseCoroutine( request, eNetwork, onReceive_, onSuccess_, onFail_ ) );
        }

        private HTTPRequest SendPacketToServer( string strData_ )
        {
            HTTPRequest request = GetHttpRequest( NETWORK_URL );

            // The JSON is read back as a map; each top-level entry becomes one form field (a nested
            // struct such as param goes as its JSON text), and null values are left out.
            Dictionary<string, object> dicData = JsonReader.Deserialize<Dictionary<string, object>>( strData_ );
            var fieldEnumerator = dicData.GetEnumerator();
            while( fieldEnumerator.MoveNext() )
            {
                if( fieldEnumerator.Current.Value == null )
                    continue;

                request.AddField( fieldEnumerator.Current.Key, fieldEnumerator.Current.Value as string ?? JsonWriter.Serialize( fieldEnumerator.Current.Value ) );
            }

            request.Send();
            return request;
        }

        private IEnumerator WaitForResponseCoroutine( HTTPRequest request_, E_Network eNetwork_, DelegateOnReceive onReceive_, DelegateOnSuccess onSuccess_, DelegateOnFail onFail_ )
        {
            // Yielding the request suspends the coroutine until BestHTTP finishes the request.
            yield return request_;

            // The cover is hidden and the request returned to the pool before the result is
            // examined, whatever the outcome.
            CoverManager.Instance.Hide( eNetwork_ );
            if( _listUseRequest.Contains( request_ ) )
                _listUseRequest.Remove( request_ );
            if( !_listAvailableRequest.Contains( request_ ) )
                _listAvailableRequest.Add( request_ );

            //exception
            if( request_.State == HTTPRequestStates.ConnectionTimedOut ||
                request_.State == HTTPRequestStates.TimedOut ||
                request_.State == HTTPRequestStates.Aborted ||
                request_.State == HTTPRequestStates.Error )
            {
                // A failed state with an exception shows the error popup and stops; a failed state
                // without an exception falls through to the response checks below.
                if( request_.Exception != null )
                {
                    ExecuteError( request_ );
                    yield break ;
                }
            }

            // A missing response or an empty body also shows the error popup; onFail_ is not
            // called on these paths, because only the parser chooses between success and fail.
            if( request_.Response == null )
                ExecuteError( request_ );
            else if( string.IsNullOrEmpty( request_.Response.DataAsText ) )
                ExecuteError( request_ );
            else
                onReceive_( request_.Response.DataAsText, onSuccess_, onFail_ );      
        }
        /// <summary>
        /// The popup text is the request state, a newline, then the localised string from row
        /// STRING_ID_NETWORK_ERROR, e.g. "TimedOut" followed by a newline and that string.
        /// </summary>
        private void ExecuteError( HTTPRequest request_ )
        {
            string strErrorMessage = Utility.UseStringBuilder( "{0}\n{1}", request_.State, TableManager.Instance.GetstringtableRow( STRING_ID_NETWORK_ERROR ).GetLocalString() );
            PopupManager.Instance.Show<PopupCommon>().Set( strErrorMessage );
        }
        #region local save
        /// <summary>
        /// Public entry for sending a saved packet: the object is serialised with JsonUtility and
        /// passed on, and because strData is a string the call resolves to the private string
        /// overload rather than recursing.
        /// </summary>
        public void SendLocalPacket( string strPath_, object objData_ )
        {
            string strData = JsonUtility.ToJson( objData_ );
            SendLocalPacket( strPath_, strData );
        }

        private void SendLocalPacket( string strPath_, string strData_ )
        {
            HTTPRequest request = SendPacketToServer( strData_ );
            DorteRiaDK.Instance.StartCoroutine( WaitForResponseByLocalDataSaveCoroutine( request, strPath_ ) );
        }

        private IEnumerator WaitForResponseByLocalDataSaveCoroutine( HTTPRequest request_, string strPath_ )
        {
            yield return request_;

            if( _listUseRequest.Contains( request_ ) )
                _listUseRequest.Remove( request_ );
            if( !_listAvailableRequest.Contains( request_ ) )
                _listAvailableRequest.Add( request_ );

            // On any failed state the saved file is kept so it can be sent again; any other final
            // state deletes it.
            if( request_.State == HTTPRequestStates.ConnectionTimedOut ||
                request_.State == HTTPRequestStates.TimedOut ||
                request_.State == HTTPRequestStates.Aborted ||
                request_.State == HTTPRequestStates.Error )
            {
                yield break;
            }
            LocalPacketManager.Instance.Delete( strPath_ );
        }
        #endregion local save
        #region request
        /// <summary>
        /// Reused requests keep the header and POST method set when they were first created; the
        /// URI, the form fields and the redirect/download counters are reset.
        /// </summary>
        private HTTPRequest GetHttpRequest( string strURL_ )
        {
            HTTPRequest request = null;
            // Pooled requests are taken from the front of the available list.
            if( _listAvailableRequest.Count > 0 )
            {
                request = _listAvailableRequest[ 0 ];
                _listAvailableRequest.RemoveAt( 0 );
                request.Uri = new Uri( strURL_ );
                request.ClearForm();
            }
            else
            {
                request = new HTTPRequest( new Uri( strURL_ ) );
                request.SetHeader( "Content-Type", "application/json" );
                request.MethodType = HTTPMethods.Post;
            }
            // The request is tracked as in use until a response coroutine moves it back to the
            // available list.
            _listUseRequest.Add( request );
            request.IsRedirected = false;
            request.RedirectCount = 0;
            request.Downloaded = request.DownloadLength = 0;
            return request;
        }
        #endregion request
        #endregion private method
        #region sample data send
        public void WaitSample( DelegateOnSuccess onSuccess_ = null, DelegateOnFail onFail_ = null )
        {
            ReqSample rs = new ReqSample();
            rs.id = "0";
            rs.cmd = "gameInfo";
            rs.param = PacketDefault.GetDefaultValue();
            SendAndWaitPacket<ReqSample>( rs, OnWaitSample, onSuccess_, onFail_ );
        }
        private void OnWaitSample( string strData_, DelegateOnSuccess onSuccess_, DelegateOnFail onFail_ )
        {
            ResSample data = JsonUtility.FromJson<ResSample>( strData_ );
            // A result of true calls onSuccess_, otherwise onFail_; either delegate may be null.
            if( data.result )
            {
                int nLength = data.spec.option.Length;
                for( int n = 0; n < nLength; ++n )
                {

                }
                ExecuteOnSuccess( onSuccess_ );
            }
            else
            {
                ExecuteOnFail( onFail_ );
            }
        }

        private void ExecuteOnSuccess( DelegateOnSuccess onSuccess_ )
        {
            if( onSuccess_ != null )
                onSuccess_();
        }

        private void ExecuteOnFail( DelegateOnFail onFail_ )
        {
            if( onFail_ != null )
                onFail_();
        }

        public void SendSample()
        {
            ReqSample rs = new ReqSample();
            rs.id = "0";
            rs.cmd = "gameInfo";
            rs.param = PacketDefault.GetDefaultValue();
            // Fire-and-forget: the packet is saved locally first, with no cover and no response
            // parsing.
            SendPacket<ReqSample>( rs );
        }
        public void WaitCheckVersion()
        {
            ReqCheckVersion rcv = new ReqCheckVersion();
            rcv.device_id = Utility.GetDeviceID();
            rcv.device = "test_device";
            // Sent with no success or fail delegates.
            SendAndWaitPacket<ReqCheckVersion>( rcv, OnWaitCheckVersion, null, null );
        }
        private void OnWaitCheckVersion( string strData_, DelegateOnSuccess onSuccess_, DelegateOnFail onFail_ )
        {
        }
        #endregion sample data send
    }
}
