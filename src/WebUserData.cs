/*
 * Extends UserData with plain get/set auto-properties and no logic of its own. JsonUtility
 * serializes fields rather than properties, so these values never reach its JSON.
 */
using UnityEngine;

namespace DorteRia
{
	[System.Serializable]
	public class WebUserData : UserData
	{
		public string uid
		{
			get; set;
		}

		public int gid
		{
			get; set;
		}

		public int maxGid
		{
			get; set;
		}

		public int carid
		{
			get; set;
		}

		public int carstep
		{
			get; set;
		}

		public int charid
		{
			get; set;
		}

		public int coin
		{
			get; set;
		}

		public string name
		{
			get; set;
		}

		public WebUserData()
		{
		}

		public void Reset()
		{
		}
	}
}
