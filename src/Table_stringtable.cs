/*
 * Holds string table rows read from JSON, and its Reflection method indexes them by id for
 * TableManager's lookups.
 */
namespace DorteRia{
	[System.Serializable]
	public class Table_stringtable : Table_Base
	{
		/// <summary>
		/// JsonUtility fills only this list, not the dictionary, which is why Reflection builds the
		/// index.
		/// </summary>
		public System.Collections.Generic.List<Table_stringtableRow> liststringtableRow; 			// array
		public System.Collections.Generic.Dictionary<int ,Table_stringtableRow> dicstringtableRow;		// dictionary

		public Table_stringtable()
		{
		}
	
		public void Reflection()
		{
			// The dictionary is rebuilt from scratch on each call.
			dicstringtableRow = new System.Collections.Generic.Dictionary<int, Table_stringtableRow>();

			for(int i=0;i<this.liststringtableRow.Count;++i)
			{
				var info = this.liststringtableRow[i];

				// A duplicate id logs and throws, which stops TableManager.LoadAllData partway
				// through.
				if(dicstringtableRow.ContainsKey(info.id))
				{
					Debug.LogError("[stringtableRow] class have same id = " + info.id);
					throw new System.Exception("[stringtableRow] class have same id = " + info.id);
				}
				// Dictionary
				dicstringtableRow[info.id] = info;
			}
		}

		public void SetReference()
		{
		}
	}
}
