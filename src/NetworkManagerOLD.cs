using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;

namespace DorteRia
{
	/// <summary>
	/// Runs WebCommands one at a time: Pack, post RequestString to the command's URL as the form
	/// field "data", then SetResponseStringData and Complete.
	/// </summary>
	public class NetworkManagerOLD : SingletonForGameObject<NetworkManagerOLD>
	{
		/// <summary>
		/// Defaults for URL and MapToolURL; a new instance takes them, so the host sets these.
		/// </summary>
		public static string DEFAULT_URL = "http://127.0.0.1:18080/";
		public static string DEFAULT_MAPTOOL_URL = "http://127.0.0.1:18080/maptool";

		public string URL = DEFAULT_URL;
		public string MapToolURL = DEFAULT_MAPTOOL_URL;

		private Queue<WebCommandBase> _queueCommand = new Queue<WebCommandBase>();
		private bool _bRunning = false;

		public void StartNetwork( WebCommandBase command ) {
			_queueCommand.Enqueue( command );
			if( !_bRunning )
				StartCoroutine( RunCommandCoroutine() );
		}

		/// <summary>
		/// Drops the commands still waiting and shows the message.
		/// </summary>
		public void StopNetwork( string message ) {
			_queueCommand.Clear();
			Debug.LogError( message );
			PopupManager.Instance.Show<PopupCommon>().Set( message );
		}

		private IEnumerator RunCommandCoroutine() {
			_bRunning = true;
			try
			{
				while( _queueCommand.Count > 0 )
				{
					WebCommandBase command = _queueCommand.Dequeue();
					command.Pack();

					HTTPRequest request = new HTTPRequest( new Uri( command.URL ) );
					request.MethodType = HTTPMethods.Post;
					request.AddField( "data", command.RequestString );
					request.Send();
					yield return request;

					// No reply at all stops the queue, as an error result does in Complete.
					if( request.Response == null || string.IsNullOrEmpty( request.Response.DataAsText ) )
					{
						StopNetwork( string.Format( "Network Error, state : {0}", request.State ) );
						yield break;
					}

					command.SetResponseStringData( request.Response.DataAsText );
					command.Complete();
				}
			}
			finally
			{
				_bRunning = false;
			}
		}
	}
}
