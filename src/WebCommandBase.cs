/*
 * Wraps one web request. WebCommandBase holds the URL, request text and response text.
 * WebCommand<RES_PACKET> adds JSON packing of the request, parsing of the response into
 * RES_PACKET, and delivery to a callback. The factory methods set the request, the callback and a
 * URL, either NetworkManagerOLD.URL plus a sub-path or its map tool URL. SetResponseStringData
 * parses right away, so Complete sees the parsed response.
 */
using UnityEngine;

namespace DorteRia
{
	public class WebCommandBase {
		public string URL;
		public string RequestString;
		public string ResponseStringData;
		public void SetResponseStringData( string data ) {
			ResponseStringData = data;
			UnPack();
		}
		public virtual void Pack() {

		}
		public virtual void UnPack() {
		}
		public virtual void Complete() {
		}
	}

	public class WebCommand<RES_PACKET> : WebCommandBase where RES_PACKET : ResPacketBase
	{
		public delegate void NetReqCompleteHandler(RES_PACKET res);

		public NetReqCompleteHandler OnComplete;
		public ReqPacketBase req;
		public ResPacketBase res;

		public static WebCommand<RES_PACKET> MakeCommand(string subUrl, ReqPacketBase req, NetReqCompleteHandler callback) 
		{
			return new WebCommand<RES_PACKET>{req = req, OnComplete = callback}.MakeParam(SingletonForGameObject<NetworkManagerOLD>.Instance.URL + subUrl);
		}

		public static WebCommand<RES_PACKET> MakeCommandForMaptool(ReqPacketBase req, NetReqCompleteHandler callback) 
		{
			return new WebCommand<RES_PACKET>{req = req, OnComplete = callback}.MakeParam(SingletonForGameObject<NetworkManagerOLD>.Instance.MapToolURL);
		}

		public WebCommand<RES_PACKET> MakeParam(string url) 
		{
			this.URL = url;
			return this;
		}

		public override void Pack() {
			// Serialization errors are swallowed, and RequestString keeps its previous value.
			try {
				this.RequestString = UnityEngine.JsonUtility.ToJson(req);
			}
			catch (System.Exception) {
			}
		}

		public override void UnPack() {
			try {
				System.Object obj = null;
				// Trim strips whitespace around the body. On a parse exception, res keeps its
				// previous value, which is null for a new command.
				obj = UnityEngine.JsonUtility.FromJson<RES_PACKET>(this.ResponseStringData.Trim());

				if(obj!=null)
				{
					res = (RES_PACKET)obj;
				}
			}
			catch (System.Exception) {
			}
		}

		public override void Complete() {
			if(OnComplete == null )
				return;

			// Unity overrides Equals, so a destroyed UnityEngine.Object target compares equal to
			// null and its callback is skipped.
			if(OnComplete.Target != null && OnComplete.Target.Equals(null))
				return; //delegate메소드의 target이 null일 경우 처리하지 않음.

			// An error response stops the network with the error code, and the callback is not
			// called. A null res still reaches the callback as null.
			if (res != null && res.IsError())
			{
				SingletonForGameObject<NetworkManagerOLD>.Instance.StopNetwork(string.Format("Network Error, error code : {0}", res.error));
				return;
			}

			OnComplete((RES_PACKET)res);
		}

	}

}
