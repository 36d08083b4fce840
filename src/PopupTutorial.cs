using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// Tutorial shown at the start of some levels; Set picks the page, the button closes it.
	/// </summary>
	public class PopupTutorial : AbstractPopup
	{
		public Button btnClose;
		// One page per tutorial index (0..10, see IngameManager.GetTutorialIndex).
		public GameObject[] pages;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			btnClose.onClick.AddListener(OnClickClose);
		}

		public void Set(int tutorialIndex)
		{
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i].SetActive(i == tutorialIndex);
			}
		}

		void OnClickClose()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			Hide();
		}
	}
}
