/*
 * Drives one reusable message pop-up with a small and a large layout. Callers show it through
 * PopupManager, then call a Set overload, because Show clears every callback; Set records size,
 * button set and callbacks, SetPopup switches the layout roots and buttons, and SetPopupButtonText
 * fills the labels from the string table. Each button handler plays the button sound, hides the
 * pop-up and then runs its callback once. The private properties pick the small or large control
 * by _eSize, so the rest of the code never names a layout.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	public class PopupCommon : AbstractPopup
	{
		public enum E_Button
		{
			NONE = 0,
			OK,
			RETRY,
			CANCEL_OK,
			CANCEL_RETRY,
		};

		public enum E_Size
		{
			SMALL,
			LARGE,
		};

		public GameObject smallObject;
		public GameObject largeObject;

		public LocalizationText descText;

		public Button buttonSmallX;
		public Button buttonLargeX;

		public Button buttonSmallOne;
		public LocalizationText textSmallOne;

		public Button buttonSmallCancel;
		public LocalizationText textSmallCancel;
		public Button buttonSmallApply;
		public LocalizationText textSmallApply;

		public Button buttonLargeOne;
		public LocalizationText textLargeOne;

		public Button buttonLargeCancel;
		public LocalizationText textLargeCancel;
		public Button buttonLargeApply;
		public LocalizationText textLargeApply;

		/// <summary>
		/// Button set last passed to Set; SetPopup reads it, so it must be assigned before SetPopup
		/// runs.
		/// </summary>
		E_Button _eButtonCurrent = E_Button.NONE;
		E_Size _eSize;

		Action _onClose;
		Action _onOneButton;
		Action _onLeftButton;
		Action _onRightButton;

		/// <summary>
		/// Each of these getters returns the control of the layout named by _eSize, falling back to
		/// the small one.
		/// </summary>
		private Button buttonX
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return buttonSmallX;
					case E_Size.LARGE: return buttonLargeX;
				}

				return buttonSmallX;
			}
		}

		private Button buttonOne
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return buttonSmallOne;
					case E_Size.LARGE: return buttonLargeOne;
				}

				return buttonSmallOne;
			}
		}

		private Button buttonCancel
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return buttonSmallCancel;
					case E_Size.LARGE: return buttonLargeCancel;
				}

				return buttonSmallCancel;
			}
		}

		private Button buttonApply
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return buttonSmallApply;
					case E_Size.LARGE: return buttonLargeApply;
				}

				return buttonSmallApply;
			}
		}

		private Text textOne
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return textSmallOne;
					case E_Size.LARGE: return textLargeOne;
				}

				return textSmallOne;
			}
		}

		private Text textCancel
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return textSmallCancel;
					case E_Size.LARGE: return textLargeCancel;
				}

				return textSmallCancel;
			}
		}

		private Text textApply
		{
			get
			{
				switch (_eSize)
				{
					case E_Size.SMALL: return textSmallApply;
					case E_Size.LARGE: return textLargeApply;
				}

				return textSmallApply;
			}
		}

		protected override void DorteRiaAwake()
		{
			base.DorteRiaAwake();

			// Both X buttons go through Hide, so closing with X runs the close callback rather
			// than a button callback.
			buttonSmallX.onClick.AddListener(Hide);
			buttonLargeX.onClick.AddListener(Hide);

			buttonSmallOne.onClick.AddListener(OnOneButton);
			buttonSmallCancel.onClick.AddListener(OnLeftButton);
			buttonSmallApply.onClick.AddListener(OnRightButton);

			buttonLargeOne.onClick.AddListener(OnOneButton);
			buttonLargeCancel.onClick.AddListener(OnLeftButton);
			buttonLargeApply.onClick.AddListener(OnRightButton);

			destroyAfterUse = false;
		}

		public override void Show()
		{
			base.Show();

			// Callbacks from an earlier use are dropped here, which is why Set or SetType has to
			// come after Show.
			_onClose = null;
			_onOneButton = null;
			_onLeftButton = null;
			_onRightButton = null;
		}

		public PopupCommon Set(string strDesc_)
		{
			SetText(strDesc_);

			// Example: Set("text") gives a small pop-up with one OK button, no button callback and
			// no close callback.
			return Set(E_Size.SMALL, E_Button.OK, null, null);
		}

		public PopupCommon Set(E_Size eSize_, float fCloseTime_, Action delegateOnClose_)
		{
			// NONE hides every button, so this overload gives a timed notice that closes only by X
			// or the timer; button labels are left as they were.
			_eButtonCurrent = E_Button.NONE;

			_onClose = delegateOnClose_;

			_eSize = eSize_;

			SetPopup();

			// After fCloseTime_ seconds the coroutine calls Hide, which also runs the close
			// callback.
			StartCoroutine(DelayCloseCoroutine(fCloseTime_));

			return this;
		}

		public PopupCommon Set(E_Size eSize_, E_Button eButtonType_, Action delegateOnOneButton_, Action delegateOnClose_)
		{
			// The button set is stored before SetPopup so it shows the single-button row for OK or
			// RETRY.
			_eButtonCurrent = eButtonType_;

			_eSize = eSize_;

			_onOneButton = delegateOnOneButton_;
			_onClose = delegateOnClose_;
			
			SetPopup();

			SetPopupButtonText(eButtonType_);

			return this;
		}

		public PopupCommon Set(E_Size eSize_, E_Button eButtonType_, Action delegateOnLeftButton_, Action delegateOnRightButton_, Action delegateOnClose_)
		{
			// With CANCEL_OK or CANCEL_RETRY the left callback belongs to the cancel button and
			// the right one to the apply button; _onOneButton is left unchanged.
			_eButtonCurrent = eButtonType_;

			_onLeftButton = delegateOnLeftButton_;
			_onRightButton = delegateOnRightButton_;

			_eSize = eSize_;
			_onClose = delegateOnClose_;

			SetPopup();

			SetPopupButtonText(eButtonType_);

			return this;
		}

		public PopupCommon SetText(string str_)
		{
			descText.text = str_;

			return this;
		}

		IEnumerator DelayCloseCoroutine(float fTime_)
		{
			yield return YieldInstructionCache.WaitForSeconds(fTime_);

			Hide();
		}

		void OnOneButton()
		{
			// The pop-up is hidden before the callback runs, so the callback can show another
			// pop-up, including this one again. The callback is cleared before it runs, so it fires
			// only once per Set and a callback it sets stays.
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			PopupManager.Instance.HideImmediately<PopupCommon>();

			if (_onOneButton != null)
			{
				Action onOneButton = _onOneButton;
				_onOneButton = null;
				onOneButton();
			}
		}

		/// <summary>
		/// This is used by both X buttons and the auto-close timer. The close callback is cleared
		/// and then runs once.
		/// </summary>
		public override void Hide()
		{			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			base.HideImmediately();

			if (_onClose != null)
			{
				Action onClose = _onClose;
				_onClose = null;
				onClose();
			}
		}

		/// <summary>
		/// Cancel button handler, in the same order as OnOneButton: sound, hide, then the left
		/// callback once.
		/// </summary>
		void OnLeftButton()
		{			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			PopupManager.Instance.HideImmediately<PopupCommon>();

			if (_onLeftButton != null)
			{
				Action onLeftButton = _onLeftButton;
				_onLeftButton = null;
				onLeftButton();
			}
		}

		/// <summary>
		/// Apply button handler, in the same order, running the right callback.
		/// </summary>
		void OnRightButton()
		{			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("button");

			PopupManager.Instance.HideImmediately<PopupCommon>();

			if (_onRightButton != null)
			{
				Action onRightButton = _onRightButton;
				_onRightButton = null;
				onRightButton();
			}
		}

		/// <summary>
		/// Both size branches enable one layout root, disable the other, then show buttons by
		/// _eButtonCurrent: none for NONE, the single button for OK and RETRY, cancel plus apply
		/// for the two CANCEL values.
		/// </summary>
		void SetPopup()
		{
			switch (_eSize)
			{
				case E_Size.SMALL:
					{
						smallObject.SetActive(true);
						largeObject.SetActive(false);

						switch (_eButtonCurrent)
						{ 
							case E_Button.NONE:
								{
									buttonOne.gameObject.SetActive(false);
									buttonCancel.gameObject.SetActive(false);
									buttonApply.gameObject.SetActive(false);
								}
								break;
							case E_Button.OK:
							case E_Button.RETRY:
								{
									buttonOne.gameObject.SetActive(true);
									buttonCancel.gameObject.SetActive(false);
									buttonApply.gameObject.SetActive(false);
								}
								break;
							case E_Button.CANCEL_OK:
							case E_Button.CANCEL_RETRY:
								{
									buttonOne.gameObject.SetActive(false);
									buttonCancel.gameObject.SetActive(true);
									buttonApply.gameObject.SetActive(true);


								}
								break;
						}
					}

					break;

				case E_Size.LARGE:
					{
						smallObject.SetActive(false);
						largeObject.SetActive(true);

						switch (_eButtonCurrent)
						{
							case E_Button.NONE:
								{
									buttonOne.gameObject.SetActive(false);
									buttonCancel.gameObject.SetActive(false);
									buttonApply.gameObject.SetActive(false);
								}
								break;
							case E_Button.OK:
							case E_Button.RETRY:
								{
									buttonOne.gameObject.SetActive(true);
									buttonCancel.gameObject.SetActive(false);
									buttonApply.gameObject.SetActive(false);
								}
								break;
							case E_Button.CANCEL_OK:
							case E_Button.CANCEL_RETRY:
								{
									buttonOne.gameObject.SetActive(false);
									buttonCancel.gameObject.SetActive(true);
									buttonApply.gameObject.SetActive(true);
								}
								break;
						}
					}

					break;
			}
		}

		void SetPopupButtonText(E_Button eButtonType_)
		{
			// Labels come from string table rows: row 1 for OK, row 3 for RETRY and row 2 for
			// every cancel label, so OK and the apply label of CANCEL_OK share row 1. NONE changes
			// no label.
			switch (eButtonType_)
			{
				case E_Button.OK:
				{											
						textOne.text = TableManager.Instance.GetstringtableRow(1).GetLocalString();
					}
					break;

				case E_Button.RETRY:
					{
						textOne.text =TableManager.Instance.GetstringtableRow(3).GetLocalString();
					}
					break;

				case E_Button.CANCEL_OK:	
				{
						textCancel.text = TableManager.Instance.GetstringtableRow(2).GetLocalString();
						textApply.text = TableManager.Instance.GetstringtableRow(1).GetLocalString();
					}
					break;

				case E_Button.CANCEL_RETRY:
				{
						textCancel.text = TableManager.Instance.GetstringtableRow(2).GetLocalString();
						textApply.text = TableManager.Instance.GetstringtableRow(3).GetLocalString();
					}
					break;
			}
		}

		/// <summary>
		/// The SetType overloads only replace the text and callbacks; size, button set and labels
		/// stay as the last Set left them.
		/// </summary>
		public void SetType(string strText_)
		{
			SetText(strText_);
		}

		public void SetType(string strText_, Action onOkButton_, Action onCloseButton_)
		{
			SetText(strText_);

			// The OK callback goes to the apply (right) button and the close callback to the
			// cancel (left) button.
			_onRightButton = onOkButton_;
			_onLeftButton = onCloseButton_;
		}

		public void SetType(string strText_, Action onOneButton_)
		{
			SetText(strText_);

			_onOneButton = onOneButton_;
		}
    }
}
