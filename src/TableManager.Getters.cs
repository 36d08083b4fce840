/*
 * Read access to the five tables loaded by LoadAllData, and isLoadComplete, which is set only when
 * a completion delegate was given.
 */
namespace DorteRia
{
	public partial class TableManager : SingletonForGameObject<TableManager>
	{
		public Table_config Getconfig()
		{
			return config;
		}

		public Table_furniture Getfurniture()
		{
			return furniture;
		}

		public Table_script Getscript()
		{
			return script;
		}

		public Table_shop Getshop()
		{
			return shop;
		}

		public Table_stringtable Getstringtable()
		{
			return stringtable;
		}

		public bool isLoadComplete
		{
			get{return _bLoadComplete;}
		}
	}
}
