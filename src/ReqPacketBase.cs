/*
 * Empty serializable base class for request packets passed to WebCommand.
 */
namespace DorteRia
{
	[System.Serializable]
	public class ReqPacketBase
	{

	}
}
