/*
 * Holds game-wide limits and rewards. ParseData overwrites four of these values from the config
 * table, while coin_reward_per_level_clear keeps its field value.
 */
using UnityEngine;

namespace DorteRia
{
    public class OptionSpecData
    {
        /// <summary>
        /// Both stay 0 until ParseData runs, and readers such as lobbyEpisode and CheckPlayable
        /// compare against them.
        /// </summary>
        public int max_level;
        public int max_episode;
        public int max_furniture = 20;
        public int max_furniture_icon_exposure = 4;
        public int coin_reward_per_level_clear = 90;

        public OptionSpecData()
        {
        }

        public void ParseData()
        {
            max_level = SingletonForGameObject<TableManager>.Instance.GetconfigRow(Table_configRow.MAX_LEVEL).value;
            max_episode = SingletonForGameObject<TableManager>.Instance.GetconfigRow(Table_configRow.MAX_EPISODE).value;
            max_furniture = SingletonForGameObject<TableManager>.Instance.GetconfigRow(Table_configRow.MAX_FURNITURE).value;
            max_furniture_icon_exposure = SingletonForGameObject<TableManager>.Instance.GetconfigRow(Table_configRow.MAX_FUR_ICON).value;
        }
    }
}
