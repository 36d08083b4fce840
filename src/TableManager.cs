/*
 * Loads five JSON data tables from an asset bundle and looks up their rows by id. LoadAllData
 * parses each table with JsonUtility, then calls Reflection, SetReference and Init on all five in
 * that order, so each step has run on every table before the next step starts. The Get...Row
 * methods read from each table's dictionary and log a stack trace for a missing id. The GetAll
 * methods copy each table's list into a new array.
 */
using System.Diagnostics;

namespace DorteRia
{
	public partial class TableManager : SingletonForGameObject<TableManager>
	{
		/// <summary>
		/// A sentinel id. Looking it up logs nothing when it is missing, so callers can pass it to
		/// mean no row.
		/// </summary>
		public const int EMPTY = -999;
		
		public delegate void DelegateLoadComplete();
		public DelegateLoadComplete delegateLoadComplete;

		private Table_config config;
		private Table_furniture furniture;
		private Table_script script;
		private Table_shop shop;
		private Table_stringtable stringtable;
		
		private bool _bLoadComplete = false;
		
		protected override void DorteRiaAwake()
		{
		}
		
		public void LoadAllData(DelegateLoadComplete del)
		{
			// Once a load has completed, later calls return at once and their delegate is never
			// called.
			if(_bLoadComplete == true)
			{
				return;
			}
			
			delegateLoadComplete = del;
			this.config = LoadData<Table_config>();
			this.furniture = LoadData<Table_furniture>();
			this.script = LoadData<Table_script>();
			this.shop = LoadData<Table_shop>();
			this.stringtable = LoadData<Table_stringtable>();
			
			// If a table failed to load, LoadData returned null and this call throws
			// NullReferenceException, so the completion delegate is never reached.
			config.Reflection();
			furniture.Reflection();
			script.Reflection();
			shop.Reflection();
			stringtable.Reflection();

			config.SetReference();
			furniture.SetReference();
			script.SetReference();
			shop.SetReference();
			stringtable.SetReference();
			config.Init();
			furniture.Init();
			script.Init();
			shop.Init();
			stringtable.Init();
			OnComplete();

		}

		private T LoadData<T>()
		{
			string sFileName = typeof(T).Name;
			// The asset name is the type name with its prefix removed: Table_shop loads the asset
			// "shop".
			sFileName = sFileName.Replace("Table_","");
			var original_text = SingletonForGameObject<AssetBundleManager>.Instance.assetBundleLoaderJsonData.GetAssetFromAssetBundle<UnityEngine.TextAsset>(sFileName,true,false);
			T jsonObj = default(T);
			if( original_text!=null )
			{
				try
				{
					jsonObj = UnityEngine.JsonUtility.FromJson<T>( original_text.text);
				}
				catch
				{
					// A parse failure is only logged, and jsonObj stays default, which is null for
					// these table classes.
					Debug.LogError(sFileName + ".json  Parse error[http://www.jsoneditoronline.org/]");
				}
				// The text asset is unloaded whether or not parsing succeeded.
				UnityEngine.Resources.UnloadAsset(original_text);
			}
			else
			{
				Debug.LogError("txtJson is null");
				
			}
			return jsonObj;
		}
		private void OnComplete()
		{
			if(delegateLoadComplete != null)
			{
				// The flag is set only when a delegate exists. With a null del, the tables still
				// load, but isLoadComplete stays false and the next call loads them again.
				_bLoadComplete = true;
				delegateLoadComplete();
				delegateLoadComplete = null;
			}
		}

		public Table_configRow GetconfigRow(int id)
		{
			Table_configRow info = null;
			// TryGetValue leaves info null on a miss, so a missing id returns null.
			config.dicconfigRow.TryGetValue(id, out info);
			// && binds tighter than ||, so id 0 always logs, even when a row 0 exists. Any other
			// missing id logs too, except EMPTY.
			if(id==0 || info==null && id!=EMPTY)
			{
				StackTrace st = new StackTrace(true);
				Debug.LogError("Table_config is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}
			return info;
		}

		public Table_configRow[] GetAllconfigRow()
		{
			// ToArray makes a copy, so changing the array does not change the table's list, though
			// the row objects are shared.
			return config.listconfigRow.ToArray();
		}

		public Table_furnitureRow GetfurnitureRow(int id)
		{
			Table_furnitureRow info = null;
			furniture.dicfurnitureRow.TryGetValue(id, out info);
			if(id==0 || info==null && id!=EMPTY)
			{
				StackTrace st = new StackTrace(true);
				Debug.LogError("Table_furniture is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}
			return info;
		}

		public Table_furnitureRow[] GetAllfurnitureRow()
		{
			return furniture.listfurnitureRow.ToArray();
		}

		public Table_scriptRow GetscriptRow(int id)
		{
			Table_scriptRow info = null;
			script.dicscriptRow.TryGetValue(id, out info);
			if(id==0 || info==null && id!=EMPTY)
			{
				StackTrace st = new StackTrace(true);
				Debug.LogError("Table_script is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}
			return info;
		}

		public Table_scriptRow[] GetAllscriptRow()
		{
			return script.listscriptRow.ToArray();
		}

		public Table_shopRow GetshopRow(int id)
		{
			Table_shopRow info = null;
			shop.dicshopRow.TryGetValue(id, out info);
			if(id==0 || info==null && id!=EMPTY)
			{
				StackTrace st = new StackTrace(true);
				Debug.LogError("Table_shop is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}
			return info;
		}

		public Table_shopRow[] GetAllshopRow()
		{
			return shop.listshopRow.ToArray();
		}

		public Table_stringtableRow GetstringtableRow(int id)
		{
			Table_stringtableRow info = null;
			stringtable.dicstringtableRow.TryGetValue(id, out info);
			if(id==0 || info==null && id!=EMPTY)
			{
				StackTrace st = new StackTrace(true);
				Debug.LogError("Table_stringtable is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}
			return info;
		}

		public Table_stringtableRow[] GetAllstringtableRow()
		{
			return stringtable.liststringtableRow.ToArray();
		}
	}
}
