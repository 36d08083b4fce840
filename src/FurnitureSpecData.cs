/*
 * Groups all furniture table rows into one EpisodeFurniture per episode, numbered 1 to
 * max_episode, and answers per-episode furniture queries. Requires the option spec to be parsed
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class FurnitureSpecData
    {
        Dictionary<int, EpisodeFurniture> _episodeDic;

        public FurnitureSpecData()
        {
            _episodeDic = new Dictionary<int, EpisodeFurniture>();
        }

        public void ParseData()
        {
            int count = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode;
            for (int i = 0; i < count; i++)
            {
                // Episodes are keyed from 1. A row whose episode falls outside 1..max_episode
                // throws KeyNotFoundException when it is routed below.
                _episodeDic[i + 1] = new EpisodeFurniture();
            }
            List<Table_furnitureRow> list = SingletonForGameObject<TableManager>.Instance.Getfurniture().listfurnitureRow;
            int length = list.Count;
            for(int i = 0; i < length; i++)
            {
                Table_furnitureRow row = list[i];
                row.SetFurnitureID();
                _episodeDic[row.episode].ParseRowData(row);
            }
        }

        public EpisodeFurniture GetEpisodeFurniture(int episodeID_)
        {
            // Throws KeyNotFoundException for an episode id that has no entry.
            return _episodeDic[episodeID_];
        }

        public bool CheckPaintType(int episodeID_, int furnitureID_)
        {
            return (_episodeDic[episodeID_].GetFurnitureIconType(furnitureID_) == SelectIconType.PAINT) ? true : false;
        }
    }
}
