/*
 * Drives the lobby play button: it shows the player's level, or "max" once gid exceeds the spec
 * max_level, opens the game-play popup when tapped, and shows a guide bubble above it. StartScene
 * must run first, because it records the home position, registers the click listener and fetches
 * the guide's CanvasGroup; EndScene removes the listeners. Slide callbacks hide the guide when a
 * slide starts and, after a slide ends with the button visible, show the message CheckNeedTutorial
 * picks. Guide fades run only when isBlinkInfo is true; otherwise the guide switches on or off at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DorteRia
{
	[System.Serializable]
	public class UIPlayButton : ISlideInAndOutable 
	{
		public Button playBtn;				//행성 모드 버튼
		public Text levelTxt; 				//레벨 표시
		public GameObject playGuide; 		// 행성 모드 가이드
		public Text guideTxt; 				// 행성모드 가이드 문구
		/// <summary>
		/// Seconds the guide stays fully shown before it fades out, used only when guideAutoHide is
		/// set.
		/// </summary>
		[HideInInspector] public float delay = 1f;
		[HideInInspector] public float playTime = 0.2f; //반짝 시간
		[HideInInspector] public bool guideAutoHide = false;

		private Transform _targetTransform;
		private Vector3 _homePosition = Utils.v3Zero;
		private SlideType _slideType;
		private int _gap;
		private bool _isVisible;
		private bool _isMoving;		

		private CanvasGroup _canvasGroup;
		private GameObject _parentObject;
		
		/// <summary>
		/// Last level passed to SetValue; it sets the label, the level-1 tutorial message and the
		/// blink check.
		/// </summary>
		private int _level;

		public Transform targetTransform
		{
			get{ return _targetTransform; }
			set{ _targetTransform = value; }
		}

		public SlideType slideType
		{
			get{ return _slideType; }
			set{ _slideType = value; }
		}

		public Vector3 homePosition
		{
			get{ return _homePosition; } 
			set{ _homePosition = value; }
		}

		public int gap
		{
			get{ return _gap; }
			set{ _gap = value; }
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

		/// <summary>
		/// The guide is hidden here before _canvasGroup is fetched, so that hide takes the instant
		/// path.
		/// </summary>
		public void StartScene(bool show = true)
		{
			_targetTransform = playBtn.transform;
			_slideType = SlideType.RIGHT;	
			_gap = 200;
			_homePosition = new Vector3();
			_homePosition.x = playBtn.transform.localPosition.x;
			_homePosition.y = playBtn.transform.localPosition.y;
			_homePosition.z = playBtn.transform.localPosition.z;

			_parentObject = _targetTransform.parent.gameObject;

			// The shown level is the user's gid.
			SetValue(SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid);
			Show(show);

			ShowPlayGuide(false,true);

			playBtn.onClick.AddListener(onBtnPlay);

			playGuide.SetActive(false);
			_canvasGroup = playGuide.GetComponent<CanvasGroup>();
		}

		public void EndScene()
		{
			playBtn.onClick.RemoveAllListeners();
		}


		public void OnSlideStart()
		{
			ShowPlayGuide(false, true);
		}

		public void OnSlideComplete()
		{
			isMoving = false;
			
			if(isVisible == true)
			{
				string message = CheckNeedTutorial();
				
				// An empty string means no message applies, so the guide stays hidden.
				if(!message.Equals(string.Empty))
				{
					// Auto-hide follows the blink check, so the level-1 message stays on screen
					// while messages for levels 2 to max_level fade out.
					SetGuideScript(message, isBlinkInfo());
					ShowPlayGuide(true,true);	
				}
			}
		}

		
		private void onBtnPlay()
		{
			// Taps are ignored while lobby input is disabled.
			if(Lobby.InputActive == false) return;
			
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");
			SingletonForGameObject<PopupSingletonForGameObject<PopupManager, AbstractPopup>>.Instance.Show<PopupGamePlay>();


			// The first input of a new member is reported only once.
			if (SingletonForGameObject<AppEventManager>.Instance.hasFirstClick == false && SingletonForGameObject<AppEventManager>.Instance.isNewMember == true)
			{
				SingletonForGameObject<AppEventManager>.Instance.UserFirstInput("PlayButton");
			}
		}

		public void SetValue(int level)
		{
			_level = level;

			// For level 5 the label reads "# 5".
			if(CheckPlayable())
				levelTxt.text = Utility.UseStringBuilder("{0} {1}" ,"#" ,_level.ToString());
			else
				levelTxt.text = "max";
		}

		public void Show() { Show(true); }

		public void Show(bool isShow_)
		{
			playBtn.gameObject.SetActive(isShow_);

			// Past max_level the InfiniteLevel child is switched on and the label reads "max",
			// whatever isShow_ is.
			if(CheckPlayable() == false)
			{
				playBtn.transform.Find("Button").transform.Find("InfiniteLevel").gameObject.SetActive(true);
				levelTxt.text = "max";
			}
		}

		public void SetGuideScript(string message_, bool isAutoHide_)
		{
			guideAutoHide = isAutoHide_;
			guideTxt.text = message_;
		}

		public void ShowPlayGuide(bool isShow_, bool hasAni_ = true)
		{
			if(isShow_)
			{
				GuideAppear(hasAni_);
			}
			else
			{
				GuideDisAppear(hasAni_);
			}
		}

		// 가이드 등장하기, ani = 등장 이펙트 출력에 대한 옵션
		private void GuideAppear(bool ani = true)
		{
			// A requested animation becomes instant unless the level passes the blink check.
			if(ani) ani = isBlinkInfo();

			if(ani && _canvasGroup != null)
			{
				playGuide.SetActive(true);
				_canvasGroup.alpha = 0;
				// Killing tweens targeted at playGuide also cancels a pending auto-hide call, so
				// an old fade-out can't cut into this fade-in.
				DOTween.Kill(playGuide);
				DOTween.To(()=> _canvasGroup.alpha, x=> _canvasGroup.alpha = x, 1, playTime).SetTarget(playGuide).OnComplete(
					() =>
					{ 
						if(guideAutoHide)
						{
							// The delay ignores time scale, and it targets playGuide so that
							// DOTween.Kill can cancel it.
							DOVirtual.DelayedCall(delay, ()=> GuideDisAppear(),true).SetTarget(playGuide);
						}
					});
			}
			else
			{
				_canvasGroup.alpha = 1;
				playGuide.SetActive(true);
			}
		}
		
		private void GuideDisAppear(bool ani = true)
		{
			if(ani) ani = isBlinkInfo();

			if(ani && _canvasGroup != null)
			{
				DOTween.Kill(playGuide);
				// Alpha is reset and the object turned off only once the fade finishes.
				DOTween.To(()=> _canvasGroup.alpha, x=> _canvasGroup.alpha = x, 0, playTime).SetTarget(playGuide).OnComplete(
					() =>
					{
						playGuide.SetActive(false);
						_canvasGroup.alpha = 0;
					});
			}
			else
				playGuide.SetActive(false);
		}	
		
		/// <summary>
		/// Checks run in priority order: an episode ahead of the lobby episode, then gid past
		/// max_level, then level 1.
		/// </summary>
		private string CheckNeedTutorial()
		{
			BasicUserData basicUserData_ = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			if (basicUserData_.episodeID > basicUserData_.lobbyEpisode)
			{
				return "New episodes are coming!";
			}

			if (basicUserData_.gid > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
			{
				return "New levels are coming!";
			}

			if (_level == 1)
			{
				return "Clear this level to earn coins!";
			}

			return string.Empty;
		}
		
		/// <summary>
		/// A gid equal to max_level is still playable; only a larger gid returns false.
		/// </summary>
		public bool CheckPlayable()
		{
			BasicUserData basicUserData_ = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;

			if (basicUserData_.gid > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
			{
				return false;
			}

			return true;
		}

		// 깜빡임
		private bool isBlinkInfo()
		{
			// With max_level 100, level 1 returns false, level 50 returns true and level 101
			// returns false.
			if(_level > 1 && _level <= SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_level)
				return true;
			else
				return false;
		}
	}

}
