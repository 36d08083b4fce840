using System;
namespace DorteRia
{
	[Serializable]
	public class Table_scriptRow 
	{
		public int id; // 키 
		public int range; // 값 
		public string actor; // 값 
		public string action; // 값 
		public string name; // 값 
		public string script_en; // 값 

		

		
		public Table_scriptRow() 
		{ 
		}



	}
}
