/*
 * Holds the shop rows, indexes them by id, and in SetReference links each row's Android and iOS
 * price ids to their string table rows.
 */
using System;
using System.Collections.Generic;

namespace DorteRia
{
	[Serializable]
	public class Table_shop : Table_Base
	{
		public List<Table_shopRow> listshopRow	= null;		// 엑셀 테이블
		public Dictionary<int, Table_shopRow> dicshopRow = null; // 매니져

		public Table_shop() { }
		public void Reflection()
		{
			dicshopRow = new Dictionary<int, Table_shopRow>();
			
			for (int i = 0; i < listshopRow.Count; ++i)
			{
				Table_shopRow _data = listshopRow[i];
				if (dicshopRow.ContainsKey(_data.id) == true)
				{
					Debug.LogError("[shopRow] class have same id = " + _data.id); 
					throw new Exception("[shopRow] class have same id = " + _data.id);
				}
				dicshopRow[_data.id] = _data;
			}
		}

		/// <summary>
		/// The string table must already be loaded in TableManager; each _ref field gets whatever
		/// GetstringtableRow returns for that id.
		/// </summary>
		public void SetReference() 
		{      
			for (int i = 0; i < listshopRow.Count; ++i)
			{
				Table_shopRow _data = listshopRow[i];
	
				_data.price_cash_aos_ref = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(_data.price_cash_aos); //  StringTableManager 참조 
				_data.price_cash_ios_ref = SingletonForGameObject<TableManager>.Instance.GetstringtableRow(_data.price_cash_ios); //  StringTableManager 참조 
			}
		}
	}
}
