using System;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// Shown after the level's finale. Its button ends the level (onClose) and returns to the
	/// lobby as cleared.
	/// </summary>
	public class PopupGameClear : AbstractPopup
	{
		public Button btnOk;

		Action _onClose;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			btnOk.onClick.AddListener(OnClickOk);

			// Leaving the level goes only through the button.
			_bApplyAndroidBackButton = false;
		}

		public void Set(Action onClose_)
		{
			_onClose = onClose_;
		}

		void OnClickOk()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			Action onClose = _onClose;
			_onClose = null;

			Hide();

			if (onClose != null)
				onClose();

			SingletonForGameObject<Game>.Instance.OnClear();
		}
	}
}
