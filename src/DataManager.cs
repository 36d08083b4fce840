/*
 * Singleton that builds the spec and user data at start-up, hands out both, and loads a single
 * level's JSON from Resources by level number.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	public class DataManager : SingletonForGameObject<DataManager>
	{
		public UnityEngine.Events.UnityAction<BasicUserData> onDataReady;

		UserData _user;

		SpecData _spec;

		public DataManager()
		{
		}

		public void Init()
		{
			// Both fields are set before any parsing, because the parsers reach them back through
			// DataManager.Instance. The option spec is parsed first, since user parsing reads
			// max_episode and max_furniture from it. The rest of the spec is parsed after the
			// user, because the script specs need the user's lobbyEpisode.
			_spec = new SpecData();
			_user = new UserData();
			_spec.ParseOptionSpecData();
			_user.ParseData(ParseUserDataComplete);
			_spec.ParseData();

			onDataReady.Invoke(_user.basicUserData);
		}

		void ParseUserDataComplete()
		{
		}

		public UserData GetUserData()
		{
			return _user;
		}

		public SpecData GetSpecData()
		{
			return _spec;
		}

		/// <summary>
		/// If the asset is missing, this logs an error, passes null to onLoad and returns null.
		/// </summary>
		public ResPacketLevelData LoadLevelData( int gid, UnityEngine.Events.UnityAction<ResPacketLevelData> onLoad = null )
		{
			ResPacketLevelData resPacket = new ResPacketLevelData();

			TextAsset textAsset = Resources.Load<TextAsset>( "LevelJson/" + gid.ToString() );
			if( textAsset )
			{
                PacketGameInfo packetInfo = JsonUtility.FromJson<PacketGameInfo>(textAsset.text);
				resPacket.game = new List<PacketGameInfo>();
				resPacket.game.Add( packetInfo );

                if ( onLoad != null ) onLoad( resPacket );
				return resPacket;
			}
			else
			{
				Debug.LogError( "Cannot load game data!" );
				if( onLoad != null ) onLoad( null );
                return null;
			}
		}
	}
}
