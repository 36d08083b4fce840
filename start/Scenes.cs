// The scenes the Unity editor saved, built in code when SceneManager loads them (EngineHost.sceneBuilder):
// Container (build index 0), Loader, Lobby, Game, Prologue and Reconnect. Each scene's controller sits on its first
// root object, named as the class, because SceneTransitionManager finds it there by name. Awake runs once the
// builder returns, so every field is set before the game's code sees it.
using System;
using System.Collections.Generic;
using DorteRia;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRiaStart
{
    public static class Scenes
    {
        public static readonly string[] Names = { "Container", "Loader", "Lobby", "Game", "Prologue", "Reconnect" };

        public static bool Build(string name)
        {
            switch (name)
            {
                case "Container": Container(); return true;
                case "Loader": Loader(); return true;
                case "Lobby": Lobby(); return true;
                case "Game": Game(); return true;
                case "Prologue": Prologue(); return true;
                case "Reconnect": Kit.Go("Reconnect", null, typeof(Reconnect)); return true;
            }
            return false;
        }

        // ---------------------------------------------------------------- Container
        // What outlives the Loader scene: the Container with its cameras and UI roots, and the managers that need
        // inspector data or must not be made in the Loader scene (which is unloaded) under the binding list.
        static void Container()
        {
            GameObject root = Kit.Go("Container", null, typeof(Container));
            Container c = root.GetComponent<Container>();
            Transform t = root.transform;

            c.uiCamera = Kit.Add<Camera>("UICamera", t);
            c.lobbyCamera = Kit.Add<Camera>("LobbyCamera", t);
            c.gameCamera = Kit.Add<Camera>("GameCamera", t);
            foreach (Camera cam in new[] { c.uiCamera, c.lobbyCamera, c.gameCamera })
            {
                cam.orthographic = true;
                cam.gameObject.AddComponent<DynamicScreen>();   // sets the orthographic size from the screen in its Awake
                cam.transform.localPosition = new Vector3(0f, 0f, -10f);
            }

            c.lobbyBGImg = Kit.Image("LobbyBG", t).gameObject;
            c.ingameBGImg = Kit.Image("IngameBG", t).gameObject;
            c.lobbyUI = LobbyUI(t);
            c.gameUI = GameUI(t);
            c.loadingUI = LoadingUI(t);
            c.goLetterBox = Kit.Go("LetterBox", t);
            Kit.Image("top", c.goLetterBox.transform);
            Kit.Image("bottom", c.goLetterBox.transform);
            c.goContainerBindingList = BindingList(t);

            Kit.Fill(root);
        }

        static GameObject BindingList(Transform parent)
        {
            Transform list = Kit.Go("ContainerBindingList", parent).transform;

            Kit.Add<ResourceManager>("ResourceManager", list).arrResouce = Prefabs.resourceList;

            SoundManager sound = Kit.Add<SoundManager>("SoundManager", list);
            sound.arrBGM = Prefabs.bgm;
            sound.arrSFX = Prefabs.sfx;

            Kit.Add<FontManager>("FontManager", list).arrFont = new[] { Prefabs.font };

            CommonResource common = Kit.Add<CommonResource>("CommonResource", list);
            common.arrClearConditionIcon = Prefabs.clearConditionIcons;
            common.arrLobbyBackground = Prefabs.lobbyBackgrounds;

            HighlightManager highlight = Kit.Add<HighlightManager>("HighlightManager", list);
            highlight.transWorld = Kit.Go("HighlightWorld", highlight.transform).transform;
            GameObject highlightCanvas = Kit.Go("HighlightCanvas", highlight.transform, typeof(RectTransform), typeof(Canvas));
            highlight.transCanvas = highlightCanvas.transform;

            GameObject popupCanvas = Kit.Go("CanvasPopup", list, typeof(RectTransform), typeof(Canvas));
            Kit.Go("PopupManager", popupCanvas.transform, typeof(PopupManager));

            Kit.Go("TableManager", list, typeof(TableManager));
            Kit.Go("AssetBundleManager", list, typeof(AssetBundleManager));
            Kit.Go("DorteRiaDK", list, typeof(DorteRiaDK));
            GameObject irv = Kit.Go("IRVManager", list, typeof(InternetReachabilityVerifier), typeof(IRVManager));
            irv.GetComponent<IRVManager>().internetReachabilityVerifier = irv.GetComponent<InternetReachabilityVerifier>();
            return list.gameObject;
        }

        // The lobby's UI canvas: coin bar, play button, furniture select board, dialogue board, cheat box.
        // Inactive at load: Lobby.StartScene turns it on before it first asks LobbyUIManager for anything.
        static GameObject LobbyUI(Transform parent)
        {
            GameObject ui = Kit.Go("CanvasLobbyUI", parent, typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(LobbyUIManager));
            LobbyUIManager m = ui.GetComponent<LobbyUIManager>();

            Transform coin = Kit.Go("uiTopCoinBar", ui.transform).transform;
            m.uiTopCoinBar = new UITopCoinBar { coinBtn = new LobbyValueBtn() };
            m.uiTopCoinBar.coinBtn.btn = Kit.Button("coinBtn", coin);
            m.uiTopCoinBar.coinBtn.txt = Kit.Text("coinTxt", m.uiTopCoinBar.coinBtn.btn.transform);
            m.uiTopCoinBar.coinBtn.slideType = SlideType.UP;
            m.uiTopCoinBar.coinBtn.gap = 200;

            Transform play = Kit.Go("uiPlayButton", ui.transform).transform;
            UIPlayButton pb = m.uiPlayButton = new UIPlayButton();
            pb.playBtn = Kit.Button("playBtn", play);
            pb.levelTxt = Kit.Text("levelTxt", pb.playBtn.transform);
            GameObject button = Kit.Go("Button", pb.playBtn.transform);          // UIPlayButton.Show: playBtn/Button/InfiniteLevel
            Kit.Image("InfiniteLevel", button.transform).gameObject.SetActive(false);
            pb.playGuide = Kit.Go("playGuide", play, typeof(RectTransform), typeof(CanvasGroup));
            pb.guideTxt = Kit.Text("guideTxt", pb.playGuide.transform);

            Transform select = Kit.Go("uiSelectBoard", ui.transform).transform;
            UISelectBoard sb = m.uiSelectBoard = new UISelectBoard();
            sb.boardObj = Kit.Image("boardObj", select).gameObject;
            sb.buttonRoot = Kit.Go("buttonRoot", sb.boardObj.transform).transform;
            sb.confirmBtn = Kit.Button("confirmBtn", sb.boardObj.transform);
            sb.cancelBtn = Kit.Button("cancelBtn", sb.boardObj.transform);

            Transform script = Kit.Go("uiScriptBoard", ui.transform).transform;
            UIScriptBoard db = m.uiScriptBoard = new UIScriptBoard();
            db.letterBox = Kit.Go("letterBox", script, typeof(RectTransform), typeof(CanvasGroup));
            db.characterRoot = Kit.Go("characterRoot", script).transform;
            db.boardBtn = Kit.Button("boardBtn", script);
            db.nameTxt = Kit.Text("nameTxt", db.boardBtn.transform);
            db.scriptTxt = Kit.Text("scriptTxt", db.boardBtn.transform);

            Transform cheat = Kit.Go("inputBox", ui.transform).transform;
            LobbyCheat lc = m.inputBox = new LobbyCheat();
            lc.button = Kit.Button("cheatBtn", cheat);
            lc.objInput = Kit.Go("objInput", cheat);
            lc.inputLevel = Kit.Input("inputLevel", lc.objInput.transform);
            lc.objInput2 = Kit.Go("objInput2", cheat);
            lc.inputLevel2 = Kit.Input("inputLevel2", lc.objInput2.transform);
            lc.objInput.SetActive(false);       // opened by the cheat button, which StartScene hides
            lc.objInput2.SetActive(false);

            ui.SetActive(false);
            return ui;
        }

        // The level's UI canvas. Inactive at load: IngameUIManager.Start reads the user data, which exists only
        // after the Loader has run; Game.StartScene turns it on.
        static GameObject GameUI(Transform parent)
        {
            GameObject ui = Kit.Go("CanvasGameUI", parent, typeof(RectTransform), typeof(Canvas), typeof(IngameUIManager));
            IngameUIManager m = ui.GetComponent<IngameUIManager>();
            m.btnOption = Kit.Button("btnOption", ui.transform);
            m.ImgPowerUpGauge = Kit.Image("ImgPowerUpGauge", ui.transform);
            m.ImgPowerUpGauge.type = Image.Type.Filled;
            m.TxtLevel = Kit.Text("TxtLevel", ui.transform);
            m.TxtMoveCount = Kit.Text("TxtMoveCount", ui.transform);
            m.TrfmClearCondition = Kit.Go("TrfmClearCondition", ui.transform).transform;
            m.TrfmClearCondition.localPosition = new Vector3(-520f, 260f, 0f);     // the goals at the top left, beside the board
            m.prefabClearCondition = Prefabs.Get("ClearCondition");
            m.prefabToastMsgLevelClear = Prefabs.Get("ToastMessageLevelClear");
            ui.SetActive(false);
            return ui;
        }

        // The cover over scene changes (CoverManager). Active at load, so that its Awake registers it (it then
        // hides itself).
        static GameObject LoadingUI(Transform parent)
        {
            GameObject ui = Kit.Go("CanvasCoverManager", parent, typeof(RectTransform), typeof(Canvas), typeof(CoverManager));
            CoverManager m = ui.GetComponent<CoverManager>();
            m.goBlackBg = Kit.Image("goBlackBg", ui.transform).gameObject;
            m.goIcon = Kit.Go("goIcon", ui.transform, typeof(RectTransform), typeof(CanvasGroup));
            Kit.Image("loadingIcon", m.goIcon.transform);
            m.prefabLoading = Prefabs.Get("CanvasLoading");
            m.blockerImg = Kit.Image("blockerImg", ui.transform);
            m.blockerImg.color = new Color(0f, 0f, 0f, 0f);
            m.chapterTitle = Kit.Go("chapterTitle", ui.transform, typeof(RectTransform));
            Kit.Add<LocalizationText>("chapter", m.chapterTitle.transform);              // child 0
            Kit.Go("title", m.chapterTitle.transform, typeof(LocalizationText), typeof(JuicedText));   // child 1
            m.chapterTitle.SetActive(false);
            return ui;
        }

        // ---------------------------------------------------------------- Loader
        static void Loader()
        {
            GameObject root = Kit.Go("Loader", null, typeof(RectTransform), typeof(Canvas), typeof(Loader));
            Loader l = root.GetComponent<Loader>();
            Kit.Image("background", root.transform).sprite = new Sprite("loading_bg");
            l.bar = Kit.Image("bar", root.transform).gameObject;
            l.tfProgress = Kit.Text("tfProgress", root.transform);
            l.tfUID = Kit.Text("tfUID", root.transform);
            l.blockerImg = Kit.Image("blockerImg", root.transform);
            l.blockerImg.color = new Color(0f, 0f, 0f, 0f);
        }

        // ---------------------------------------------------------------- Lobby
        static void Lobby()
        {
            GameObject root = Kit.Go("Lobby", null, typeof(Lobby));
            root.GetComponent<Lobby>().trailerHandler = Kit.Add<TrailerManager>("TrailerManager", root.transform);
        }

        // ---------------------------------------------------------------- Game
        // The level's objects (their Awake sets IngameManager's statics; BoardHandler.Start makes the chip
        // selector) sit under the Game controller; IngameManager and ControlManager are made when first asked for.
        static void Game()
        {
            GameObject root = Kit.Go("Game", null, typeof(Game));
            root.GetComponent<Game>().prefabPoolOfIngameEffects = Prefabs.Get("PoolIngameEffects");
            Kit.Go("LevelProperty", root.transform, typeof(LevelProperty));
            Kit.Add<PrefabStorage>("PrefabStorage", root.transform).cItems = new List<PrefabStorage.PrefabStorageItem>(Prefabs.storageItems);
            Kit.Go("BoardHandler", root.transform, typeof(BoardHandler));
            Kit.Go("InputModule", root.transform, typeof(InputModule));
        }

        // ---------------------------------------------------------------- Prologue
        static void Prologue()
        {
            GameObject root = Kit.Go("Prologue", null, typeof(RectTransform), typeof(Canvas), typeof(Prologue));
            Prologue p = root.GetComponent<Prologue>();
            Kit.Image("background", root.transform).sprite = new Sprite("prologue_bg");
            p.namePanel = Kit.Image("namePanel", root.transform).gameObject;
            Kit.Text("question", p.namePanel.transform, "What's your name?");
            p.nameInput = Kit.Input("nameInput", p.namePanel.transform);
            p.confirmBtn = Kit.Button("confirmBtn", p.namePanel.transform);
            Kit.Add<LocalizationText>("label", p.confirmBtn.transform).stringTableID = 1;   // the table's "OK"
            p.namePanel.SetActive(false);       // the question shows once the scene is revealed (OnSceneReady)
            Kit.Fill(root);
        }
    }
}
