/*
 * Drives app startup and its progress bar. After the first scene change it initializes Facebook,
 * then auth, local login, the SDK and finally user data, and each step's callback starts the next
 * one. Each step adds its rate to targetScale and asks SetGauge to animate toward it. The rates
 * sum to 1, so the bar reaches full only after user data arrives. OnGaugeFull keeps re-tweening
 * until data has loaded and the bar is near full, then opens either the prologue or the main app
 * behind a fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Facebook.Unity;
using DorteRia.Log;

namespace DorteRia
{
    public class Loader : MonoBehaviour
    {
        private const float RATE_SDK = 0.20f;
        private const float RATE_FBINIT = 0.15f;
        private const float RATE_AUTH = 0.10f;
        private const float RATE_LOGIN = 0.05f;
        private const float RATE_DATASET = 0.15f;
        
        /// <summary>
        /// This is the first segment of the bar. A random part of it is shown at once and the rest
        /// is tweened, so the bar starts at a different spot on each launch.
        /// </summary>
        private const float RATE_FAKE = 0.35f;
        private const float RATE_DEFAULT = 0.21f;

        #region Serial
        public GameObject bar;
        public Text tfUID;
        public Text tfProgress;

        public Image blockerImg;
        #endregion

        #region Private Value
        GameObject StarTrailer;

        float targetScale;
        /// <summary>
        /// The value the bar actually draws, from 0 to 1. It trails targetScale while tweens run.
        /// </summary>
        public float currentScale;
        /// <summary>
        /// Set only when user data has loaded. OnGaugeFull waits for it before completing.
        /// </summary>
        bool hasFinished;
        /// <summary>
        /// Guards SetGauge so only one tween runs at a time. Calls made during a tween are dropped,
        /// and OnGaugeFull picks up the latest targetScale afterwards.
        /// </summary>
        bool onTween;

        RectTransform barTrans;

        const int BAR_WIDTH = 347;
        const int BAR_HEIGHT = 39;

        #endregion
        public void Awake()
        {
            SceneManager.activeSceneChanged += OnScene;
            GameConfig.appStartTime = System.DateTime.Now;
        }

        public void OnScene(Scene previous_, Scene next_)
        {
            // Unsubscribing first means the startup chain runs only for the first active-scene
            // change.
            SceneManager.activeSceneChanged -= OnScene;

            // A persistent object that survives scene loads. OnLogin later adds DataManager and
            // SceneTransitionManager to it.
            StarTrailer = new GameObject();
            StarTrailer.name = "StarTrailer";
            DontDestroyOnLoad(StarTrailer);

            barTrans = bar.GetComponent<RectTransform>();
            // Example: a fakeRate of 0.28 gives a rateSum of 0.07, so the bar jumps to 28% and
            // then tweens to 35%. Later steps add 0.15, 0.10, 0.05, 0.20 and 0.15, reaching 1.00.
            var fakeRate = Random.Range(RATE_DEFAULT, RATE_FAKE);
            var rateSum = RATE_FAKE - fakeRate;

            targetScale = fakeRate;
            SetGauge(targetScale, false);
            targetScale += rateSum;
            SetGauge(targetScale, true);

            // If Facebook is already initialized (as on a second pass after Reconnect), startup
            // goes straight on to the auth step.
            if (FB.IsInitialized)
            {
                //초기화가 되면 앱 액티베이트.
                OnFBInitialize();
            }
            else
            {
                FB.Init(OnFBInitialize, null);
            }
        }


        void OnFBInitialize()
        {

            //초기화가 되면 앱 액티베이트.
            if (FB.IsInitialized)
            {
                // Activation runs only when init succeeded, but the startup chain continues either
                // way.
                FB.ActivateApp();
                SingletonForGameObject<AppEventManager>.Instance.init();
            }
            else { }

            targetScale += RATE_FBINIT;
            SetGauge(targetScale);

            // Auth calls OnAuthInit when it is done. OnAuthInit does not use the local flag it
            // receives.
            SingletonForGameObject<AuthManager>.Instance.Init(OnAuthInit);
        }

        public void OnAuthInit(bool isLocal)
        {
            targetScale += RATE_AUTH;
            SetGauge(targetScale);

            SingletonForGameObject<AuthManager>.Instance.LoginWithLocal(OnLogin);
        }

        public void OnLogin(string uid)
        {
            // An empty UID stops startup here, so the gauge never reaches the end.
            if (uid == string.Empty) return;

            tfUID.text = uid;

            // These are added before the SDK step, because OnDorteRiaInitialize uses both
            // singletons.
            StarTrailer.AddComponent<DataManager>();
            StarTrailer.AddComponent<SceneTransitionManager>();

            targetScale += RATE_LOGIN;
            SetGauge(targetScale);

            StartCoroutine(DorteRiaAwakeCoroutine());
        }

        IEnumerator DorteRiaAwakeCoroutine()
        {
            // Waiting one frame defers SDK initialization until the frame after the managers are
            // added.
            yield return null;

            SingletonForGameObject<DorteRiaDK>.Instance.Initialize(OnDorteRiaInitialize);
        }
        #region DorteRiaSDK
        private void OnDorteRiaInitialize()
        {
            //먼저 디바이스 아이디로 설정함(안그러면 유저데이터 생성하기전에 서버에서 데이터를 주고 받아서 오류남.
            string deviceId = Utility.GetDeviceID();
            Singleton<LocalPacketManager>.Instance.SetUID(deviceId);
            Singleton<LocalDataManager>.Instance.SetUID(deviceId);
            PlayerPrefsManager.SetUID(deviceId);

            SingletonForGameObject<SceneTransitionManager>.Instance.Init();

            targetScale += RATE_SDK;
            SetGauge(targetScale);

            // The callback is set before Init is called, so a result delivered during Init still
            // reaches OnLoadMyinfo.
            SingletonForGameObject<DataManager>.Instance.onDataReady = OnLoadMyinfo;
            SingletonForGameObject<DataManager>.Instance.Init();
        }
        #endregion

        public void OnLoadMyinfo(BasicUserData bsUser_)
        {
            // A null user leaves hasFinished false, so the bar keeps cycling and loading never
            // completes.
            if (bsUser_ == null) return;

            //only when new user.
            bool isEmptyAccount = (PlayerPrefs.GetInt("hasVisited", 0) == 0) ? true : false;
            if (isEmptyAccount)
            {
                GameConfig.IS_NEWMEMBER = true;
                GameConfig.IS_FIRST_GAMEPLAY = true;
                PlayerPrefsManager.SetString("wDate", System.DateTime.Now.ToString());
                PlayerPrefsManager.SetInt("hasVisited", 1);
            }
            hasFinished = true;
            targetScale += RATE_DATASET;
            SetGauge(targetScale);
        }

        private void LoadAllComplete()
        {
            // Users who have not set a name get the prologue scene first; other users go straight
            // on.
            if (SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.hasSetName == false)
            {
                StartCoroutine("LoadPrologue");
            }
            else
            {
                // Fades the blocker to opaque over one second, then hands control to the
                // container.
                blockerImg.DOFade(1, 1).OnComplete(SingletonForGameObject<Container>.Instance.OnAppLoadingComplete);
            }
        }

        private IEnumerator LoadPrologue()
        {
            // Loading additively keeps the current scene and its persistent objects in place.
            AsyncOperation asyncScene = SceneManager.LoadSceneAsync("Prologue", LoadSceneMode.Additive);
            yield return asyncScene;

            blockerImg.DOFade(1, 1).OnComplete(SingletonForGameObject<Container>.Instance.OnAppLoadingComplete);
        }

        #region frame
        /// <summary>
        /// target_ 값을 받아 순차적으로 진행 합니다. default 0.3sec
        /// </summary>
        /// <param name="target_"></param>
        /// <param name="hasTween_"> 입력 시간 만큼 진행 바를 보여 준다. default : true </param>    
        void SetGauge(float target_, bool hasTween_ = true)
        {
            // An early return here ignores the new target. The pending OnGaugeFull call later
            // re-tweens to targetScale.
            if (onTween) return;

            onTween = true;
            // A target of 0 makes the tween instant; any other target takes 0.3 s.
            float progressTime = target_ == 0f ? 0f : 0.3f;
            if (hasTween_) //DO NOT Erase this code, 진행 바를 보여 주기 위해 Flag 이용함.
            {

                DOTween.To(() => currentScale, x =>
                {
                    currentScale = x;
                }, target_, progressTime).OnUpdate(() =>
                {
                    // Width scales with progress across BAR_WIDTH while the height stays fixed.
                    // For example, 0.5 gives a size of 173.5 by 39 and shows "50%".
                    barTrans.sizeDelta = Utils.v2Right * BAR_WIDTH * currentScale + Utils.v2Up * BAR_HEIGHT;
                    tfProgress.text = ((int)(currentScale * 100)).ToString() + "%";
                }).OnComplete(OnGaugeFull);
            }
            else
            {
                currentScale = target_;
                barTrans.sizeDelta = Utils.v2Right * BAR_WIDTH * currentScale + Utils.v2Up * BAR_HEIGHT;
                tfProgress.text = ((int)(currentScale * 100)).ToString() + "%";
                onTween = false;
            }
        }

        void OnGaugeFull()
        {
            // The 0.98 threshold allows for float sums of the rates landing just under 1. Until
            // this holds, re-tweening to the current target repeats every 0.3 s, which acts as a
            // poll until data loads.
            if (hasFinished && currentScale > 0.98)
            {
                onTween = false;
                // onTween is cleared first so this call is not ignored. The bar stops at 99% for
                // new members and 100% otherwise.
                SetGauge(SingletonForGameObject<AppEventManager>.Instance.isNewMember ? 0.99f : 1f, false);
                LoadAllComplete();
            }
            else
            {
                onTween = false;
                SetGauge(targetScale);
            }
        }
        #endregion
        public void StartScene()
        {

        }

        public void EndScene()
        {

        }
    }
}
