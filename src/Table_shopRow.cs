/*
 * One shop product; the int price fields are string table ids, and GetPriceCash reads the Android
 * reference, so Table_shop.SetReference must run first.
 */
using System;
namespace DorteRia
{
	[Serializable]
	public class Table_shopRow 
	{
		public int id; // 키 
		public int price_cash_aos; // 값 
		public Table_stringtableRow price_cash_aos_ref; // 값 
		public int price_cash_ios; // 값 
		public Table_stringtableRow price_cash_ios_ref; // 값 


		public const int PRODUCT_1			= 2001;
		public const int PRODUCT_2			= 2002;
		public const int PRODUCT_3			= 2003;
		public const int PRODUCT_4			= 2004;
		public const int PRODUCT_5			= 2005;



		
		public Table_shopRow() 
		{ 
		}

		public string GetPriceCash () { return price_cash_aos_ref.GetLocalString(); }


	}
}
