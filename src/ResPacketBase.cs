/*
 * Base response with a result string, where only exactly "true" means success, and an error code.
 */
namespace DorteRia
{
	[System.Serializable]
	public class ResPacketBase
	{
		public string result;
		public int error;		// error code
		public bool IsError() {
			if(string.Compare(result, ResultSuccess) == 0)
				return false;
			return true;
		}
		static readonly string ResultSuccess = "true";
	}
}
