namespace DorteRia
{
	/// <summary>
	/// Reply to ReqSample. Unlike ResPacketBase, result is a bool.
	/// </summary>
	[System.Serializable]
	public class ResSample
	{
		public bool result;
		public ResSampleSpec spec;
	}
}
