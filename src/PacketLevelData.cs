/*
 * Defines the request and response shapes for loading level data, plus a sender. Request builds a
 * "load" command for a single level, with start and end both set to it. It sends the command to
 * NetworkManagerOLD's map tool URL, and the parsed ResPacketLevelData goes on to the caller's
 * callback.
 */
using System.Collections.Generic;

namespace DorteRia
{
	[System.Serializable]
	public class ReqPacketLevelData : ReqPacketBase
	{
		public string cmd;
		public PacketLevelDataParam param;
	}

	[System.Serializable]
	public class ResPacketLevelData : ResPacketBase
	{
		public PacketUserInfo user;
		public List<PacketGameInfo> game;
	}

	public class NetRequestLevelData
	{
		public static void Request(int level, WebCommand<ResPacketLevelData>.NetReqCompleteHandler callback)
		{
			ReqPacketLevelData req = new ReqPacketLevelData();
			req.cmd = "load";

			req.param = new PacketLevelDataParam();
			req.param.target = "1";
			req.param.start = level;
			req.param.end = level;

			// The lambda only forwards the response, so callback gets whatever WebCommand.Complete
			// passes on, and it is not called for an error response.
			SingletonForGameObject<NetworkManagerOLD>.Instance.StartNetwork( WebCommand<ResPacketLevelData>.MakeCommandForMaptool(req, (ResPacketLevelData res) => {
				        callback(res);
			}));
		}
	}

	[System.Serializable]
	public class PacketLevelDataParam
	{
		public string target;
		public int start;
		public int end;
	}

	[System.Serializable]
	public class PacketUserInfo
	{
		public string name;
	}

	/// <summary>
	/// JsonUtility matches fields by name, so these names must equal the keys in the response JSON.
	/// </summary>
	[System.Serializable]
	public class PacketGameInfo
	{
		public int gid;
		public int difficulty;
		public string clear_condition;
		public int items;
		public int boosters;
		public int move_cnt;
		public int powerup;
		public string  drop_data;
		public string board_data;
		public string system_data;
		public string mission_data;
	}
}
