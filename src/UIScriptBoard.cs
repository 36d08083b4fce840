using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

namespace DorteRia
{
	/// <summary>
	/// The dialogue board: shows one ScriptInfo line at a time (speaker, name and text), and a tap
	/// on the board asks ScriptManager for the next step.
	/// </summary>
	[System.Serializable]
	public class UIScriptBoard : ISlideInAndOutable
	{
		public Button boardBtn;				// the board; a tap shows the next line
		public Text nameTxt;				// speaker's name
		public Text scriptTxt;				// the line
		public Transform characterRoot;		// where the speaking character stands
		public GameObject letterBox;		// letterbox of script mode (with a CanvasGroup)

		private const string PLAYER_NAME = "Jennifer";

		private Transform _targetTransform;
		private Vector3 _homePosition = Utils.v3Zero;
		private SlideType _slideType;
		private int _gap;
		private bool _isVisible;
		private bool _isMoving;

		private bool _isPlaying;
		private Tween _characterTween;

		// Characters made so far, by prefab name ("Jennifer", "Andy", ...).
		private Dictionary<string, SkeletonAnimation> _characterDic;
		private SkeletonAnimation _currentCharacter;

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

		/// <summary>
		/// Hands the board to ScriptManager; the board, the letterbox and the character stay off
		/// until a script plays.
		/// </summary>
		public void StartScene()
		{
			SingletonForGameObject<ScriptManager>.Instance.Initialize(this);

			_targetTransform = boardBtn.transform;
			_slideType = SlideType.DOWN;
			_gap = 400;
			_homePosition = boardBtn.transform.localPosition;

			_isVisible = false;
			_isMoving = false;
			_isPlaying = false;
			_characterDic = new Dictionary<string, SkeletonAnimation>();

			boardBtn.onClick.AddListener(OnBtnBoard);

			boardBtn.gameObject.SetActive(false);
			letterBox.SetActive(false);
			characterRoot.gameObject.SetActive(false);
		}

		public void Show()
		{
			boardBtn.gameObject.SetActive(true);
		}

		/// <summary>
		/// The first line is set while the board is still hidden; SetScriptMode then slides it in.
		/// </summary>
		public void PrepareFirstScript(ScriptInfo info_)
		{
			SetScript(info_, true);
		}

		/// <summary>
		/// The character of the first line waits for SetCharacterDelay; later lines swap it at once.
		/// </summary>
		public void SetScript(ScriptInfo info_, bool isFirst_)
		{
			_isPlaying = true;

			string userName = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.name;
			nameTxt.text = string.IsNullOrEmpty(info_.name) ? string.Empty : info_.name.Replace(PLAYER_NAME, userName);
			scriptTxt.text = info_.script;

			if (isFirst_)
			{
				characterRoot.gameObject.SetActive(false);
			}
			SetCharacter(info_.actor, info_.action);
		}

		public void FinishScript()
		{
			_isPlaying = false;
		}

		public void SetLetterBox(bool isShow_, float duration_ = 0.3f)
		{
			CanvasGroup group = letterBox.GetComponent<CanvasGroup>();

			if (group == null || duration_ <= 0f)
			{
				if (group != null)
				{
					DOTween.Kill(group);
					group.alpha = isShow_ ? 1f : 0f;
				}
				letterBox.SetActive(isShow_);
				return;
			}

			DOTween.Kill(group);
			// A hidden letterbox fades in from transparent.
			if (isShow_ && !letterBox.activeSelf) group.alpha = 0f;
			letterBox.SetActive(true);
			group.DOFade(isShow_ ? 1f : 0f, duration_).OnComplete(() => letterBox.SetActive(isShow_));
		}

		/// <summary>
		/// Shows or hides the speaking character after delay_ seconds, so it comes and goes with
		/// the board.
		/// </summary>
		public void SetCharacterDelay(bool isShow_, float delay_)
		{
			if (_characterTween != null)
			{
				_characterTween.Kill();
				_characterTween = null;
			}

			if (delay_ <= 0f)
			{
				characterRoot.gameObject.SetActive(isShow_);
				return;
			}

			_characterTween = DOVirtual.DelayedCall(delay_, () =>
			{
				_characterTween = null;
				characterRoot.gameObject.SetActive(isShow_);
			});
		}

		public void OnSlideStart()
		{
		}

		public void OnSlideComplete()
		{
			isMoving = false;

			// A board that slid out is switched off until the next script.
			if (!isVisible)
			{
				boardBtn.gameObject.SetActive(false);
			}
		}

		private void OnBtnBoard()
		{
			// Taps count only while a script plays and the board stands still.
			if (!_isPlaying || _isMoving) return;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_script_button_click");
			SingletonForGameObject<ScriptManager>.Instance.PlayNextStep();
		}

		/// <summary>
		/// actor_ is a skin key such as "char_jennifer_yellowdress": the word after "char_" names
		/// the character prefab (Jennifer) and the whole key is its skin. action_ is the animation.
		/// An empty actor shows no one.
		/// </summary>
		private void SetCharacter(string actor_, string action_)
		{
			if (_currentCharacter != null)
			{
				_currentCharacter.gameObject.SetActive(false);
				_currentCharacter = null;
			}

			if (string.IsNullOrEmpty(actor_)) return;

			string[] words = actor_.Split('_');
			string key = words.Length > 1 ? words[1] : words[0];
			if (key.Length == 0) return;
			string prefabName = char.ToUpper(key[0]) + key.Substring(1);

			SkeletonAnimation character;
			if (!_characterDic.TryGetValue(prefabName, out character))
			{
				GameObject original = SingletonForGameObject<ResourceManager>.Instance.Get(prefabName);
				if (original == null) return;

				GameObject obj = Object.Instantiate(original, Utils.v3Zero, Utils.defaultRotation);
				obj.transform.SetParent(characterRoot);
				obj.transform.localPosition = Utils.v3Zero;
				character = obj.GetComponent<SkeletonAnimation>();
				_characterDic[prefabName] = character;
			}

			character.gameObject.SetActive(true);
			character.skeleton.SetSkin(actor_);
			character.skeleton.SetSlotsToSetupPose();
			character.AnimationState.Apply(character.skeleton);
			if (!string.IsNullOrEmpty(action_))
			{
				AnimationPlayer.PlaySpine(character, action_, true);
			}
			_currentCharacter = character;
		}
	}
}
