using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// The play popup opened by the lobby's play button. Play closes it and starts the level;
	/// X closes it.
	/// </summary>
	public class PopupGamePlay : AnimatorPopup
	{
		public Button playBtn;
		public Button closeBtn;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			playBtn.onClick.AddListener(OnBtnPlay);
			closeBtn.onClick.AddListener(OnBtnClose);
		}

		void OnBtnPlay()
		{
			// A second tap while the popup closes does nothing.
			if (IsHide()) return;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
			// The level starts once the popup is closed, so the popup's cover is gone before the
			// scene change shows its own.
			delegateOnHide = SingletonForGameObject<Lobby>.Instance.GameStart;
			Hide();
		}

		void OnBtnClose()
		{
			if (IsHide()) return;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
			Hide();
		}
	}
}
