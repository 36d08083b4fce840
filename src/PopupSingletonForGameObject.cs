/*
 * Keeps one instance per pop-up class, keyed by the class's simple name. Get creates it on first
 * use from the ResourceManager prefab of that name and parents it under this object; Show moves it
 * to the last sibling before showing, and currentPopup uses sibling order to find the topmost
 * active one. Hide, HideImmediately and IsShow only look at pop-ups already created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	public class PopupSingletonForGameObject<T, POPUP_TYPE_BASE> : SingletonForGameObject<PopupSingletonForGameObject<T, POPUP_TYPE_BASE>> where POPUP_TYPE_BASE : AbstractPopup, new()
	{
		public Dictionary<string, POPUP_TYPE_BASE> popups
		{
			get { return dicPopups; }
		}

		/// <summary>
		/// Returns the active pop-up with the highest sibling index, or null when none is active;
		/// since Show makes its pop-up the last sibling, this is the latest shown one that is still
		/// active.
		/// </summary>
		public POPUP_TYPE_BASE currentPopup
		{
			get
			{
				Dictionary<string, POPUP_TYPE_BASE>.Enumerator enumerator = dicPopups.GetEnumerator();
				POPUP_TYPE_BASE popup = null;

				while (enumerator.MoveNext())
				{
					if (popup == null)
					{
						if (enumerator.Current.Value.gameObject.activeSelf == true)
							popup = enumerator.Current.Value;
					}
					else if (enumerator.Current.Value.gameObject.activeSelf == true)
					{
						if (enumerator.Current.Value.transform.GetSiblingIndex() > popup.transform.GetSiblingIndex())
							popup = enumerator.Current.Value;
					}
				}

				return popup;
			}
		}

		public delegate void DelegatePopup(POPUP_TYPE_BASE popup_);

		Dictionary<string, POPUP_TYPE_BASE> dicPopups = new Dictionary<string, POPUP_TYPE_BASE>();

		public void Create<POPUP_TYPE>() where POPUP_TYPE : POPUP_TYPE_BASE, new()
		{
			Get<POPUP_TYPE>();
		}

		public void PreloadAsync<POPUP_TYPE>() where POPUP_TYPE : POPUP_TYPE_BASE, new()
		{
			// Creating and hiding at once loads the pop-up now without showing it.
			POPUP_TYPE_BASE popup = Get<POPUP_TYPE>();
			popup.HideImmediately();
		}

		public POPUP_TYPE Show<POPUP_TYPE>() where POPUP_TYPE : POPUP_TYPE_BASE, new()
		{
			var popup = Get<POPUP_TYPE>();

			popup.transform.SetAsLastSibling();

			popup.Show();

			return popup;
		}

		public void SetAsLastSibling<POPUP_TYPE>() where POPUP_TYPE : POPUP_TYPE_BASE, new()
		{
			POPUP_TYPE_BASE popup = Get<POPUP_TYPE>();

			if (popup != null)
			{
				popup.SetAsLastSibling();
			}
		}

		public void Hide<POPUP_TYPE>()
		{
			string strClass = typeof(POPUP_TYPE).Name;
			Hide(strClass);
		}

		void Hide(string strClass_)
		{
			POPUP_TYPE_BASE popup;

			// Hide is skipped for a pop-up that was never created or is not active in the
			// hierarchy.
			if (dicPopups.TryGetValue(strClass_, out popup) && popup.gameObject.activeInHierarchy == true)
			{
				popup.Hide();
			}
		}

		public void HideImmediately<POPUP_TYPE>()
		{
			string strClass = typeof(POPUP_TYPE).Name;

			POPUP_TYPE_BASE popup;

			if (dicPopups.TryGetValue(strClass, out popup) && popup.gameObject.activeInHierarchy == true)
			{
				popup.HideImmediately();
			}
		}

		public bool IsShow<POPUP_TYPE>()
		{
			string strClass = typeof(POPUP_TYPE).Name;

			POPUP_TYPE_BASE popup;

			if (dicPopups.TryGetValue(strClass, out popup))
			{
				return popup.gameObject.activeInHierarchy;
			}

			return false;
		}

		public bool IsShow(string strClass_)
		{
			POPUP_TYPE_BASE popup;

			if (dicPopups.TryGetValue(strClass_, out popup))
			{
				return popup.gameObject.activeInHierarchy;
			}

			return false;
		}

		public POPUP_TYPE Get<POPUP_TYPE>() where POPUP_TYPE : POPUP_TYPE_BASE, new()
		{
			string strClass = typeof(POPUP_TYPE).Name;

			POPUP_TYPE_BASE popup;

			if (dicPopups.TryGetValue(strClass, out popup) == false)
			{
				if (dicPopups.ContainsKey(strClass) == false)
				{
					// Example: Get<PopupCommon>() looks up "PopupCommon" in ResourceManager,
					// clones that prefab and takes its PopupCommon component by name.
					var obj = ResourceManager.Instance.Get(strClass);

					var position = obj.transform.localPosition;

					obj = Instantiate<GameObject>(obj);
					popup = obj.GetComponent(strClass) as POPUP_TYPE_BASE;
					popup.assetName = strClass;

					obj.transform.SetParent(transform);

					// The clone keeps the prefab's local x and y but sits at z 0 with unit scale
					// under this manager.
					position.z = 0;

					obj.transform.localPosition = position;
					obj.transform.localScale = Vector3.one;

					dicPopups.Add(strClass, popup);
				}
				else
				{
					popup = dicPopups[strClass];
				}
			}

			return popup as POPUP_TYPE;
		}

		public void HideAll()
		{
			Dictionary<string, POPUP_TYPE_BASE>.Enumerator enumerator = dicPopups.GetEnumerator();

			// Active pop-ups are gathered first and hidden afterwards, so the dictionary is not
			// enumerated while they hide.
			List<POPUP_TYPE_BASE> list = new List<POPUP_TYPE_BASE>();

			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.gameObject.activeSelf)
					list.Add(enumerator.Current.Value);
			}

			for (int i = 0; i < list.Count; ++i)
			{
				list[i].HideImmediately();
			}

			list.Clear();
			list = null;
		}

		public void Remove(string strKey_)
		{
			if (string.IsNullOrEmpty(strKey_))
				return;

			// Only forgets the entry; the next Get for that name instantiates a new copy.
			dicPopups.Remove(strKey_);
		}
		
	}
}
