/*
 * A furniture shop icon in the trailer: it shows a table row's name, price and type marker, and
 * forwards taps to callbacks supplied by its owner. The first tap on selectBtn plays the expand
 * animation and reports furnitureIdx through _onClick. A tap while selected, or on infoBtn, checks
 * coins against the price and either calls _onBuy, or plays the lock animation, then shrinks and
 * calls _onRelease. Start attaches the button listeners and Destroy removes them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace DorteRia
{

	public class SelectIcon : MonoBehaviour
	{
		/// <summary>
		/// Caches the transform on first access.
		/// </summary>
		public Transform trans
		{
			get
			{
				if (_transform == null) { _transform = gameObject.transform; }
				return _transform;
			}
		}

		public Button selectBtn;    // 선택창 전체
		public Button infoBtn;  // 선택했을 때 등장하는 가격창

		public Text tfName;
		public Text tfPrice;
		public GameObject[] typeList;

		[HideInInspector]
		public Image typeIcon;
		[HideInInspector]
		public SelectIconType type;
		[HideInInspector]
		public int furnitureIdx;
		public int episodeID;
		public bool isUse;

		System.Action<int> _onClick;    // Select Mode에 진입했을 경우, Select Icon을 선택했을 때
		System.Action<int> _onBuy;      // Select Mode에 진입했을 경우, Select Mode에서 가격창을 클릭 시
		System.Action _onRelease;             // 상점 아이콘을 선택해 들어온 상태인데, 다른 걸 누르려고 할 때

		bool _isSelected;
		Table_furnitureRow _info;
		Animator _animator;


		/// <summary>
		/// True from ShowLockedIcon until ShrinkIcon; both button handlers return early while it is
		/// set.
		/// </summary>
		bool _onProcess;
		Transform _transform;

		//============================
		//  Unity 스크립트 이벤트
		//============================
		void Start()
		{
			_isSelected = false;
			_animator = gameObject.GetComponent<Animator>();
			_onProcess = false;

			ShowExpandedIcon(_isSelected);
			selectBtn.onClick.AddListener(OnBtnIcon);
			infoBtn.onClick.AddListener(OnBtnInfo);
		}

		public void Destroy()
		{
			selectBtn.onClick.RemoveListener(OnBtnIcon);
			infoBtn.onClick.RemoveListener(OnBtnInfo);
		}

		#region Custom Function

		//============================
		//  Logic
		//============================

		/// <param name="info_"></param>
		/// <param name="onClick_">스크롤 바 버튼을 클릭했을 때</param>
		/// <param name="onBuy_">팝업창이 열린 상태에서, 구입버튼을 클릭했을 때</param>
		/// <param name="onRelease_">스크롤 바 버튼을 클릭한 상태의 상태로, 다른 걸 누르려고 할 때</param>
		public void SetData(Table_furnitureRow info_, Action<int> onClick_, Action<int> onBuy_, Action onRelease_)
		{
			_onClick = onClick_;
			_onBuy = onBuy_;
			_onRelease = onRelease_;

			_info = info_;
			type = (SelectIconType)info_.type;

			furnitureIdx = info_.furnitureID;

			episodeID = info_.episode;
			tfName.text = info_.name;
			tfPrice.text = info_.price.ToString();

			// Type values start at 1, so entry i is active only when type equals i+1. For example,
			// type 2 turns on typeList[1]; type 0 or a type above the array length turns all
			// entries off.
			int max = typeList.Length;
			for (int i = 0; i < max; i++)
			{
				if (type == (SelectIconType)(i + 1))
				{
					typeList[i].SetActive(true);
				}
                else
                {
					typeList[i].SetActive(false);
                }
			}
		}

		//============================
		//  버튼 관련
		//============================

		void OnBtnIcon()
		{
			if (_onProcess) { return; }

			// Reports the first input only while the event manager has no first click yet and the
			// user is new.
			if (!SingletonForGameObject<AppEventManager>.Instance.hasFirstClick && SingletonForGameObject<AppEventManager>.Instance.isNewMember)
				SingletonForGameObject<AppEventManager>.Instance.UserFirstInput("SelectIcon");

			if (_isSelected)
			{
				OnBtnInfo();    // 가격창 클릭한 것과 같은 효과
			}
			else
			{
				// Normalized time 0 restarts the expand clip. _isSelected is not set here;
				// Trailer's OnClickForInfo, passed as _onClick, calls ShowExpandedIcon(true).
				_animator.Play("IC_EXPAND", 0, 0);
				SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
				if (_onClick != null) { _onClick(furnitureIdx); }
			}
		}

		void OnBtnInfo()
		{
			if (_onProcess) { return; }

			// A coin count equal to the price is enough; only a strictly lower count locks the
			// icon.
			if (SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.coin < _info.price)
			{
				ShowLockedIcon();
				SingletonForGameObject<LobbyUIManager>.Instance.ShowGuidePlayTutorial("Clear this level to earn coins!", true);
				return;
			}

			if (_onBuy != null)
			{
				SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
				_onBuy(furnitureIdx);
			}
		}

		//============================

		/// <param name="isShow_"></param>
		public void ShowExpandedIcon(bool isShow_)
		{
			// Keeps _isSelected and the price button in step; collapsing also restarts the idle
			// animation.
			_isSelected = isShow_;
			infoBtn.gameObject.SetActive(isShow_);

			if (!isShow_)
			{
				PlayAniFromRandomFrame();
			}
		}


		public void ShowLockedIcon()
		{
			_onProcess = true;
			// OnLockComplete is passed as the completion callback, so the shrink and release wait
			// for the lock clip to finish.
			AnimationPlayer.PlayMecanim(_animator, "IC_LOCK", OnLockComplete);
		}

		void OnLockComplete()
		{
			ShrinkIcon();

			if (_onRelease != null)
			{
				_onRelease();
			}
		}

		public void ShrinkIcon()
		{
			AnimationPlayer.PlayMecanim(_animator, "IC_SHRINK");
			// Clearing _onProcess here re-enables both buttons after a lock sequence.
			_onProcess = false;

			_isSelected = false;
			infoBtn.gameObject.SetActive(false);

		}

		public void PlayAniFromRandomFrame()
		{
			// Range(0, 100) on integers gives 0..99, so the idle clip starts at normalized time
			// 0.00 to 0.99, which offsets icons from one another.
			float randomFrame = UnityEngine.Random.Range(0, 100) * 0.01f;

			// This can run before Start (for example from Trailer.OnResetPool), so the animator
			// may not be fetched yet.
			if (_animator == null)
			{
				_animator = gameObject.GetComponent<Animator>();
			}

			_animator.Play("IC_IDLE", 0, randomFrame);
		}

		#endregion
	}
}
