/*
 * Switches between already loaded scenes behind a loading cover, driven by the cover's animation
 * events. ChangeScene stores the target, picks a transition kind from the current and target scene
 * types, and shows the cover. The cover's fade-in handler swaps the active scene and shows a
 * decoration. The reveal waits for two flags, the decoration being in and the new scene setting
 * isSceneReady; whichever arrives second starts hiding the cover. The fade-out handler then tells
 * the scene it is ready and clears the per-change state. Init must run first to hook the cover's
 * events.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace DorteRia
{
    public class SceneTransitionManager : SingletonForGameObject<SceneTransitionManager>
    {
        /// <summary>
        /// Caches each scene type's first root object, keyed by the enum's int value.
        /// </summary>
        Dictionary<int, GameObject> sceneComponentsDic = new Dictionary<int, GameObject>();

        public Scene currentScene;
        public SceneType currentSceneType;

        private CoverManager _coverManager;
        private SceneTransitionType _currentTransitionType;
        /// <summary>
        /// _isSceneReady and _isCoverReady are the two halves of the reveal rendezvous.
        /// _isForceReady marks that a loader-to-lobby-script change has already passed its first
        /// fade-out.
        /// </summary>
        bool _isSceneReady;
        bool _isCoverReady;
        bool _isForceReady;

        /// <summary>
        /// These hold the target, parameter and unload choice of the change in progress, kept from
        /// ChangeScene until OnFadeOutComplete clears them. A second ChangeScene before then
        /// overwrites them.
        /// </summary>
        SceneType _typeHolder;
        SceneParamData _paramHolder;
        bool _afterRemoveHolder;

        /// <summary>
        /// Scenes report readiness by setting this to true, which may trigger the reveal. Setting
        /// it to false only stores the flag.
        /// </summary>
        public bool isSceneReady
        {
            get { return _isSceneReady; }
            set
            {
                _isSceneReady = value;
                if (value)
                {
                    CheckTransitionState();
                }
            }
        }

        public void Init()
        {
            this.currentScene = SceneManager.GetActiveScene();
            this.currentSceneType = SceneType.E_LOADER;
            this.sceneComponentsDic.Clear();    // a second start (Reconnect) left the roots of the unloaded scenes here
            this._isSceneReady = false;         // and the ready flags of a change it cut short
            this._isCoverReady = false;
            this._isForceReady = false;

            // The cover comes from Container's loadingUI object, which must carry a CoverManager.
            // These four events drive every later step of a change.
            this._coverManager = SingletonForGameObject<Container>.Instance.loadingUI.GetComponent<CoverManager>();
            this._coverManager.OnTransitionIn += OnFadeInComplete;
            this._coverManager.OnTransitionOut += OnFadeOutComplete;
            this._coverManager.OnDecoInComplete += OnDecoInComplete;
            this._coverManager.OnDecoOutComplete += OnDecoOutComplete;
        }

        /// <summary>
        /// Passing afterRemove_ as true also unloads the outgoing scene during the switch, instead
        /// of only deactivating its root.
        /// </summary>
        public void ChangeScene(SceneType type_, SceneParamData param_ = null, bool afterRemove_ = false )
        {
            this._typeHolder = type_;
            this._paramHolder = param_;
            this._afterRemoveHolder = afterRemove_;

            // currentSceneType still names the outgoing scene at this point, so the kind comes
            // from the pair. For example, lobby to game gives E_LOBBY_TO_INGAME.
            SetTransitionType(this.currentSceneType, type_);
            ShowTransition(true);
        }

        /// <summary>
        /// Called with true to start a change and with false, via OnDecoOutComplete, to end it. The
        /// cover object is activated here on show, but it is deactivated only in OnFadeOutComplete.
        /// </summary>
        private void ShowTransition(bool isShow_)
        {
            if (isShow_)
            {
                this._coverManager.gameObject.SetActive(true);
            }
            switch (this._currentTransitionType)
            {
                // show curtain animation after  next scene's ready
                case SceneTransitionType.E_PROLOGUE_TO_LOBBY:
                case SceneTransitionType.E_INGAME_TO_LOBBY:
                case SceneTransitionType.E_LOBBY_TO_LOBBY:
                case SceneTransitionType.E_LOBBY_TO_INGAME:
                    // The scene switch is left to OnFadeInComplete, which runs on the cover's
                    // OnTransitionIn event.
                    this._coverManager.ShowCurtainTransition(isShow_, false);
                    break;

                // switch scene after loader's transition is done
                case SceneTransitionType.E_LOADER_TO_LOBBY_SCRIPT:
                    if (isShow_)
                    {
                        // The switch happens later in OnFadeInComplete. OnFadeOutComplete then
                        // calls ShowCurtainTransition(false, false) on its first pass.
                        this._coverManager.SetClosedCurtainReady();
                    }
                    this._coverManager.ShowBlockerForTransition(isShow_);
                    break;

                // switch scene immediately
                case SceneTransitionType.E_LOADER_TO_LOBBY:
                case SceneTransitionType.E_LOADER_TO_PROLOGUE:
                    // The switch happens at once without waiting for a cover event; it relies on
                    // ChangeScene having already filled the holders.
                    this._coverManager.ShowBlockerForTransition(!isShow_);
                    if (isShow_)
                    {
                        SwitchActiveScene();
                    }
                    break;

                // E_DEFAULT only activates the cover object and starts no cover animation.
                case SceneTransitionType.E_DEFAULT:
                default:
                    break;
            }
        }

        /// <summary>
        /// Lobby to lobby keeps the same scene and only asks it to start a new episode. Every other
        /// kind swaps the active scene here, before any decoration is shown.
        /// </summary>
        public void OnFadeInComplete()
        {
            // switch scene right after fadeIn-transition
            if (this._currentTransitionType == SceneTransitionType.E_LOBBY_TO_LOBBY)
            {
                SwitchEpisode();
            }
            else
            {
                SwitchActiveScene();
            }

            switch (this._currentTransitionType)
            {
                case SceneTransitionType.E_INGAME_TO_LOBBY:
                    this._coverManager.ShowAfterIngameToolTip(true);
                    // This runs after the switch, so the lobby scene is already active when
                    // ProcessAfterGameEnd is called.
                    SingletonForGameObject<IngameManager>.Instance.ProcessAfterGameEnd();
                    break;

                case SceneTransitionType.E_LOBBY_TO_INGAME:
                    this._coverManager.ShowToolTip(true);
                    break;

                case SceneTransitionType.E_PROLOGUE_TO_LOBBY:
                case SceneTransitionType.E_LOBBY_TO_LOBBY:
                    this._coverManager.ShowEpisodeTitleIntroduction(true);
                    break;

                // otherwise, in this transition, show only fadeOut animation
                case SceneTransitionType.E_DEFAULT:
                case SceneTransitionType.E_LOADER_TO_LOBBY:
                case SceneTransitionType.E_LOADER_TO_LOBBY_SCRIPT:
                default:
                    // Kinds without a decoration count the cover as ready at once.
                    OnDecoInComplete();
                    break;
            }
        }

        /// <summary>
        /// Reached from the cover's OnDecoInComplete event, or directly for undecorated kinds.
        /// Reveals at once if the scene already reported ready.
        /// </summary>
        public void OnDecoInComplete()
        {
            this._isCoverReady = true;
            if (this._isSceneReady)
            {
                OnSceneReadyToReveal();
            }
        }

        /// <summary>
        /// This is the scene half of the rendezvous, reached only through the isSceneReady setter.
        /// If the scene reports ready before the decoration is in, nothing happens here and
        /// OnDecoInComplete reveals later.
        /// </summary>
        private void CheckTransitionState()
        {
            this._isSceneReady = true;
            if (this._isCoverReady)
            {
                OnSceneReadyToReveal();
            }
        }

        /// <summary>
        /// Hides the decoration shown in OnFadeInComplete. For kinds without one, it goes straight
        /// to hiding the cover.
        /// </summary>
        public void OnSceneReadyToReveal()
        {
            switch (this._currentTransitionType)
            {
                case SceneTransitionType.E_INGAME_TO_LOBBY:
                    this._coverManager.ShowAfterIngameToolTip(false);
                    break;
                case SceneTransitionType.E_LOBBY_TO_INGAME:
                    this._coverManager.ShowToolTip(false);
                    break;

                case SceneTransitionType.E_PROLOGUE_TO_LOBBY:
                case SceneTransitionType.E_LOBBY_TO_LOBBY:
                    this._coverManager.ShowEpisodeTitleIntroduction(false);
                    break;

                case SceneTransitionType.E_DEFAULT:
                case SceneTransitionType.E_LOADER_TO_LOBBY:
                case SceneTransitionType.E_LOADER_TO_LOBBY_SCRIPT:
                default:
                    OnDecoOutComplete();
                    break;
            }
        }

        /// <summary>
        /// Runs on the cover's OnDecoOutComplete event and ends the change through
        /// ShowTransition(false).
        /// </summary>
        public void OnDecoOutComplete()
        {
            ShowTransition(false);
        }

        /// <summary>
        /// Runs on the cover's OnTransitionOut event.
        /// </summary>
        public void OnFadeOutComplete()
        {
            // when script's transition is done then let's start not only EpisodeScript but its lobby
            if (!this._isForceReady && this._currentTransitionType == SceneTransitionType.E_LOADER_TO_LOBBY_SCRIPT)
            {
                // Set so that the next fade-out of this change takes the normal path; it is reset
                // with the other flags below.
                this._isForceReady = true;
                this._coverManager.ShowCurtainTransition(false, false);
                return;
            }

            // Flags and holders are cleared only after OnSceneReady, so the scene receives the
            // parameter before it is nulled and the next ChangeScene starts from cleared state.
            this._coverManager.gameObject.SetActive(false);

            // The component is fetched by type name, so, for example, the Lobby scene's first root
            // must hold a component of type Lobby.
            GetCurrentSceneComponent().GetComponent(GetName(this.currentSceneType)).SendMessage("OnSceneReady", this._paramHolder);

            this._isSceneReady = false;
            this._isCoverReady = false;
            this._isForceReady = false;


            this._typeHolder = SceneType.E_NONE;
            this._paramHolder = null;
            this._afterRemoveHolder = false;
        }

        /// <summary>
        /// Order matters here. The outgoing root is ended and hidden while currentSceneType still
        /// names it. Only then do currentScene and currentSceneType move to _typeHolder, so the
        /// second GetCurrentSceneComponent finds the new root.
        /// </summary>
        private void SwitchActiveScene()
        {
            GameObject sceneRoot = GetCurrentSceneComponent();
            sceneRoot.GetComponent(GetName(this.currentSceneType)).SendMessage("EndScene");
            sceneRoot.SetActive(false);

            // UnloadSceneAsync only starts the unload, and the switch below continues without
            // waiting for it.
            if (this._afterRemoveHolder)
            {
                // already loaded Scene will be removed only
                SceneManager.UnloadSceneAsync(this.currentScene);
            }

            string newSceneName = GetName(this._typeHolder);

            // activate the next scene
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(newSceneName));
            // The target is looked up by name, so it must already be loaded for SetActiveScene to
            // succeed.
            this.currentScene = SceneManager.GetSceneByName(newSceneName);
            this.currentSceneType = this._typeHolder;

            sceneRoot = GetCurrentSceneComponent();
            sceneRoot.SetActive(true);
            sceneRoot.GetComponent(newSceneName).SendMessage("StartScene", this._paramHolder);
        }

        /// <summary>
        /// Uses _typeHolder, which for lobby to lobby equals the current type, so the message goes
        /// to the running lobby's component.
        /// </summary>
        private void SwitchEpisode()
        {
            GameObject sceneRoot = GetCurrentSceneComponent();
            sceneRoot.GetComponent(GetName(this._typeHolder)).SendMessage("StartNewEpisode");
        }

        /// <summary>
        /// Apart from the loader-to-lobby split, only the listed pairs get a named kind; every
        /// other pair falls back to E_DEFAULT.
        /// </summary>
        private void SetTransitionType(SceneType fromType_, SceneType toType_)
        {
            if (toType_ == SceneType.E_LOBBY)
            {
                switch (fromType_)
                {
                    case SceneType.E_LOADER:
                        // GetEpisodeTrailer creates and saves a fresh record if none exists. On a
                        // first launch hasPassedStart is therefore false, which selects
                        // E_LOADER_TO_LOBBY_SCRIPT.
                        BasicUserData user = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
                        EpisodeTrailerUser trailerUser = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(user.lobbyEpisode);
                        if (trailerUser.hasPassedStart)
                        {
                            this._currentTransitionType = SceneTransitionType.E_LOADER_TO_LOBBY;
                        }
                        else
                        {
                            this._currentTransitionType = SceneTransitionType.E_LOADER_TO_LOBBY_SCRIPT;
                        }
                        break;

                    case SceneType.E_LOBBY: this._currentTransitionType = SceneTransitionType.E_LOBBY_TO_LOBBY; break;
                    case SceneType.E_PROLOGUE: this._currentTransitionType = SceneTransitionType.E_PROLOGUE_TO_LOBBY; break;
                    case SceneType.E_INGAME: this._currentTransitionType = SceneTransitionType.E_INGAME_TO_LOBBY; break;

                    default: this._currentTransitionType = SceneTransitionType.E_DEFAULT; break;
                }
            }
            else if (fromType_ == SceneType.E_LOADER && toType_ == SceneType.E_PROLOGUE)
            {
                this._currentTransitionType = SceneTransitionType.E_LOADER_TO_PROLOGUE;
            }
            else if (fromType_ == SceneType.E_LOBBY && toType_ == SceneType.E_INGAME)
            {
                this._currentTransitionType = SceneTransitionType.E_LOBBY_TO_INGAME;
            }
            else
            {
                this._currentTransitionType = SceneTransitionType.E_DEFAULT;
            }
        }

        /// <summary>
        /// Takes the current scene's first root object on first use and reuses it for that scene
        /// type afterwards. Each scene's controlling object must therefore be its first root.
        /// </summary>
        GameObject GetCurrentSceneComponent()
        {
            if (sceneComponentsDic.ContainsKey((int)this.currentSceneType))
            {
                return sceneComponentsDic[(int)this.currentSceneType];
            }

            GameObject sceneRoot = this.currentScene.GetRootGameObjects()[0];
            sceneComponentsDic[(int)this.currentSceneType] = sceneRoot;
            return sceneRoot;
        }

        /// <summary>
        /// The returned string serves as both the scene name and the component type name. Unmapped
        /// types return "??".
        /// </summary>
        string GetName(SceneType type_)
        {
            switch (type_)
            {
                case SceneType.E_LOADER: return "Loader";
                case SceneType.E_PROLOGUE: return "Prologue";
                case SceneType.E_LOBBY: return "Lobby";
                case SceneType.E_INGAME: return "Game";
            }
            return "??";
        }
    }
}
