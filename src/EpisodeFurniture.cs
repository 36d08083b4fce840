/*
 * Holds one episode's furniture table rows, indexed two ways. A per-episode furniture number gives
 * price, spec and icon-type lookups, and a list ordered by each row's order value drives the icon
 * display. Rows arrive through ParseRowData during spec parsing, and the list is sorted lazily on
 * the first GetIconDisplayList call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    public class EpisodeFurniture
    {
        Dictionary<int, Table_furnitureRow> _furnitureDic;
        List<Table_furnitureRow> _furnitureList;

        bool _hasSorted;

        public EpisodeFurniture()
        {
            _furnitureDic = new Dictionary<int, Table_furnitureRow>();
            _furnitureList = new List<Table_furnitureRow>();
        }

        public void ParseRowData(Table_furnitureRow row)
        {
            // The key is the last two digits of the row id, so id 1203 gives 3. A repeated key
            // replaces the dictionary entry, while the list keeps both rows.
            int furnitureID = row.id % 100;
            _furnitureDic[furnitureID] = row;
            _furnitureList.Add(row);
        }

        /// <summary>
        /// These number lookups throw KeyNotFoundException for a number that was never parsed.
        /// </summary>
        public int GetFurniturePrice(int furnitureID_)
        {
            return (int)_furnitureDic[furnitureID_].price;
        }

        public Table_furnitureRow GetFurnitureSpecByFurnitureID(int furnitureID_)
        {
            return _furnitureDic[furnitureID_];
        }

        public SelectIconType GetFurnitureIconType(int furnitureID_)
        {
            return (SelectIconType)_furnitureDic[furnitureID_].type;
        }

        public int totalFurnitureNum
        {
            get
            {
                // Counts distinct keys, so rows that share a number count once.
                return _furnitureDic.Count;
            }
        }

        /// <summary>
        /// This is a linear scan that returns the first row with that order, or null if none has
        /// it.
        /// </summary>
        public Table_furnitureRow GetFurnitureByIconOrder(int order_)
        {
            int length = _furnitureList.Count;
            for (int i = 0; i < length; i++)
            {
                if (_furnitureList[i].order == order_)
                {
                    return _furnitureList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns rows whose furnitureID appears in locklist_, in order and capped at
        /// max_furniture_icon_exposure (4 unless config overrides). Rows added after the first call
        /// are not placed into the sorted order.
        /// </summary>
        public List<Table_furnitureRow> GetIconDisplayList(List<int> locklist_)
        {
            if (!_hasSorted)
            {
                _furnitureList.Sort((Table_furnitureRow a, Table_furnitureRow b) =>
                {
                    return a.order.CompareTo(b.order);
                });
                _hasSorted = true;
            }

            List<Table_furnitureRow> iconList = new List<Table_furnitureRow>();
            int length = _furnitureList.Count;
            int total = SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_furniture_icon_exposure;
            for (int i = 0; i < length; i++)
            {
                if (locklist_.IndexOf(_furnitureList[i].furnitureID) > -1)
                {
                    iconList.Add(_furnitureList[i]);
                }
                if (iconList.Count == total)
                {
                    break;
                }
            }
            return iconList;
        }
    }
}
