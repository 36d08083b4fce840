/*
 * A serializable pair of uid and um_idx strings, with a fixed default instance.
 */
namespace DorteRia
{
	[System.Serializable]
	public struct PacketDefault
	{
		public string uid;
		public string um_idx;

		public PacketDefault(string uid_, string um_idx_ )
		{
			uid		= uid_;
			um_idx	= um_idx_;
		}

		public static PacketDefault GetDefaultValue()
		{
			return new PacketDefault( "1000000000000001", "96");
		}
	}
}
