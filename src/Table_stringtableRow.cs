/*
 * One localized string row with Korean and English text. The constants are the ids of fixed rows
 * used for common messages, such as purchase and network errors.
 */
namespace DorteRia{
	[System.Serializable]
	public class Table_stringtableRow{

		public int id;
		public string Korean;
		public string English;


		public const int OK = 1;
		public const int CANCEL = 2;
		public const int RETRY = 3;
		public const int PURCHASE_NOT_AVAILABLE = 120000;
		public const int PURCHASE_NOT_INITIALIZE = 120001;
		public const int PURCHASE_EXCEPTION = 120002;
		public const int PURCHASE_UPLOADED_INCORRECT = 120003;
		public const int PURCHASE_BILLING_DISABLED = 120004;
		public const int PURCHASE_NO_PRODUCT = 120005;
		public const int PURCHASE_RETRY_AGAIN = 120006;
		public const int PURCHASE_RETRY_COMPLETE = 120007;
		public const int PURCHASE_DUPLICATION_TRANSACTION = 120008;
		public const int PURCHASE_LOGIN_AT_DEVICE = 120009;
		public const int PURCHASE_CANCEL = 120010;
		public const int NETWORK_ERROR = 130000;

		/// <summary>
		/// Returns the field for LocalizationManager's current language. Any language other than
		/// Korean or English logs an error and returns an empty string.
		/// </summary>
		public string GetLocalString()
		{
			switch(Singleton<LocalizationManager>.Instance.GetCurrentLanguage())
			{
			case UnityEngine.SystemLanguage.Korean:
				return this.Korean;
			case UnityEngine.SystemLanguage.English:
				return this.English;
			}

			Debug.LogError("언어에 맞는 스트링 테이블이 없습니다");
			return string.Empty;
		}
	}
}
