/*
 * Loads the player's local profile from PlayerPrefs at start-up, creating and saving a default one
 * on first run, and then loads the lobby episode's furniture record. BasicUserData holds coins,
 * the level number and the episode number. Each of its mutators writes the whole object back as
 * JSON under "LocalUser" at once. Limits such as max_level and max_episode come from the option
 * spec through DataManager, so the option spec must be parsed before they are read.
 */
using UnityEngine;

namespace DorteRia
{
	[System.Serializable]
	public class UserData
	{
		private System.Action _onLoadComplete;
		bool _isInit;

		private BasicUserData _basicUserData;
        private TrailerUserData _trailerUserData;

		public UserData()
		{
		}

		/// <summary>
		/// Basic data must come first, because trailer parsing reads lobbyEpisode from it through
		/// DataManager.
		/// </summary>
		public void ParseData(System.Action onLoadComplete_)
		{
            this._onLoadComplete = onLoadComplete_;
            ParseBasicUserData();
            // The first OnLoadDoubleCheck only sets _isInit. The second, after trailer data,
            // invokes the callback, so on a fresh instance the callback fires once with both parts
            // loaded.
            OnLoadDoubleCheck();
            ParseTrailerUserData();
            OnLoadDoubleCheck();
        }

        private void ParseTrailerUserData()
        {
            this._trailerUserData = new TrailerUserData();
            this._trailerUserData.ParseData();
        }

        public TrailerUserData trailerUserData
        {
            get
            {
                return this._trailerUserData;
            }
        }

        private void ParseBasicUserData()
        {
            // A missing key means first run. The defaults are saved right away, so later reads
            // find the key.
            if (PlayerPrefsManager.HasKey("LocalUser"))
            {
                string jsonString = PlayerPrefsManager.GetString("LocalUser");
                this._basicUserData = JsonUtility.FromJson<BasicUserData>(jsonString);
            }
            else
            {
                _basicUserData = new BasicUserData();
                string jsonString = JsonUtility.ToJson(_basicUserData);
                PlayerPrefsManager.SetString("LocalUser", jsonString);
                PlayerPrefs.Save();
            }
        }

        public BasicUserData basicUserData
        {
            get
            {
                return this._basicUserData;
            }
        }

        void OnLoadDoubleCheck()
        {
            if (_isInit)
            {
                if (_onLoadComplete != null)
                {
                    _onLoadComplete();
                }
            }
            else
            {
                _isInit = true;
            }
        }
    }

    public class BasicUserData
    {
        public int coin;
        public bool hasSetName;
        public string uid = "LocalUser";
        public string name = "Jennifer";
        public int gid = 1;
        public int episodeID = 1;

        public BasicUserData()
        {
        }

        public void ParseData()
        {
        }

        private void SaveUserData()
        {
            string jsonString = JsonUtility.ToJson(this);
            PlayerPrefsManager.SetString("LocalUser", jsonString);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// episodeID is not capped here; lobbyEpisode clamps it when it is read.
        /// </summary>
        public void UpdateForEpisodeClear()
        {
            this.episodeID++;
            SaveUserData();
        }

        public void UpdateForLevelClear()
        {
            this.coin += SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.coin_reward_per_level_clear;
            // gid increments while it is at most max_level, so it can end at max_level + 1. For
            // example, with max_level 50, clearing at gid 50 sets gid to 51, and CheckPlayable
            // then returns false.
            if (gid <= SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
            {
                gid++;
            }
            SaveUserData();
        }

        public void SetGIDForDebugger(int value_)
        {
            this.gid = value_;
            SaveUserData();
        }

        public void UpdateForDebugger(int value_)
        {
            this.coin += value_;
            SaveUserData();
        }

        public void UpdateEpisodeForDebugger(int value_)
        {
            this.episodeID = value_;
            SaveUserData();
        }

        public void UpdateForBuyFurniture(int price)
        {
            this.coin -= price;
            SaveUserData();
        }

        public void UpdateForBuyExtraMove(int price = 300)
        {
            this.coin -= price;
            SaveUserData();
        }

        public void UpdateUserName(string name_)
        {
            this.name = name_;
            this.hasSetName = true;
            SaveUserData();
        }

        /// <summary>
        /// Compares with a fixed 90 rather than with any spec value.
        /// </summary>
        public bool CheckBuyable()
        {
            if (coin < 90)
            {
                return false;
            }
            return true;
        }

        public bool CheckPlayable()
        {
            if (this.gid > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true while episodeID has not passed max_episode. For example, with max_episode
        /// 5, episodeID 6 reads as lobbyEpisode 5, so this returns false.
        /// </summary>
        public bool CheckProceedEpisode()
        {
            return this.episodeID == this.lobbyEpisode;
        }

        public int lobbyEpisode
        {
            get
            {
                int current = this.episodeID;
                if (current > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
                {
                    current = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
                }
                return current;
            }
        }
    }
}
