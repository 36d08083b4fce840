/*
 * Keeps the player's furniture progress per episode and stores it in PlayerPrefs as JSON under
 * "Trailer_" plus the episode number. EpisodeTrailerUser is the saved record: a 32-bit mask of
 * opened furniture, per-furniture masks of owned types, the type each furniture currently has, and
 * whether the start and end scripts were passed. TrailerUserData caches records by episode,
 * loading a saved one or creating and saving a fresh one the first time an episode is requested.
 * Record mutators save straight away.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    [System.Serializable]
    public class EpisodeTrailerUser
    {
        public int episodeID;
        //furniture opened user's possession flag
        public uint nPossessionFurFlag;

        //every furniture's possession flag
        public List<int> possessionTypeList;

        //every furniture's current type
        public List<int> currentTypeList;

        public bool hasPassedStart;
        public bool hasPassedEnd;

        /// <summary>
        /// The lists get one zero per max_furniture, so furniture numbers run from 1 to that count.
        /// With the default of 20, index 19 is furniture 20.
        /// </summary>
        public void Initialize(int episodeID_)
        {
            this.episodeID = episodeID_;
            this.nPossessionFurFlag = 0;

            this.possessionTypeList = new List<int>();
            this.currentTypeList = new List<int>();

            this.hasPassedStart = false;
            this.hasPassedEnd = false;

            int length = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_furniture;
            for (int i = 0; i < length; i++)
            {
                this.possessionTypeList.Add(0);
                this.currentTypeList.Add(0);
            }
        }

        /// <summary>
        /// Passing false marks the end script as passed instead. Either way the record is saved at
        /// once.
        /// </summary>
        public void FinishScript(bool isStartScript)
        {
            if (isStartScript)
            {
                this.hasPassedStart = true;
            }
            else
            {
                this.hasPassedEnd = true;
            }
            SaveUserData();
        }

        public void UpdateOnFurnitureOpen(int furnitureID_, int furnitureType_)
        {
            // check the furniture is opened or not
            uint flag = (nPossessionFurFlag >> (furnitureID_ - 1)) % 2;

            // Bit furnitureID_ - 1 holds furniture furnitureID_. A furniture that is already open
            // returns here without recording the type.
            if (flag == 1) return;

            uint opener = 1;
            // Adding is the same as setting the bit here, because the bit was just found clear.
            // For example, furniture 3 adds 4 to the mask.
            uint increaser = opener << (furnitureID_ - 1);
            this.nPossessionFurFlag += increaser;

            UpdateOnFurniturePurchase(furnitureID_, furnitureType_);
            SaveUserData();
        }

        /// <summary>
        /// JsonUtility writes the public fields, so the whole record, lists included, replaces what
        /// was stored under its episode key.
        /// </summary>
        private void SaveUserData()
        {
            string jsonString = JsonUtility.ToJson(this);
            PlayerPrefsManager.SetString("Trailer_"+episodeID, jsonString);
            PlayerPrefs.Save();
        }

        private void UpdateOnFurniturePurchase(int furnitureID_, int furnitureType_)
        {
            // Type numbers start at 1. For example, type 3 on furniture 5 adds 4 to
            // possessionTypeList[4] and sets 3 as that furniture's current type.
            int purchasedType = (1 << (furnitureType_ - 1));
            this.possessionTypeList[furnitureID_ - 1] += purchasedType;
            this.currentTypeList[furnitureID_ - 1] = furnitureType_;
        }

        /// <summary>
        /// Valid for furniture 1 to 32, the width of the mask.
        /// </summary>
        public bool isOpenedFurniture(int furnitureID_)
        {
            // check the furniture is opened or not
            uint flag = (nPossessionFurFlag >> (furnitureID_ - 1)) % 2;

            return flag == 1;
        }

        public void SetCurrentType(int furnitureID_, int furnitureType_)
        {
            currentTypeList[furnitureID_ - 1] = furnitureType_;
        }

        public int GetCurrentType(int furnitureID_)
        {
            return currentTypeList[furnitureID_ - 1];
        }

        /// <summary>
        /// For example, mask 5 (binary 101) gives [1, 3].
        /// </summary>
        public List<int> GetOpenedFurnitureList()
        {
            List<int> openedList = new List<int>();
            uint initNum = nPossessionFurFlag;
            uint temp = nPossessionFurFlag;
            uint flag;
            int index = 0;
            // temp is refreshed before testing, so the loop stops one step after the highest set
            // bit, or after the 32nd; zero flags give an empty list.
            while(temp > 0 && index < 32)
            {
                temp = initNum >> index;
                flag = temp % 2;
                if (flag == 1)
                {
                    openedList.Add(index + 1);
                }
                index++;
            }
            return openedList;
        }

        /// <summary>
        /// Uses the same walk as GetOpenedFurnitureList but counts instead of listing, so mask 5
        /// gives 2.
        /// </summary>
        public int GetOpenedFurnitureNum()
        {
            uint initNum = nPossessionFurFlag;
            uint temp = nPossessionFurFlag;
            uint flag;
            int index = 0;
            int totalOpened = 0;
            while (temp > 0 && index < 32)
            {
                temp = initNum >> index;
                flag = temp % 2;
                if (flag == 1)
                {
                    totalOpened += 1;
                }
                index++;
            }
            return totalOpened;
        }

        /// <summary>
        /// Checks only furniture 1 up to the episode's totalFurnitureNum from the furniture spec.
        /// Once temp, the mask shifted by the previous index, reaches zero, every later number is
        /// taken as locked without testing its bit. For example, mask 5 with 4 furniture gives [2,
        /// 4].
        /// </summary>
        public List<int> GetLockedFurnitureList()
        {
            int total = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(this.episodeID).totalFurnitureNum;
            List<int> lockedList = new List<int>(total);
            uint initNum = nPossessionFurFlag;
            uint temp = nPossessionFurFlag;
            for(int i = 0; i < total; i++)
            {
                if (temp == 0)
                {
                    lockedList.Add(i+1);
                    continue;
                }

                temp = initNum >> i;
                uint bit = (initNum >> i) % 2;
                if (bit == 0)
                {
                    lockedList.Add(i + 1);
                }
                else
                {
                    continue;
                }
            }
            return lockedList;
        }

        /// <summary>
        /// Decodes the furniture's owned-type mask into type numbers counted from 1. For example, 6
        /// (binary 110) gives [2, 3], and 0 gives an empty list.
        /// </summary>
        public List<int> GetPossessionList(int furnitureID_)
        {
            List<int> typeList = new List<int>();
            int initTypeValue = possessionTypeList[furnitureID_ - 1];
            int temp = initTypeValue;
            int index = 0;
            while (temp > 0)
            {
                temp = initTypeValue >> index;
                if (temp % 2 == 1)
                {
                    typeList.Add(index + 1);
                }
                index++;
            }
            return typeList;
        }
    }


    /// <summary>
    /// Holds EpisodeTrailerUser records by episode number for the session.
    /// </summary>
    public class TrailerUserData
    {
        Dictionary<int, EpisodeTrailerUser> _episodeDic;

        public TrailerUserData()
        {
            _episodeDic = new Dictionary<int, EpisodeTrailerUser>();
        }

        /// <summary>
        /// Loads or creates the record for the lobby episode only; other episodes load through
        /// GetEpisodeTrailer. Requires basic user data and the option spec, since lobbyEpisode and
        /// Initialize read from them.
        /// </summary>
        public void ParseData()
        {
            int lobbyEpisodeID = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.lobbyEpisode;

            if (PlayerPrefsManager.HasKey("Trailer_" + lobbyEpisodeID))
            {
                _episodeDic[lobbyEpisodeID] = JsonUtility.FromJson<EpisodeTrailerUser>(PlayerPrefsManager.GetString("Trailer_" + lobbyEpisodeID));
            }
            else
            {
                EpisodeTrailerUser user = new EpisodeTrailerUser();
                user.Initialize(lobbyEpisodeID);
                _episodeDic[lobbyEpisodeID] = user;
                string jsonString = JsonUtility.ToJson(user);
                PlayerPrefsManager.SetString("Trailer_" + lobbyEpisodeID, jsonString);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// An episode not yet cached is read from its saved record; one never saved gets a fresh
        /// record that is also saved.
        /// </summary>
        public EpisodeTrailerUser GetEpisodeTrailer(int episodeID_)
        {
            if (_episodeDic.ContainsKey(episodeID_))
            {
                return _episodeDic[episodeID_];
            }

            if (PlayerPrefsManager.HasKey("Trailer_" + episodeID_))
            {
                _episodeDic[episodeID_] = JsonUtility.FromJson<EpisodeTrailerUser>(PlayerPrefsManager.GetString("Trailer_" + episodeID_));
                return _episodeDic[episodeID_];
            }

            EpisodeTrailerUser user = new EpisodeTrailerUser();
            user.Initialize(episodeID_);
            _episodeDic[episodeID_] = user;
            string jsonString = JsonUtility.ToJson(user);
            PlayerPrefsManager.SetString("Trailer_" + episodeID_, jsonString);
            PlayerPrefs.Save();

            return _episodeDic[episodeID_];
        }

        public void UpdateOnFurnitureOpen(int episodeID_, int furnitureID_, int furnitureType_)
        {
            // An episode not loaded into the cache is left alone.
            if (!_episodeDic.ContainsKey(episodeID_) || _episodeDic[episodeID_] == null) return;

            // The record also saves itself inside its own UpdateOnFurnitureOpen.
            _episodeDic[episodeID_].UpdateOnFurnitureOpen(furnitureID_, furnitureType_);
            string jsonString = JsonUtility.ToJson(_episodeDic[episodeID_]);
            PlayerPrefsManager.SetString("Trailer_"+episodeID_, jsonString);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// An episode that is not in the cache counts as not opened, rather than being loaded.
        /// </summary>
        public bool isOpenedFurniture(int episodeID_, int furnitureID_)
        {
            if (!_episodeDic.ContainsKey(episodeID_) || _episodeDic[episodeID_] == null) return false;
            return _episodeDic[episodeID_].isOpenedFurniture(furnitureID_);
        }

        /// <summary>
        /// Returns 0 whatever the arguments.
        /// </summary>
        public int GetCurrentFurnitureType(int furnitureID_, int furnitureType_)
        {
            return 0;
        }
    }
}
