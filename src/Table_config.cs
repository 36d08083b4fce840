/*
 * Holds the config rows as a loaded list; Reflection then indexes them by id in a dictionary for
 * lookups.
 */
using System;
using System.Collections.Generic;

namespace DorteRia
{
	[Serializable]
	public class Table_config : Table_Base
	{
		public List<Table_configRow> listconfigRow	= null;		// 엑셀 테이블
		public Dictionary<int, Table_configRow> dicconfigRow = null; // 매니져

		public Table_config() { }
		public void Reflection()
		{
			dicconfigRow = new Dictionary<int, Table_configRow>();
			
			for (int i = 0; i < listconfigRow.Count; ++i)
			{
				Table_configRow _data = listconfigRow[i];
				// A repeated id logs an error and throws, stopping at the first repeat, so two
				// rows never silently share one key.
				if (dicconfigRow.ContainsKey(_data.id) == true)
				{
					Debug.LogError("[configRow] class have same id = " + _data.id); 
					throw new Exception("[configRow] class have same id = " + _data.id);
				}
				dicconfigRow[_data.id] = _data;
			}
		}

		public void SetReference() 
		{      
		}
	}
}
