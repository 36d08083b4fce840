using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// Shown after giving up on a level: retry starts the level again, close returns to the
	/// lobby as failed.
	/// </summary>
	public class PopupGameFail : AbstractPopup
	{
		public Button btnRetry;
		public Button btnClose;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			btnRetry.onClick.AddListener(OnClickRetry);
			btnClose.onClick.AddListener(OnClickClose);

			// Leaving the popup goes only through its two buttons.
			_bApplyAndroidBackButton = false;
		}

		public override void Show()
		{
			base.Show();

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_ingame_level_fail");
		}

		void OnClickRetry()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			Hide();

			SingletonForGameObject<Game>.Instance.OnRetry();
		}

		void OnClickClose()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			Hide();

			SingletonForGameObject<Game>.Instance.OnFail();
		}
	}
}
