/*
 * Coordinates the lobby HUD panels (coin bar, play button, furniture select board, script board)
 * and a cheat input box, sliding them on and off screen through one shared tween helper.
 * Initialize must run first, because it caches the user's basic data that later calls read for
 * coin, gid and lobby episode. SetTweenVisible works from each panel's isVisible and isMoving
 * flags, and drops a request when the panel is already in the wanted state or still sliding.
 * SetScriptMode picks its panel timings by whether every furniture piece of the current episode
 * has been opened.
 */
using UnityEngine;
using DG.Tweening;

namespace DorteRia
{
	public class LobbyUIManager : SingletonForGameObject<LobbyUIManager>
	{
		public UITopCoinBar uiTopCoinBar;
		public UIPlayButton uiPlayButton;
		public UISelectBoard uiSelectBoard;
		public UIScriptBoard uiScriptBoard;

		public LobbyCheat inputBox;

		/// <summary>
		/// Set only by Initialize; OnGameClear, OnBuyAllFurniture and SetScriptMode dereference it,
		/// so calling them first would throw.
		/// </summary>
		BasicUserData _bsUser;

		//------------------------------------------------
		//	Initialize
		//------------------------------------------------

		/// <summary>
		/// 초기화
		/// </summary>
		public void Initialize()
		{
			_bsUser = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			uiTopCoinBar.StartScene();
			uiTopCoinBar.SetValue(_bsUser.coin);

			uiPlayButton.StartScene();

			uiSelectBoard.StartScene();

			uiScriptBoard.StartScene();
			inputBox.StartScene();
		}


		//============================
		//    Logic
		//============================
		public void ClearSelectBoard()
		{
			uiSelectBoard.ClearSelectButton();
		}

		//------------------------------------------------
		//	Change Value
		//------------------------------------------------	
		public void OnGameClear()
		{
			// Refreshes the coin display with the extra flag set; Initialize and OnBuyAllFurniture
			// pass only the coin value.
			uiTopCoinBar.SetValue(_bsUser.coin, true);
			SingletonForGameObject<SoundManager>.Instance.sfx.Play("st_lobby_sfx_coin_add");
			uiPlayButton.SetValue(_bsUser.gid);
			uiPlayButton.Show();
			uiPlayButton.ShowPlayGuide(false, true);
		}

		public void PlayEffectVisitFromLoader()
		{
			SetTweenVisible(true, uiTopCoinBar);
			SetTweenVisible(true, uiPlayButton);
		}

		/// <summary>
		/// Makes the same two slide-in calls as PlayEffectVisitFromLoader.
		/// </summary>
		public void ShowReachMaxEpisodeUI()
		{
			SetTweenVisible(true, uiTopCoinBar);
			SetTweenVisible(true, uiPlayButton);
		}

		public void ShowGuidePlayTutorial(string msg, bool isAutoHide = false)
		{
			uiPlayButton.SetGuideScript(msg, isAutoHide);
			uiPlayButton.ShowPlayGuide(true, true);
		}

		public void ShowFurnitureSelectBoard(int furnitureID_)
		{
			uiSelectBoard.SetSelectMode(furnitureID_);
			SetTweenVisible(true, uiSelectBoard);
		}

		public void ShowScriptBoard(bool isShow_)
		{
			// Show runs even when SetTweenVisible returns early because the board is already in
			// the requested state.
			uiScriptBoard.Show();
			SetTweenVisible(isShow_, uiScriptBoard);
		}

		public void OnBuyAllFurniture()
		{
			uiTopCoinBar.SetValue(_bsUser.coin);
		}
		//------------------------------------------------
		//	Select Mode Process
		//------------------------------------------------	
		public void SetFurnitureSelectMode(bool isShow_)
		{
			SetTweenVisible(isShow_, uiTopCoinBar);
			SetTweenVisible(isShow_, uiSelectBoard);
			SetTweenVisible(isShow_, uiPlayButton);
		}

