/*
 * Runs the lobby scene. StartScene sets up the camera and music and, on a visit, the UI, trailer
 * and background. OnSceneReady then picks what to show based on the scene parameter's state. Start
 * and end scripts, furniture purchases and episode upgrades all come back through OnFinishScript,
 * which advances the episode flow. Level play starts by loading level data and switching to the
 * in-game scene with a START parameter. The user data in _bsUser is taken on a visit and reused by
 * later handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DorteRiaPlugin;
using DorteRia.Log;

namespace DorteRia
{
	/// <summary>
	/// Lobby manager.
	/// </summary>
	public class Lobby : SingletonForGameObject<Lobby>
	{
		public static bool InputActive = true;
		public TrailerManager trailerHandler;

		private BasicUserData _bsUser = null;
		private SceneParamData _sceneParam;
        private CoverManager _coverManager;

        /// <summary>
        /// True once the visit effect has played, so the EPI_START finish handler does not play it
        /// again.
        /// </summary>
        private bool _hasInit = false;

        protected override void DorteRiaAwake()
        {
            base.DorteRiaAwake();
            _hasInit = false;
            _coverManager = Container.Instance.loadingUI.GetComponent<CoverManager>();
        }

        public void StartScene(SceneParamData param_)
		{
			_sceneParam = param_;
			SetLobbyCameraActive(true);
			SetLobbyBGM();

			if (_sceneParam.state == SceneParamData.State.VISIT)
			{
				// Only visits refresh the user reference; other states keep the one taken on the
				// last visit.
				_bsUser = DataManager.Instance.GetUserData().basicUserData;
				
				LobbyUIManager.Instance.Initialize();
				trailerHandler.Initialize();
				SetLobbyBG();
			}
			else
			{
				trailerHandler.SetIconActive(true);
			}

			SceneTransitionManager.Instance.isSceneReady = true;
		}

		public void StartNewEpisode()
		{
			trailerHandler.UpgradeToNextEpisode();
			LobbyUIManager.Instance.ClearSelectBoard();
			SetLobbyBG ();
			SetLobbyBGM ();
			SceneTransitionManager.Instance.isSceneReady = true;
		}

		public void EndScene()
		{
			SetLobbyCameraActive(false);
		}


		public void OnSceneReady(SceneParamData param_)
		{
			// Both a fresh visit and an episode upgrade take the loader path, which decides which
			// episode script to play.
			if (param_.state == SceneParamData.State.VISIT || param_.state == SceneParamData.State.EPI_UPGRADE)
			{
				OnSceneReadyFromLoader();
			}
			else
			{
				OnSceneReadyFromOtherThanLoader();
			}
		}

		#region Scene Event handle
		public void OnSceneReadyFromLoader()
		{
			Container.Instance.loadingUI.SetActive(false);

			EpisodeTrailerUser euser = DataManager.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(_bsUser.lobbyEpisode);

			// The order of checks matters. An unplayed start script wins. The end script plays
			// only once every furniture item of the episode is opened. Otherwise the lobby just
			// shows its visit effect.
			if (euser.hasPassedStart == false)
			{
				ScriptManager.Instance.PlayScript(E_ScriptType.EPI_START,  _bsUser.lobbyEpisode, 0);
				trailerHandler.SetIconVisible(false);
			}
			else if(euser.hasPassedEnd == false)
			{
				int totalFurnitureNum = DataManager.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(_bsUser.lobbyEpisode).totalFurnitureNum;
				int openedFurnitureNum = euser.GetOpenedFurnitureNum();

				if (totalFurnitureNum == openedFurnitureNum)
				{
					ScriptManager.Instance.PlayScript(E_ScriptType.EPI_END, _bsUser.lobbyEpisode, 0);
					trailerHandler.SetIconVisible(false);
				}
				else
				{
					LobbyUIManager.Instance.PlayEffectVisitFromLoader();
					_hasInit = true;
				}
			}
			else
			{
				LobbyUIManager.Instance.PlayEffectVisitFromLoader();
				_hasInit = true;
			}

            // A user episode ahead of the lobby episode means the episode on screen is already
            // completed.
            if(_bsUser.episodeID > _bsUser.lobbyEpisode)
                trailerHandler.ShowCompleteEffect(true);

		}

		public void OnSceneReadyFromOtherThanLoader()
		{
			switch (_sceneParam.state)
			{
				case SceneParamData.State.CLEAR: GameClear(); break;
				case SceneParamData.State.FAIL: GameFail(); break;
				case SceneParamData.State.OUT: GameOut(); break;
			}
		}



		public void GameClear()
		{
			_bsUser.UpdateForLevelClear();

			LobbyUIManager.Instance.OnGameClear();
		}

		public void GameFail()
		{
			
		}

		public void GameOut()
		{

		}



		public void GameStart()
		{
			trailerHandler.currentTrailer.OnBtnReleaseIcon();

			// When the user cannot play, the last level in the option spec is loaded instead.
			int gid = (_bsUser.CheckPlayable()) ? _bsUser.gid : DataManager.Instance.GetSpecData().optionSpecData.max_level;
			DataManager.Instance.LoadLevelData(gid, OnLoadLevelData);
        }

		//Temp Function. 로컬에서 레벨 설정해주는 임시 코드.
		public void GameStartAtLevel(int value)
		{
			DataManager.Instance.LoadLevelData(value, OnLoadLevelData);
		}

		#region Datamanager Event
		private void OnLoadLevelData(ResPacketLevelData levelData)
		{
            // A null result leaves the lobby unchanged.
            if (levelData != null)
            {
                SceneParamData scene_param = new SceneParamData();
                scene_param.state = SceneParamData.State.START;
                scene_param.levelData = levelData;
                SceneTransitionManager.Instance.ChangeScene (SceneType.E_INGAME, scene_param);
                SoundManager.Instance.bgm.Stop();
            }
		}
		#endregion


		public void OnBuyFurniture(int idx)
		{
			LobbyUIManager.Instance.ShowFurnitureSelectBoard(idx);
			LobbyUIManager.Instance.SetFurnitureSelectMode(false);
		}

		public void OnSelectFurniture(int furId, int typeId)
		{
			trailerHandler.OnSelectFurniture(furId, typeId);
		}

		/// <summary>
		/// Restores the visit effect and clears the icon preview.
		/// </summary>
		public void OnCancelFurniture()
		{
			//프리뷰상태 취소.
			LobbyUIManager.Instance.PlayEffectVisitFromLoader();
			trailerHandler.OnCancelIcon();
		}

		public void OnConfirmFurniture(int currentID_)
		{
			int episodeId = _bsUser.lobbyEpisode;
			// The price is looked up in the current lobby episode's furniture spec and charged
			// before the purchase script plays. Icons stay hidden until that script finishes.
			int price = DataManager.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episodeId).GetFurniturePrice(currentID_);
			_bsUser.UpdateForBuyFurniture(price);
			trailerHandler.OnConfirmIcon();
			ScriptManager.Instance.PlayScript(E_ScriptType.BUY_FURNITURE, _bsUser.lobbyEpisode, currentID_);
			trailerHandler.SetIconVisible(false);
		}
		#region Touch BtnEvent
		public void OnPlayScript()
		{
			ScriptManager.Instance.PlayScript(E_ScriptType.EPI_START, _bsUser.lobbyEpisode, 0);
			trailerHandler.SetIconVisible(false);
		}
		#endregion

        public void OnFinishScript(E_ScriptType scriptType_)
        {
            switch (scriptType_)
            {
                case E_ScriptType.EPI_START:
                    // Plays the visit effect only if the loader path skipped it for the start
                    // script.
                    if(!_hasInit)
                    {
                        LobbyUIManager.Instance.PlayEffectVisitFromLoader();
                    }
                    trailerHandler.currentTrailer.ShowStartTrailer();
                    SetLobbyScale();
                    break;
                case E_ScriptType.EPI_END:
                    SingletonForGameObject<AppEventManager>.Instance.EpisodeCompleted();
                    _bsUser.UpdateForEpisodeClear();
                    // Passing the last episode shows the max-episode UI instead of reloading.
                    // Otherwise the lobby reloads with EPI_UPGRADE, which goes back through
                    // OnSceneReadyFromLoader.
                    if (_bsUser.episodeID > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)
                    {
                        //최대 스테이지 도달 UI
                        LobbyUIManager.Instance.ShowReachMaxEpisodeUI();
                    }
                    else
                    {
                        //NEXT Episode.
                        SoundManager.Instance.bgm.Stop();
                        SceneParamData param = new SceneParamData();
                        param.state = SceneParamData.State.EPI_UPGRADE;
                        SceneTransitionManager.Instance.ChangeScene(SceneType.E_LOBBY, param, true);
                    }
                    break;
                case E_ScriptType.BUY_FURNITURE:
                    trailerHandler.SetIconVisible(true);
                    int episodeId = _bsUser.lobbyEpisode;
                    int allCnt = DataManager.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episodeId).totalFurnitureNum;
                    int purCnt = DataManager.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(episodeId).GetOpenedFurnitureNum();
                    // If this purchase opened the last item, the complete effect shows, and after
                    // 2 s the episode popup appears. The popup's callback plays the end script,
                    // which leads back to the EPI_END case.
                    if (allCnt == purCnt)
                    {
                        trailerHandler.ShowCompleteEffect(false);
                        LobbyUIManager.Instance.OnBuyAllFurniture();
                        // Invoke finds the method by name, so renaming OnEpisodeClear means
                        // changing this string too.
                        Invoke("OnEpisodeClear", 2f);
                    }
                    break;
                case E_ScriptType.NONE:
                default:
                    break;
            }
        }

        void OnEpisodeClear()
        {
            PopupManager.Instance.Show<PopupEpisodeComplete>().Set(OnEpisodeUpgrade);
        }

        public void OnEpisodeUpgrade()
        {
            ScriptManager.Instance.PlayScript(E_ScriptType.EPI_END, _bsUser.lobbyEpisode, 0);
        }

        #endregion

        void SetLobbyCameraActive(bool isActive_)
		{
			Container.Instance.lobbyCamera.gameObject.SetActive(isActive_);
			Container.Instance.lobbyUI.SetActive(isActive_);
		}

		void SetLobbyBGM()
		{
			SoundManager.Instance.bgm.Play("pt_bgm_lobby_normal");
		}

		void SetLobbyBG()
		{
			Image lobbyBg = Container.Instance.lobbyBGImg.gameObject.GetComponent<Image>();
			// Resets the scale to one so the 1.03 zoom from SetLobbyScale starts fresh each time.
			Container.Instance.lobbyBGImg.gameObject.transform.localScale = Utils.v3One;
			lobbyBg.sprite = SingletonForGameObject<CommonResource>.Instance.GetLobbyBackground(_bsUser.lobbyEpisode);
		}

		void SetLobbyScale()
		{
			int cnt = this.trailerHandler.currentTrailer.canvasGroupList.Count;
			// After a 1 s delay, the background zooms to 1.03 over 2 s if the trailer has any
			// canvas groups, or over 1 s otherwise.
			Container.Instance.lobbyBGImg.gameObject.transform.DOScale(1.03f*Utils.v3One, cnt > 0 ? 2.0f : 1.0f).SetDelay(1.0f);
		}
	}
}
