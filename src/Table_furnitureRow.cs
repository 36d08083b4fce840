/*
 * One furniture row; furnitureID stays 0 until SetFurnitureID runs, which keeps the last two
 * digits of id, so 305 gives 5.
 */
using System;
namespace DorteRia
{
	[Serializable]
	public class Table_furnitureRow 
	{
		public int id; // 키 
		public int episode; // 값 
		public string name; // 값 
		public int type; // 값 
		public int order; // 값 
		public float price; // 값 

		public int furnitureID;

		

		
		public Table_furnitureRow() 
		{ 
		}
		public void SetFurnitureID()
		{
			furnitureID = id % 100;
		}



	}
}
