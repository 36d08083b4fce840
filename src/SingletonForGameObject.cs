using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The Instance getter creates an empty GameObject when none exists, so prefab-assigned fields
	/// would be null on that instance.
	/// </summary>
	public class SingletonForGameObject<T> : MonoBehaviour where T : SingletonForGameObject<T>
	{
		public static T singletonInstance;

		public static T Instance
		{
			get
			{
				if (singletonInstance != null)
				{
					return singletonInstance;
				}

				GameObject obj = new GameObject();

				singletonInstance = obj.AddComponent<T>();

				return singletonInstance;
			}

			private set
			{
			}
		}

		private void Awake()
		{
			// A later duplicate does not register and does not run DorteRiaAwake.
			if (singletonInstance == null)
			{
				singletonInstance = this as T;

				singletonInstance.DorteRiaAwake();
			}
		}

		protected virtual void DorteRiaAwake()
		{
		}

		protected virtual void Term()
		{
		}

		public void Release()
		{
			if (singletonInstance != null)
			{
				singletonInstance.Term();

				Destroy(singletonInstance.gameObject);
				singletonInstance = null;
			}
		}

		/// <summary>
		/// Only the registered instance calls Release; a destroyed duplicate leaves it alone.
		/// </summary>
		private void OnDestroy()
		{
			if (singletonInstance == this)
				Release();
		}
	}
}
