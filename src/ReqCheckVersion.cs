/*
 * A serializable pair of device strings: device_id and device.
 */
namespace DorteRia
{
	[System.Serializable]
	public struct ReqCheckVersion
	{
		public string device_id;
		public string device;
	}
}
