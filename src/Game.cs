/*
 * Runs the ingame scene around IngameManager. StartScene turns on the game camera and UI, sets the
 * background from the user's lobby episode, hands the level data over and marks the scene ready;
 * OnSceneReady then starts play. Clear, fail and out each record their result, return to the lobby
 * with it, send an analytics event and reset the out-of-move counter. Retry reloads the level by
 * the user's gid and restarts in place. The class also owns a single instance of the ingame
 * effects pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
    public class Game : SingletonForGameObject<Game>
    {
        public GameObject prefabPoolOfIngameEffects;

        private GameObject objPoolOfIngameEffects;

        private CoverManager _coverManager;
        private SceneParamData.State _targetState;

        protected override void DorteRiaAwake()
        {
            base.DorteRiaAwake();

            _coverManager = Container.Instance.loadingUI.GetComponent<CoverManager>();
        }

        public void StartScene(SceneParamData param)
        {
            SetGameCameraActive(true);

            SetIngameBG();

            IngameManager.Instance.CallbackGameStart(param.levelData);
            SceneTransitionManager.Instance.isSceneReady = true;
        }

        public void EndScene()
        {
            SetGameCameraActive(false);
        }

        public void OnSceneReady(SceneParamData param_)
        {
            IngameManager.Instance.StartGame();
            AppEventManager.Instance.LevelStarted();
        }

        private void SetIngameBG()
        {
            BasicUserData basicUserData = DataManager.Instance.GetUserData().basicUserData;
            Image background = Container.Instance.ingameBGImg.gameObject.GetComponent<Image>();
            background.sprite = CommonResource.Instance.GetLobbyBackground(basicUserData.lobbyEpisode);
        }

        public void OnClear()
        {
            _targetState = SceneParamData.State.CLEAR;
            ChangeSceneLobby();
            AppEventManager.Instance.LevelCompleted();
            AppEventUtil.OUTOFMOVE_CNT = 0;
        }

        public void OnFail()
        {
            _targetState = SceneParamData.State.FAIL;
            ChangeSceneLobby();
            AppEventManager.Instance.LevelFailed();
            AppEventUtil.OUTOFMOVE_CNT = 0;
        }

        public void OnOut()
        {
            _targetState = SceneParamData.State.OUT;
            ChangeSceneLobby();
            AppEventManager.Instance.LevelFailed();
            AppEventUtil.OUTOFMOVE_CNT = 0;
        }

        /// <summary>
        /// Sends the recorded state to the lobby and then resets it to NONE. A second call before a
        /// new result therefore does nothing.
        /// </summary>
        private void ChangeSceneLobby()
        {
            if (_targetState != SceneParamData.State.NONE)
            {
                var param = new SceneParamData();
                param.state = _targetState;
                SceneTransitionManager.Instance.ChangeScene(SceneType.E_LOBBY, param, false);
                _targetState = SceneParamData.State.NONE;
            }
        }

        public void OnRetry()
        {
            // The level reloads for the user's stored gid. The result arrives through
            // OnLoadLevelData.
            DataManager.Instance.LoadLevelData(DataManager.Instance.GetUserData().basicUserData.gid, OnLoadLevelData);
        }

        private void OnLoadLevelData(ResPacketLevelData levelData)
        {
            if (levelData != null)
            {
                var param = new SceneParamData();
                param.state = SceneParamData.State.START;
                param.levelData = levelData;
                StartScene(param);
                // No scene change is pending on a retry, so play is started here.
                OnSceneReady(param);
            }
            else
            {
                // When no level data is returned, the retry ends as a failure and goes back to the
                // lobby with FAIL.
                OnFail();
            }
        }

        private void SetGameCameraActive(bool isActive_)
        {
            Container.Instance.gameCamera.gameObject.SetActive(isActive_);
            Container.Instance.gameUI.SetActive(isActive_);
        }

        //=====================================================================================
        // POOL SYSTEM
        //=====================================================================================
        public void CreatePool()
        {
            // At most one pool instance exists. Repeated calls do nothing until DeletePool clears
            // the reference.
            if (objPoolOfIngameEffects == null)
            {
                objPoolOfIngameEffects = Instantiate(prefabPoolOfIngameEffects);
            }
        }

        public void DeletePool()
        {
            if (objPoolOfIngameEffects)
            {
                // The reference is nulled after destroying the pool so that CreatePool can build a
                // fresh one.
                DestroyImmediate(objPoolOfIngameEffects);
                objPoolOfIngameEffects = null;
            }
        }
    }
}
