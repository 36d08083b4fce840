/*
 * Keeps the furniture rows as loaded and, in Reflection, builds a dictionary keyed by id.
 */
using System;
using System.Collections.Generic;

namespace DorteRia
{
	[Serializable]
	public class Table_furniture : Table_Base
	{
		public List<Table_furnitureRow> listfurnitureRow	= null;		// 엑셀 테이블
		public Dictionary<int, Table_furnitureRow> dicfurnitureRow = null; // 매니져

		public Table_furniture() { }
		public void Reflection()
		{
			dicfurnitureRow = new Dictionary<int, Table_furnitureRow>();
			
			for (int i = 0; i < listfurnitureRow.Count; ++i)
			{
				Table_furnitureRow _data = listfurnitureRow[i];
				// A duplicate id logs an error and throws at the first repeat; rows indexed before
				// it stay in the dictionary.
				if (dicfurnitureRow.ContainsKey(_data.id) == true)
				{
					Debug.LogError("[furnitureRow] class have same id = " + _data.id); 
					throw new Exception("[furnitureRow] class have same id = " + _data.id);
				}
				dicfurnitureRow[_data.id] = _data;
			}
		}

		public void SetReference() 
		{      
		}
	}
}
