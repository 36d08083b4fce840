namespace DorteRia
{
	/// <summary>
	/// Sample request to the game server. A struct, so NetworkManager can keep it on disk with the
	/// binary formatter while offline.
	/// </summary>
	[System.Serializable]
	public struct ReqSample
	{
		public string id;
		public string cmd;
		public PacketDefault param;
	}
}
