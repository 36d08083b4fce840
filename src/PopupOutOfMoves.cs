using System;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// Shown when the moves run out. Give up ends the level (onGiveUp) and shows PopupGameFail;
	/// add moves counts the purchase and resumes play (onAddMoves).
	/// </summary>
	public class PopupOutOfMoves : AbstractPopup
	{
		public Button btnGiveUp;
		public Button btnAddMoves;

		Action _onGiveUp;
		Action _onAddMoves;

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			btnGiveUp.onClick.AddListener(OnClickGiveUp);
			btnAddMoves.onClick.AddListener(OnClickAddMoves);

			// The level waits for one of the two buttons, so the back key must not just close it.
			_bApplyAndroidBackButton = false;
		}

		public void Set(Action onGiveUp_, Action onAddMoves_)
		{
			_onGiveUp = onGiveUp_;
			_onAddMoves = onAddMoves_;
		}

		void OnClickGiveUp()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			Action onGiveUp = _onGiveUp;
			_onGiveUp = null;
			_onAddMoves = null;

			Hide();

			if (onGiveUp != null)
				onGiveUp();

			PopupManager.Instance.Show<PopupGameFail>();
		}

		void OnClickAddMoves()
		{
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			Action onAddMoves = _onAddMoves;
			_onGiveUp = null;
			_onAddMoves = null;

			// Reported with the level's clear or fail event, then reset by Game.
			AppEventUtil.OUTOFMOVE_CNT++;

			Hide();

			if (onAddMoves != null)
				onAddMoves();
		}
	}
}
