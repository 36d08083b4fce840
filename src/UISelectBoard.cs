using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// The board for buying a piece of furniture: one button per variant (A, B, C) with its
	/// thumbnail. Choosing a variant previews it in the room; confirm buys it, cancel drops it.
	/// </summary>
	[System.Serializable]
	public class UISelectBoard : ISlideInAndOutable
	{
		public GameObject boardObj;				// the board that slides
		public Transform buttonRoot;			// variant buttons are made here
		public SelectButton prefabSelectButton;	// child 0 = selection mark
		public Button confirmBtn;
		public Button cancelBtn;

		// Every piece comes in the variants A, B and C (types 1 to 3).
		private const int VARIANT_COUNT = 3;
		private const float BUTTON_SPACE = 200f;

		private Transform _targetTransform;
		private Vector3 _homePosition = Utils.v3Zero;
		private SlideType _slideType;
		private int _gap;
		private bool _isVisible;
		private bool _isMoving;

		private ThumbnailFactory _thumbnailFactory;
		private List<SelectButton> _buttonList;
		private List<GameObject> _thumbnailList;

		private int _episodeID;
		private int _furnitureID;
		private int _currentType;

		public Transform targetTransform
		{
			get { return _targetTransform; }
		}

		public SlideType slideType
		{
			get { return _slideType; }
		}

		public Vector3 homePosition
		{
			get { return _homePosition; }
		}

		public int gap
		{
			get { return _gap; }
		}

		public bool isVisible
		{
			get { return _isVisible; }
			set { _isVisible = value; }
		}

		public bool isMoving
		{
			get { return _isMoving; }
			set { _isMoving = value; }
		}

		public void StartScene()
		{
			_targetTransform = boardObj.transform;
			_slideType = SlideType.DOWN;
			_gap = 400;
			_homePosition = boardObj.transform.localPosition;

			_isVisible = false;
			_isMoving = false;
			_buttonList = new List<SelectButton>();
			_thumbnailList = new List<GameObject>();

			_thumbnailFactory = boardObj.GetComponent<ThumbnailFactory>();
			if (_thumbnailFactory == null)
			{
				_thumbnailFactory = boardObj.AddComponent<ThumbnailFactory>();
			}

			confirmBtn.onClick.AddListener(OnBtnConfirm);
			cancelBtn.onClick.AddListener(OnBtnCancel);

			boardObj.SetActive(false);
		}

		/// <summary>
		/// Fills the buttons with the variants of furnitureID_ and previews the first one, so
		/// confirm always has a variant to buy.
		/// </summary>
		public void SetSelectMode(int furnitureID_)
		{
			_episodeID = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.lobbyEpisode;
			_furnitureID = furnitureID_;
			_currentType = 0;

			for (int i = 0; i < _thumbnailList.Count; i++)
			{
				if (_thumbnailList[i] != null) _thumbnailList[i].SetActive(false);
			}
			_thumbnailList.Clear();

			for (int i = 0; i < VARIANT_COUNT; i++)
			{
				SelectButton button = GetSelectButton(i);
				button.SetButton(_furnitureID, i + 1);
				_thumbnailList.Add(_thumbnailFactory.SetFurnitureThumbnail(_episodeID, _furnitureID, i + 1, button.transform));
			}

			SelectType(1);
		}

		/// <summary>
		/// Removes the buttons and their thumbnails, for the next episode's furniture.
		/// </summary>
		public void ClearSelectButton()
		{
			for (int i = 0; i < _buttonList.Count; i++)
			{
				Object.Destroy(_buttonList[i].gameObject);
			}
			_buttonList.Clear();
			_thumbnailList.Clear();
			_thumbnailFactory.ClearDic();

			_furnitureID = 0;
			_currentType = 0;
		}

		public void Show()
		{
			boardObj.SetActive(true);
		}

		public void OnSlideStart()
		{
		}

		public void OnSlideComplete()
		{
			isMoving = false;

			if (!isVisible)
			{
				boardObj.SetActive(false);
			}
		}

		SelectButton GetSelectButton(int index_)
		{
			if (index_ < _buttonList.Count)
			{
				return _buttonList[index_];
			}

			SelectButton button = Object.Instantiate(prefabSelectButton, Utils.v3Zero, Utils.defaultRotation);
			button.transform.SetParent(buttonRoot);
			button.transform.localScale = Utils.v3One;
			// Side by side, centred on buttonRoot.
			button.transform.localPosition = new Vector3((index_ - (VARIANT_COUNT - 1) * 0.5f) * BUTTON_SPACE, 0f, 0f);

			int type = index_ + 1;
			button.onClick.AddListener(() => OnBtnSelect(type));
			_buttonList.Add(button);

			return button;
		}

		void SelectType(int type_)
		{
			if (type_ == _currentType) return;

			_currentType = type_;
			for (int i = 0; i < _buttonList.Count; i++)
			{
				_buttonList[i].SetSelectMode(i + 1 == type_);
			}

			SingletonForGameObject<Lobby>.Instance.OnSelectFurniture(_furnitureID, type_);
		}

		//============================
		//  Button
		//============================

		// Buttons work only while the board stands shown.
		void OnBtnSelect(int type_)
		{
			if (!_isVisible || _isMoving) return;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
			SelectType(type_);
		}

		void OnBtnConfirm()
		{
			if (!_isVisible || _isMoving || _currentType == 0) return;

			SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(false, this);
			SingletonForGameObject<Lobby>.Instance.OnConfirmFurniture(_furnitureID);
			_currentType = 0;

			// The price is paid now; the hidden coin bar shows the rest when it slides back in.
			SingletonForGameObject<LobbyUIManager>.Instance.uiTopCoinBar.SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.coin);
		}

		void OnBtnCancel()
		{
			if (!_isVisible || _isMoving) return;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
			SingletonForGameObject<LobbyUIManager>.Instance.SetTweenVisible(false, this);
			SingletonForGameObject<Lobby>.Instance.OnCancelFurniture();
			_currentType = 0;
		}
	}
}