		public void SetScriptMode(bool isShow_)
		{

			// Compares the episode's total furniture count with the user's opened count to choose
			// between an immediate switch and a staged one.
			int nEpisode = _bsUser.lobbyEpisode;
			int nTotalFurniture = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(nEpisode).totalFurnitureNum;
			int nOpenedFurniture = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(nEpisode).GetOpenedFurnitureNum();

			//----- 전부 취득한 상태라면 레터박스와 대본을 동시에 띄운다.
			if (nTotalFurniture == nOpenedFurniture)
			{
				uiScriptBoard.SetLetterBox(isShow_);
				uiScriptBoard.Show();
				uiScriptBoard.SetCharacterDelay(isShow_, 0.0f);
				SetTweenVisible(isShow_, uiScriptBoard);
				return;
			}

			// nDuration is passed as the delay argument of SetTweenVisible and SetCharacterDelay.
			// When showing, the coin bar, play button and select board (0.4s slide) leave at once,
			// and the board starts after 0.5s. When hiding, the letter box takes 0s, the board
			// leaves after 0.2s, and the coin bar and play button return after 0.5s.
			float nDuration, nLetterDelay = 0, nLetterDuration;

			//----- 대본 켜기
			if (isShow_)
			{
				nDuration = 0.5f;
				nLetterDuration = 0.3f;
				nLetterDelay = 0;
			}
			else
			{//----- 대본 끄기
				nLetterDuration = 0f;
				nDuration = 0.2f;
				nLetterDelay = 0.5f;
			}
			//----- 코인, 플레이버튼 끄기
			SetTweenVisible(!isShow_, uiTopCoinBar, nLetterDelay);
			SetTweenVisible(!isShow_, uiPlayButton, nLetterDelay);
			//----- 대본 모드에서 선택창 끄기
			if (isShow_)
			{
				// The select board is hidden only on entry; leaving script mode does not bring it
				// back here.
				SetTweenVisible(!isShow_, uiSelectBoard, nLetterDelay, 0.4f);
			}
			uiScriptBoard.SetLetterBox(isShow_, nLetterDuration);
			uiScriptBoard.Show();
			uiScriptBoard.SetCharacterDelay(isShow_, nDuration);
			SetTweenVisible(isShow_, uiScriptBoard, nDuration);
		}
		//------------------------------------------------
		//	Common Function
		//------------------------------------------------
		public void SetTweenVisible(bool isShow_, ISlideInAndOutable targetObj_, float delay_ = 0.0f, float duration_ = 0.5f)
		{
			// Once isMoving is set below, further calls for this target are ignored until
			// something clears it.
			if (targetObj_.isVisible == isShow_ || targetObj_.isMoving)
				return;

			targetObj_.Show();
			// The flags are set before the tween starts, so a repeat call during the delay is
			// rejected too.
			targetObj_.isVisible = isShow_;
			targetObj_.isMoving = true;

			int nSign = isShow_ ? 1 : -1;

			Vector3 vTarget = Utils.v3Zero;

			bool isUseY;

			// gap is the offset distance. Example: UP with gap 300 and home y -500 shows by
			// starting at y -200 and tweening to -500, and hides by tweening from -500 to -200.
			// NONE and unknown types leave the offset at zero and tween X to the home X.
			switch (targetObj_.slideType)
			{
				case SlideType.NONE:
					isUseY = false;
					break;
				case SlideType.UP:
					vTarget.y += targetObj_.gap;
					isUseY = true;
					break;
				case SlideType.DOWN:
					vTarget.y -= targetObj_.gap;
					isUseY = true;
					break;
				case SlideType.RIGHT:
					vTarget.x += targetObj_.gap;
					isUseY = false;
					break;
				case SlideType.LEFT:
					vTarget.x -= targetObj_.gap;
					isUseY = false;
					break;
				default:
					isUseY = false;
					break;
			}

			Vector3 vEnd;
			DG.Tweening.Ease easeType;
			// Both directions snap the position immediately, even when delay_ is above zero, and
			// both use OutQuart.
			if (isShow_)
			{
				targetObj_.targetTransform.localPosition = targetObj_.homePosition + vTarget;
				vEnd = targetObj_.homePosition;
				easeType = DG.Tweening.Ease.OutQuart;
			}
			else
			{
				targetObj_.targetTransform.localPosition = targetObj_.homePosition;
				vEnd = targetObj_.homePosition + vTarget;
				easeType = DG.Tweening.Ease.OutQuart;
			}

			targetObj_.OnSlideStart();

			// Only one axis is tweened; the other coordinate keeps the snapped value.
			if (isUseY)
			{
				targetObj_.targetTransform.DOLocalMoveY(vEnd.y, duration_)
						.SetDelay(delay_)
						.SetEase(easeType)
						.OnComplete(targetObj_.OnSlideComplete);
			}
			else
			{
				targetObj_.targetTransform.DOLocalMoveX(vEnd.x, duration_)
						.SetDelay(delay_)
						.SetEase(easeType)
						.OnComplete(targetObj_.OnSlideComplete);
			}
		}

		public void SetInputActive(bool hasEnabled_)
		{
			// Turns interaction on or off for the whole lobby UI through the CanvasGroup on
			// Container's lobbyUI.
			SingletonForGameObject<Container>.Instance.lobbyUI.GetComponent<CanvasGroup>().interactable = hasEnabled_;
		}
	}
}
