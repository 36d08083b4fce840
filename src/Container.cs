/*
 * Scene root that holds the cameras, UI roots and backgrounds and drives app start and reconnect.
 * On awake it hides the game and lobby cameras and shows a letterbox when the screen is not wide
 * enough. It then loads the Loader scene additively and makes it the active scene.
 * OnAppLoadingComplete sends users to the prologue or the lobby, depending on whether they have
 * set a name. Reconnect waits three frames, tears down popups, sound, bundles and purchases, and
 * reloads through the Reconnect scene.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

namespace DorteRia
{
    public class Container : SingletonForGameObject<Container>
    {
		[Header("[Common]")]
		public GameObject goLetterBox;
		public GameObject goContainerBindingList;

		[Header("[Camera]")]
        public Camera uiCamera;
        public Camera lobbyCamera;
        public Camera gameCamera;

        [Header("[UI]")]
        public GameObject lobbyUI;
        public GameObject gameUI;
        public GameObject loadingUI;

        [Header("(BG")]
        public GameObject lobbyBGImg;
        public GameObject ingameBGImg;

        protected override void DorteRiaAwake()
        {
            gameCamera.gameObject.SetActive(false);
            lobbyCamera.gameObject.SetActive(false);
            goLetterBox.SetActive(!IsDesiredRatio());

            // Start Container Sequnce
            StartCoroutine(LoadLoaderSceneCoroutine());
        }

        IEnumerator LoadLoaderSceneCoroutine()
        {
            AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Loader", UnityEngine.SceneManagement.LoadSceneMode.Additive);
            // SetActiveScene needs the scene to be loaded, so the coroutine waits for the async
            // load to finish first.
            yield return asyncOperation;

            UnityEngine.SceneManagement.SceneManager.SetActiveScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Loader"));
        }

        public bool IsDesiredRatio()
        {
            const float desiredRatio = 0.568125f;
            float validRatio = (float)Screen.height / (float)Screen.width;
            // For example, a 1920x1080 screen gives 1080/1920 = 0.5625, below 0.568125, so the
            // result is true and there is no letterbox; 2048x1536 gives 0.75, so the letterbox
            // shows.
            return validRatio < desiredRatio;
        }

        public void OnAppLoadingComplete()
        {
            Lobby.Instance.gameObject.SetActive(false);
            Game.Instance.gameObject.SetActive(false);

            SceneParamData sceneParamData = new SceneParamData();
            sceneParamData.state = SceneParamData.State.VISIT;

            // Users without a set name go to the prologue with the lobby UI hidden; new members
            // also reset their loading time first.
            if (DataManager.Instance.GetUserData().basicUserData.hasSetName == false)
            {
                if (AppEventManager.Instance.isNewMember)
                {
                    AppEventManager.Instance.InitialLoadingTime();
                }  
                SceneTransitionManager.Instance.ChangeScene(SceneType.E_PROLOGUE, sceneParamData, true);
                lobbyUI.SetActive(false);
            }
            else
            {
                SceneTransitionManager.Instance.ChangeScene(SceneType.E_LOBBY, sceneParamData, true);
            }
        }
        void OnApplicationPause(bool pauseStatus)
        {
            // Cancels any pending OnTick invoke only on pause and only for new members; resuming
            // does not restart it.
            if (pauseStatus && AppEventManager.Instance.isNewMember)
            {
                CancelInvoke("OnTick");
            }
        }
        public void Reconnect()
        {
            StartCoroutine(ReconnectCoroutine());
        }

        IEnumerator ReconnectCoroutine()
        {
            int frameCount = 0;
            while (true)
            {
                yield return null;
                // Counts three yields, so teardown starts on the third frame after Reconnect is
                // called.
                if (++frameCount == 3)
                    break;
            }

            uiCamera.enabled = false;
            PopupManager.Instance.HideAll();
            HighlightManager.Instance.UnregistAll();
            SoundManager.Instance.bgm.Stop();
            AssetBundleManager.Instance.UnloadAll();

            InAppPurchaser.Clear();

            // The binding list is destroyed explicitly; the single-mode load that follows unloads
            // every scene, Loader included.
            if (goContainerBindingList != null)
            {
                Destroy(goContainerBindingList);
            }

            // move to reconnect scene
            UnityEngine.SceneManagement.SceneManager.LoadScene("Reconnect", UnityEngine.SceneManagement.LoadSceneMode.Single);
        }

        void Update()
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                AbstractPopup popup = PopupManager.Instance.currentPopup;
                // Escape closes the current popup only when it is active in the hierarchy and opts
                // into back-button handling; otherwise nothing happens.
                if (popup != null && popup.gameObject.activeInHierarchy == true && popup.isApplyAndroidBackButton == true)
                {
                    popup.Hide();
                    return;
                }
            }
        }

        public void StartScene()
        {

        }

        public void EndScene()
        {

        }
    }
}
