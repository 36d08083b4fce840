/*
 * A serializable holder for one string array, option.
 */
namespace DorteRia
{
	[System.Serializable]
	public class ResSampleSpec
	{
		public string[] option;
	}
}
