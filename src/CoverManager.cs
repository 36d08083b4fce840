/*
 * Runs a full-screen cover that other code raises while something is loading and lowers when done,
 * plus curtain, fade-blocker and title transitions that report progress through events. Each
 * caller raises the cover with its own enum key; the keys are kept in a list, and the GameObject
 * is deactivated only when the last key is hidden or HideAll clears them. ShowDelay shows the
 * black background at once and the spinner icon only after a delay, and only if the key is still
 * held then. The curtain and blocker transitions raise OnTransitionIn or OnTransitionOut when
 * their animation ends, while the tooltip and episode-title coroutines raise OnDecoInComplete and
 * OnDecoOutComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

//로딩을 감싸는 역활을 하는 클래스. 제목은 Cover이나, 실제 의미는 Loading.
namespace DorteRia
{
    public class CoverManager : SingletonForGameObject<CoverManager>
    {
        /// <summary>
        /// Keys callers pass to the Show and Hide methods; values of other enum types are accepted
        /// as well, since the list holds plain Enum values.
        /// </summary>
        public enum E_Type
        {
            POPUP_ANIMATION,
            PURCHASE_INITIALIZE,
            IN_APP_PURCHASE,
            IN_APP_PURCHASE_CONSUME
        }

        public GameObject goBlackBg; //화면 전체를 가리기 위한 배경 이미지.
        public GameObject goIcon; //로딩아이콘의 경우, 팝업 대문짝하게 이미지를 쓰기 때문에 캔버스오버라이드 사용.
        public GameObject prefabLoading;
        /// <summary>
        /// Image faded by ShowBlockerForTransition; its alpha is reset before each fade so the
        /// tween runs the full 0 to 1 or 1 to 0 range.
        /// </summary>
        public Image blockerImg;
        /// <summary>
        /// Parent whose first child holds the chapter label and second child the episode title;
        /// both title coroutines read them by child index, so that order must be kept.
        /// </summary>
        public GameObject chapterTitle;

        /// <summary>
        /// Spine curtain created on first use by SetTransitionCurtain and reused afterwards.
        /// </summary>
        SkeletonGraphic _episodeTransitionGra;

        /// <summary>
        /// Direction of the latest curtain or blocker transition; the completion handlers read
        /// _isOpening to choose which event to raise, and _isSingleOpen makes the curtain raise
        /// OnTransitionOut whatever the direction.
        /// </summary>
        bool _isOpening;
        bool _isClosing;
        bool _isSingleOpen;

        public event Action OnTransitionIn;
        public event Action OnDecoInComplete;
        public event Action OnDecoOutComplete;
        public event Action OnTransitionOut;

        /// <summary>
        /// Keys of callers currently holding the cover up, each at most once. Contains and Remove
        /// compare with Enum.Equals, which also checks the enum type, so equal numeric values from
        /// two different enum types count as separate keys.
        /// </summary>
        private List<Enum> _listCallee = new List<Enum>();

        protected override void DorteRiaAwake()
        {
            base.DorteRiaAwake();

            // Starts hidden; only the show methods and ShowBlockerForTransition activate it.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Raises the cover and sets the spinner at once. Example: ShowImmediately(A), then
        /// ShowDelay(B), then Hide(A) keeps the cover up; Hide(B) then takes it down.
        /// </summary>
        public void ShowImmediately( Enum enum_, bool bImageOn_ = true )
        {
            ShowWithImageAndAddDic( enum_ );
            SetShowImage( bImageOn_ );
        }
        /// <summary>
        /// Raises the cover now but leaves the spinner off until nDelaySeconds_ pass, so a short
        /// load shows only the black background.
        /// </summary>
        public void ShowDelay( Enum enum_, bool bImageOn_ = true, float nDelaySeconds_ = 0.5f )
        {
            ShowWithImageAndAddDic( enum_ );
            StartCoroutine( DoLoadingCoroutine( enum_, bImageOn_, nDelaySeconds_ ) );
        }
        void ShowWithImageAndAddDic( Enum enum_ )
        {
            // Registering a key only once means two shows with the same key are undone by a single
            // Hide.
            if( !_listCallee.Contains( enum_ ) )
            {
                _listCallee.Add( enum_ );
            }

            gameObject.SetActive( true );
            goBlackBg.SetActive( true );

            //이 함수가 실행됨과 동시에 이미지가 실행되는 경우를 대비해서 실행시 해제.
            SetShowImage( false );
        }
        /// <summary>
        /// Runs on this GameObject, so it stops early if the cover is deactivated; the key check
        /// below handles a Hide of this key while other keys keep the cover active.
        /// </summary>
        IEnumerator DoLoadingCoroutine( Enum enum_, bool bImageOn_, float nDelaySeconds_ )
        {
            yield return YieldInstructionCache.WaitForSeconds( nDelaySeconds_ );

            //기다리는 시간동안 Hide를 호출했을지도 모르니 리스트를 참조해서 만일 해제되었다면 코루틴종료.
            if( !_listCallee.Contains( enum_ ) )
            {
                yield break;
            }

            SetShowImage( bImageOn_ );
        }

        void SetShowImage( bool bShow_ )
        {
            //스피너 표시라 생각하면 될듯.
            goIcon.SetActive( bShow_ );
        }
        /// <summary>
        /// Forgets every key, so later Hide calls with those keys return without effect.
        /// </summary>
        public void HideAll()//Hide한다음 언젠가 로딩을 열어줄것이라면 이걸로.
        {
            _listCallee.Clear();
            gameObject.SetActive( false );
        }
        /// <summary>
        /// An unknown key returns without change; the cover goes down only once the last key has
        /// been removed.
        /// </summary>
        public void Hide( Enum enum_ )
        {
            if( _listCallee.Contains( enum_ ) )
            {
                _listCallee.Remove( enum_ );
            }
            else
            {
                return;
            }
            //모든 로딩을 해제해도 괜찮을때 진행...
            if( _listCallee.Count <= 0 )
                gameObject.SetActive( false );
        }

        public bool IsShowInHierarchy()
        {
            if( gameObject == null )
            {
                return false;
            }

            // activeInHierarchy is false when this object or any of its parents is inactive.
            return gameObject.activeInHierarchy;
        }
        /// <summary>
        /// Plays the curtain's IN animation to show or OUT to hide on track 0 without looping,
        /// after turning off the black background and spinner. Example: isShow_ true with
        /// isSingleOpen_ false ends with OnTransitionIn; isShow_ false ends with OnTransitionOut;
        /// with isSingleOpen_ true either direction ends with OnTransitionOut.
        /// </summary>
        public void ShowCurtainTransition( bool isShow_, bool isSingleOpen_ = false )
        {
            _isOpening = isShow_;
            _isClosing = !isShow_;
            _isSingleOpen = isSingleOpen_;

            goBlackBg.SetActive( false );
            goIcon.SetActive( false );

            if( _episodeTransitionGra == null )
            {
                SetTransitionCurtain();
            }

            // The handler removes itself when it completes. If this runs again before completion,
            // the earlier subscription is dropped first, so the handler fires once.
            _episodeTransitionGra.AnimationState.Complete -= OnCurtainAniComplete;
            _episodeTransitionGra.AnimationState.Complete += OnCurtainAniComplete;
            var trackEntry = _episodeTransitionGra.AnimationState.SetAnimation( 0, isShow_ ? "IN" : "OUT", false );

            _episodeTransitionGra.gameObject.SetActive( true );
            trackEntry.timeScale = 1f;
        }
        void OnCurtainAniComplete( Spine.TrackEntry track )
        {
            // After an opening, _isOpening stays true; after a closing or a single open both flags
            // are cleared.
            _episodeTransitionGra.AnimationState.Complete -= OnCurtainAniComplete;

            if( _isSingleOpen )
            {
                if( OnTransitionOut != null )
                {
                    OnTransitionOut();
                }

                _isOpening = false;
                _isClosing = false;
            }
            else if( _isOpening )
            {
                if( OnTransitionIn != null )
                {
                    OnTransitionIn();
                }
            }
            else
            {
                if( OnTransitionOut != null )
                {
                    OnTransitionOut();
                }

                _isOpening = false;
                _isClosing = false;
            }
        }

        void SetTransitionCurtain()
        {
            // Builds the curtain from the loading_curtain resource held by ResourceManager.
            GameObject curtain = GameObject.Instantiate( SingletonForGameObject<ResourceManager>.Instance.Get( "loading_curtain" ), Utils.v3Zero, Utils.defaultRotation );

            curtain.transform.SetParent( transform );
            // Placed first among the children so the cover's other children draw over it.
            curtain.transform.SetAsFirstSibling();

            // SetParent keeps the world position by default, so local position and scale are reset
            // here to sit the curtain at this object's origin at its own scale.
            curtain.transform.localPosition = Utils.v3Zero;
            curtain.transform.localScale = Utils.v3One;

            _episodeTransitionGra = curtain.gameObject.GetComponent<SkeletonGraphic>();
        }

        //Ingame
        public void SetClosedCurtainReady()
        {
            goBlackBg.SetActive( false );
            goIcon.SetActive( false );

            if( _episodeTransitionGra == null )
            {
                SetTransitionCurtain();
            }

            // Sets the OUT animation without subscribing to Complete, so no transition event is
            // raised from this call.
            var trackEntry = _episodeTransitionGra.AnimationState.SetAnimation( 0, "OUT", false );


            _episodeTransitionGra.gameObject.SetActive( true );
            // A time scale of 0 holds the animation on its first frame until ShowCurtainTransition
            // sets a new one.
            trackEntry.timeScale = 0f;
        }

        //BlockerForIngameTransition

        public void ShowBlockerForTransition( bool isShow_ )
        {
            // Unlike the curtain, this activates the cover itself. The image starts at the
            // opposite alpha and fades over 1 s: showing goes 0 to 1, hiding 1 to 0, and then
            // OnBlockerAlphaComplete raises the event.
            _isOpening = isShow_;
            _isClosing = !isShow_;

            gameObject.SetActive( true );
            goBlackBg.SetActive( false );
            goIcon.SetActive( false );

            var color = blockerImg.color;
            color.a = isShow_ ? 0f : 1f;
            blockerImg.color = color;

            blockerImg.gameObject.SetActive( true );

            float nTargetAlpha = isShow_ ? 1f : 0f;

            blockerImg.DOFade( nTargetAlpha, 1f ).OnComplete( OnBlockerAlphaComplete );
        }

        /// <summary>
        /// Showing raises OnTransitionIn and leaves _isOpening set; hiding raises OnTransitionOut
        /// and clears both flags.
        /// </summary>
        void OnBlockerAlphaComplete()
        {
            if( _isOpening )
            {
                if( OnTransitionIn != null )
                {
                    OnTransitionIn();
                }
            }
            else
            {
                if( OnTransitionOut != null )
                {
                    OnTransitionOut();
                }

                _isOpening = false;
                _isClosing = false;
            }
        }

        public void ShowToolTip( bool isShow_ )
        {
            if( isShow_ )
            {
                // Coroutines are started by method name here, resolved at run time, so renaming a
                // coroutine means updating these strings too.
                StartCoroutine( "AppearToolTip" );
            }
            else
            {
                StartCoroutine( "DisAppearHideToolTip" );
            }
        }

        IEnumerator AppearToolTip()
        {
            // The icon starts at scale 0.7 and alpha 0, fades in over 0.5 s and grows to full size
            // over 0.8 s with an OutBack overshoot.
            var cg = goIcon.GetComponent<CanvasGroup>();

            cg.alpha = 0f;
            goIcon.transform.localScale = 0.7f * Utils.v3One;
            goIcon.SetActive( true );
            cg.DOFade( 1f, 0.5f );
            goIcon.transform.DOScale( 1f * Utils.v3One, 0.8f ).SetEase( Ease.OutBack );

            // The 1.5 s wait outlasts both the fade (0.5 s) and the scale (0.8 s), so
            // OnDecoInComplete fires after both end.
            yield return YieldInstructionCache.WaitForSeconds( 1.5f );

            OnDecoInComplete();
        }

        IEnumerator DisAppearHideToolTip()
        {
            // Fades out and shrinks to 0.8 over 0.3 s; the 0.5 s wait lets both tweens end before
            // the icon is deactivated and OnDecoOutComplete is raised.
            var cg = goIcon.GetComponent<CanvasGroup>();

            cg.alpha = 1f;
            cg.DOFade( 0f, 0.3f );
            goIcon.transform.DOScale( 0.8f * Utils.v3One, 0.3f );

            yield return YieldInstructionCache.WaitForSeconds( 0.5f );

            goIcon.SetActive( false );

            OnDecoOutComplete();
        }

        // AfterIngame
        public void ShowAfterIngameToolTip( bool isShow_ )
        {
            if( isShow_ )
            {
                // Same name-based starts as ShowToolTip; the coroutines it runs repeat the
                // tooltip's steps and timings.
                StartCoroutine( "AppearAfterIngameToolTip" );
            }
            else
            {
                StartCoroutine( "DisAppearAfterIngameToolTip" );
            }
        }

        IEnumerator AppearAfterIngameToolTip()
        {
            var cg = goIcon.GetComponent<CanvasGroup>();

            cg.alpha = 0f;
            goIcon.transform.localScale = 0.7f * Utils.v3One;
            goIcon.SetActive( true );
            cg.DOFade( 1f, 0.5f );
            goIcon.transform.DOScale( 1f * Utils.v3One, 0.8f ).SetEase( Ease.OutBack );

            yield return YieldInstructionCache.WaitForSeconds( 1.5f );

            OnDecoInComplete();
        }

        IEnumerator DisAppearAfterIngameToolTip()
        {
            var cg = goIcon.GetComponent<CanvasGroup>();

            cg.alpha = 1f;
            cg.DOFade( 0f, 0.3f );
            goIcon.transform.DOScale( 0.8f * Utils.v3One, 0.3f );

            yield return YieldInstructionCache.WaitForSeconds( 0.5f );

            goIcon.SetActive( false );

            OnDecoOutComplete();
        }

        //InGame
        /// <summary>
        /// Ingame
        /// </summary>
        public void ShowEpisodeTitleIntroduction( bool isShow_ )
        {
            if( isShow_ )
            {
                // Also started by method name, so the coroutine names must match these strings.
                StartCoroutine( "AppearEpisodeTitle" );
            }
            else
            {
                StartCoroutine( "DisAppearEpisodeTitle" );
            }
        }
        IEnumerator AppearEpisodeTitle()
        {
            GameObject chapter = chapterTitle.transform.GetChild( 0 ).gameObject;
            GameObject title = chapterTitle.transform.GetChild( 1 ).gameObject;

            chapter.SetActive( false );
            title.SetActive( false );

            chapterTitle.SetActive( true );

            // The chapter label is made transparent before activation so its 1 s fade starts from
            // invisible.
            Color color = chapter.GetComponent<LocalizationText>().color;
            color.a = 0;
            chapter.GetComponent<LocalizationText>().color = color;

            chapter.SetActive( true );
            var userEpisode = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.lobbyEpisode;
            // The label reads "Chapter " followed by the lobby episode number from the user data.
            chapter.GetComponent<LocalizationText>().text = "Chapter " + userEpisode;
            chapter.GetComponent<LocalizationText>().DOFade( 1, 1f );

            // The title is prepared 0.8 s in, while the chapter label is still fading in.
            yield return YieldInstructionCache.WaitForSeconds( 0.8f );

            // Turns the episode number into a script row id: 7 becomes 70000, 42 becomes 42000 and
            // 105 becomes 10500.
            if(userEpisode < 10){
                userEpisode *= 10000;
            }
            else if(userEpisode < 100){
                userEpisode *= 1000;
            }
            else{
                userEpisode *= 100;
            }

            title.GetComponent<LocalizationText>().text = SingletonForGameObject<TableManager>.Instance.GetscriptRow(userEpisode).script_en;

            var juicedText = title.GetComponent<JuicedText>();
            // Wait is (length − 1) × delayBetweenChar + durationPerChar + 0.5 s. Example: a
            // 12-character title with 0.05 and 0.3 waits 11 × 0.05 + 0.3 + 0.5 = 1.35 s.
            var delayTime = (title.GetComponent<LocalizationText>().text.Length - 1)* juicedText.delayBetweenChar + juicedText.durationPerChar + 0.5f;

            color = title.GetComponent<LocalizationText>().color;
            // Alpha is set back to 1 because DisAppearEpisodeTitle leaves the title faded to 0.
            color.a = 1;
            title.GetComponent<LocalizationText>().color = color;

            title.SetActive( true );

            yield return YieldInstructionCache.WaitForSeconds( delayTime );

            OnDecoInComplete();
        }

        /// <summary>
        /// Fades both labels to 0 over 0.7 s and raises OnDecoOutComplete after that same 0.7 s;
        /// the label objects stay active.
        /// </summary>
        IEnumerator DisAppearEpisodeTitle()
        {
            GameObject chapter = chapterTitle.transform.GetChild( 0 ).gameObject;
            GameObject title = chapterTitle.transform.GetChild( 1 ).gameObject;

            chapter.GetComponent<LocalizationText>().DOFade( 0, 0.7f );
            title.GetComponent<LocalizationText>().DOFade( 0, 0.7f );

            yield return YieldInstructionCache.WaitForSeconds( 0.7f );
            OnDecoOutComplete();
        }
        void OnEnable()
        {
        }

        void OnDisable()
        {
        }
    }
}
