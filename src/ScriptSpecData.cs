/*
 * Turns the script table into per-episode dialogue lists. ScriptSpecData parses and caches one
 * EpisodeScript per episode on demand. Each EpisodeScript files its ScriptInfo entries by the last
 * two digits of their range value into start, end and per-furniture groups. ParseData preloads
 * only the episode the user's lobbyEpisode points to.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class EpisodeScript
    {
        int _episodeID;
        public string episodeTitle = string.Empty;
        public List<ScriptInfo> startScriptList;
        public List<ScriptInfo> endScriptList;
        Dictionary<int, List<ScriptInfo>> _furnitureScriptDic = new Dictionary<int, List<ScriptInfo>>();

        public EpisodeScript()
        {
        }

        public void ParseData(int episodeID_)
        {
            // startScriptList and endScriptList are replaced on each call, while the furniture
            // dictionary is created once with the object.
            List<Table_scriptRow> list = SingletonForGameObject<TableManager>.Instance.Getscript().GetAllScriptByEpisode(episodeID_);
            startScriptList = new List<ScriptInfo>();
            endScriptList = new List<ScriptInfo>();
            _episodeID = episodeID_;
            int count = list.Count;
            for(int i = 0; i < count; i++)
            {
                ScriptInfo info = new ScriptInfo();
                info.ParseAllScript(list[i]);
                // Rows are bucketed by the last two digits of range: 0 goes to the start list, 99
                // to the end list, and any other value to the furniture group with that number.
                // For example, range 1203 is filed under furniture 3.
                int range = list[i].range % 100;
                switch (range)
                {
                    case 0:
                        // A range-0 row whose id ends in 00 is skipped and goes into no list.
                        if (info.id % 100 == 0)
                        {
                        }
                        else
                        {
                            this.startScriptList.Add(info);
                        }
                        break;
                    case 99:
                        this.endScriptList.Add(info);
                        break;
                    default:
                        if (!_furnitureScriptDic.ContainsKey(range))
                        {
                            _furnitureScriptDic[range] = new List<ScriptInfo>();
                        }
                        _furnitureScriptDic[range].Add(info);
                        break;
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a furniture number with no script rows.
        /// </summary>
        public List<ScriptInfo> GetFurnitureScript(int furnitureType_)
        {
            return _furnitureScriptDic[furnitureType_];
        }
    }

    public class ScriptInfo
    {
        public const string JENNIFER_001 = "char_jennifer_yellowdress";
        public const string JENNIFER_002 = "char_jennifer_blackleather";
        public const string JENNIFER_003 = "char_jennifer_western";
        public const string RICH_GUY_001 = "char_andy";
        public const string HEALTH_GUY_001 = "char_tony";
        public const string GUARD_GUY_001 = "char_rio";

        public int id;
        public int scripttype;
        public string actor;
        public string action;
        public string name;
        public string script;

        public ScriptInfo()
        {
        }

        public void ParseAllScript(Table_scriptRow row)
        {
            this.id = row.id;
            // This is the same two-digit bucket that EpisodeScript uses to file the entry.
            this.scripttype = row.range % 100;
            this.actor = row.actor;
            this.action = row.action;
            this.name = row.name;
            // Turns the two-character backslash-n escape stored in the table text into a real line
            // break.
            this.script = row.script_en.Replace("\\n", "\n");
        }
    }

    public class ScriptSpecData
    {
        Dictionary<int, EpisodeScript> _scriptDic;
        int _targetEpisode;

        public ScriptSpecData()
        {
            _scriptDic = new Dictionary<int, EpisodeScript>();
        }

        public void ParseData()
        {
            // Requires user data to be parsed first, because lobbyEpisode comes from it and is
            // clamped with max_episode from the option spec.
            this._targetEpisode = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.lobbyEpisode;
            ParseEpisode(this._targetEpisode);
        }

        /// <summary>
        /// The entry is added to the cache before parsing, so each episode is parsed at most once
        /// per ScriptSpecData.
        /// </summary>
        private EpisodeScript ParseEpisode(int episodeID_)
        {
            if (_scriptDic.ContainsKey(episodeID_))
            {
                return _scriptDic[episodeID_];
            }
            EpisodeScript episodeScript = new EpisodeScript();
            _scriptDic[episodeID_] = episodeScript;
            episodeScript.ParseData(episodeID_);
            return episodeScript;
        }

        public EpisodeScript GetEpisodeScript(int episodeID_)
        {
            return ParseEpisode(episodeID_);
        }
    }
}
