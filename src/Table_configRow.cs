/*
 * One config key/value pair; the constants are ids to look up, such as TARGET_FRAME, which is read
 * at startup for the frame rate.
 */
using System;
namespace DorteRia
{
	[Serializable]
	public class Table_configRow 
	{
		public int id; // 키 
		public int value; // 값 


		public const int TARGET_FRAME			= 1;
		public const int LOW_FRAME				= 2;
		public const int MAX_LEVEL				= 3;
		public const int MAX_EPISODE			= 4;
		public const int MAX_FURNITURE			= 5;
		public const int MAX_FUR_ICON			= 6;

		

		
		public Table_configRow() 
		{ 
		}



	}
}
