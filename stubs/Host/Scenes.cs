// Stand-in host: builds each scene (Loading, MainScene, GameScene) when the engine stand-in loads
// it, with the project's own components wired as the scenes hold them.
using System.Collections.Generic;
using Coffee.UIExtensions;
using FancyScrollView;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the objects of each scene when SceneManager reports it loaded. Install first makes the
/// prefabs inside Engine.AssetScope, so they stay assets that are never awoken, updated or found.
/// It then subscribes OnSceneLoaded, removing the handler first so that a second Install does not
/// add it twice. OnSceneLoaded picks the builder by scene name and does nothing for any other name.
/// MainScene and GameScene share the same pieces: Common for cameras and managers, a canvas with
/// the coin and gem bar, a UIController holding the panels, the popup window, and a tutorial
/// overlay that gets 0 in the main scene and 1 in the game scene.
/// </summary>
static class Scenes
{
    public static void Install()
    {
        using (Engine.AssetScope())
        {
            Prefabs.Make();
        }
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Loading":
                Loading();
                break;
            case "MainScene":
                MainScene();
                break;
            case "GameScene":
                GameScene();
                break;
        }
    }

    static void Loading()
    {
        Go("GameMainLoop").AddComponent<GameMainLoop>();
        var audio = Go("AudioPlayer");
        audio.Add<AudioPlayer>("music", Go("Music", audio.transform).AddComponent<AudioSource>(),
            "effect", Go("Effect", audio.transform).AddComponent<AudioSource>());
        var transition = Go("SceneTransition", Go("SceneTransitionRoot").transform);
        transition.Add<SceneTransition>("m_animation", AddClips(transition, false, Clip("SceneTransitionFadeIn", 0.4f, "OnTotalBlack"),
            Clip("SceneTransitionFadeOut", 0.4f, "FinishAnima"), Clip("SceneTransitionIdle", 0.1f)));
        var canvas = MakeCanvas("Canvas");
        Go("Loading", canvas).Add<global::Loading>("proceed", Img(canvas, "Progress"));
    }

    /// <summary>
    /// Cameras, event system, object pool and effects: every playing scene holds them.
    /// </summary>
    static Camera Common()
    {
        MakeCamera("Main Camera", "MainCamera");
        var uiCamera = MakeCamera("UI Camera", "Untagged");
        Go("EventSystem").AddComponent<EventSystem>();
        Go("ObjectPoolMgr").AddComponent<ObjectPoolMgr>();
        Go("FXController").AddComponent<FXController>();
        return uiCamera;
    }

    static Transform Controller(Transform canvas)
    {
        var controller = Ui("UIController", canvas, 0, 0, 1080, 1920);
        controller.gameObject.Add<UIController>("cover", Img(controller, "Cover"));
        controller.gameObject.AddComponent<GraphicRaycaster>();
        AddClips(controller.gameObject, false, Clip("SceneTransitionShow", 0.3f), Clip("SceneTransitionHide", 0.3f));
        return controller;
    }

    static T Panel<T>(Transform controller, Panel_ID id, bool showAtStart) where T : Panel
    {
        return Ui(typeof(T).Name, controller, 0, 0, 1080, 1920).gameObject.Add<T>("Id", id, "ShowAtStart", showAtStart);
    }

    static void PopupWindow(Transform canvas)
    {
        var window = Ui("PopupWindowUI", canvas, 0, 0, 1080, 1920).gameObject;
        window.AddComponent<PopupWindowUI>();
        window.Add<PopupTips>("tipPrefabs", new List<GameObject>(Prefabs.Tips));
    }

    static Transform AssetLabels(Transform canvas, out GameObject gemUI)
    {
        var bar = Ui("TopBar", canvas, 0, 880, 1080, 120);
        var coinUI = Ui("Coin", bar, -300, 0);
        coinUI.gameObject.Add<PlayerCoinUI>("coin", Label(coinUI, "CoinText", "0"));
        gemUI = Ui("Gem", bar, 100, 0).gameObject;
        gemUI.Add<PlayerGemUI>("gem", Label(gemUI.transform, "GemText", "0"));
        return coinUI;
    }

    /// <summary>
    /// The tutorial's overlay: dialogs, the black mask with its unmasked hole and the thumb.
    /// </summary>
    static Tutorial MakeTutorial(Transform canvas, Camera uiCamera, int scene)
    {
        var root = Ui("Tutorial", canvas, 0, 0, 1080, 1920);
        var container = Go("Container", root);
        var mask = Img(container.transform, "BlackMask", 0, 0, 1080, 1920);
        var unmask = Ui("Unmask", container.transform).gameObject.AddComponent<Unmask>();
        var filter = mask.gameObject.AddComponent<UnmaskRaycastFilter>();
        filter.targetUnmask = unmask;
        container.SetActive(false);
        return root.gameObject.Add<Tutorial>("dialogContents", Asset<TextAsset>("TutorialDialog"),
            "dialogPrefab", Prefabs.DialogPopup.GetComponent<DialogPopup>(), "dialogParent", Ui("Dialogs", root, 0, 0, 1080, 1920),
            "roleDialogPos", Go("RoleDialogPos", root, 0, -300).transform, "container", container, "unmask", unmask,
            "thumb", Img(root, "Thumb").GetComponent<RectTransform>(), "uiCamera", uiCamera, "blackMask", mask, "unmaskRaycastFilter", filter, "Scene", scene);
    }

    static void MainScene()
    {
        var uiCamera = Common();
        var decorations = Go("DecorationManager");
        decorations.Add<DecorationManager>("worldRoot", Go("WorldRoot", decorations.transform, 0, 2).transform);
        var roles = Go("RoleMgr");
        roles.Add<RoleMgr>("rolePoint", Go("RolePoint", roles.transform, -2, -2).transform,
            "petPoint", Go("PetPoint", roles.transform, 2, -2).transform);

        var canvas = MakeCanvas("Canvas");
        AssetLabels(canvas, out _);
        var controller = Controller(canvas);

        var main = Panel<MainUI>(controller, Panel_ID.UI_Main, true);
        var mainRoot = main.transform;
        var buttons = Ui("Buttons", mainRoot, 0, 0, 1080, 1920);
        var decoBtn = Btn(buttons, "DecoBtn", -300, -700);
        var finger = Go("Finger", decoBtn.transform);
        finger.SetActive(false);
        var startBtn = Btn(buttons, "StartBtn", 0, -700);
        var costumeBtn = Btn(buttons, "CostumeBtn", 300, -700);
        var boxBtn = Btn(buttons, "BoxBtn", 400, 600);
        AddRedPoint(costumeBtn.transform, global::RedPoint.RedPointType.role_cup);
        AddRedPoint(boxBtn.transform, global::RedPoint.RedPointType.box);
        Btn(buttons, "StoreBtn", -400, 600);
        Btn(buttons, "SettingBtn", -400, 750);
        Btn(buttons, "LeftBtn", -450, 0);
        Btn(buttons, "RightBtn", 450, 0);
        Ui("BestScore", mainRoot, 0, 750).gameObject.Add<PlayerScoreUI>("score", Label(mainRoot, "BestScoreText", "", 0, 750));
        main.With("tests", Ui("Tests", mainRoot), "uicam", uiCamera, "boxTimer", Label(boxBtn.transform, "BoxTimer", "", 0, -80),
            "decoProceed", Label(mainRoot, "DecoProceed", "", -300, -600),
            "blackOverlay", Ui("BlackOverlay", mainRoot, 0, 0, 1080, 1920).gameObject.AddComponent<CanvasGroup>(),
            "btnsUI", buttons.gameObject.AddComponent<CanvasGroup>(), "boxIconAnimation", boxBtn.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>(),
            "finger", finger);

        var deco = Panel<DecoUI>(controller, Panel_ID.UI_Deco, false);
        var upgradeArea = Ui("UpgradeArea", deco.transform, 400, 200, 200, 120);
        deco.With("decoListUIPrefab", Prefabs.DecoRow, "_decoListParent", Ui("List", deco.transform, 0, 200, 1000, 800));

        CostumeScreen(Panel<Role_Cup_PetUI>(controller, Panel_ID.UI_Role_Cup_Pet, false));

        var income = Ui("IncomeAddition", canvas, 300, 400, 300, 100).gameObject;
        var incomeTips = Ui("Tips", income.transform);
        incomeTips.localScale = Vector3.zero;
        income.Add<IncomeAddition>("additionText", Label(income.transform, "Addition"), "BlinkParticle", Particle(income.transform, "Blink"),
            "AdditionParticle", Particle(income.transform, "AdditionParticle"), "canvasGroup", income.AddComponent<CanvasGroup>(),
            "cupParticle", Particle(income.transform, "CupParticle"), "tips", incomeTips, "tipsText", Label(incomeTips, "Text"));
        AddClips(income, false, Clip("IncomeAdditionBlink", 0.5f, "OnShowBlink"));

        PopupWindow(canvas);
        MakeTutorial(canvas, uiCamera, 0).With("decoBtn", decoBtn.GetComponent<RectTransform>(), "upgradeBtn", upgradeArea,
            "startGameBtn", startBtn.GetComponent<RectTransform>());
    }

    static void CostumeScreen(Role_Cup_PetUI screen)
    {
        var tabs = Ui("Tabs", screen.transform, 0, 700, 1080, 150);
        screen.With("btnRole", Tab(tabs, "RoleTab", -300, global::RedPoint.RedPointType.role),
            "btnCup", Tab(tabs, "CupTab", 0, global::RedPoint.RedPointType.cup),
            "btnPet", Tab(tabs, "PetTab", 300, global::RedPoint.RedPointType.pet), "buttonsParent", tabs,
            "roleScrollData", RoleSets.Instance, "cupScrollData", CupSets.Instance, "petScrollData", PetSets.Instance,
            "roleChoosing", Art("Sprites/roleChoosing"), "roleNotChoosing", Art("Sprites/roleNotChoosing"),
            "cupChoosing", Art("Sprites/cupChoosing"), "cupNotChoosing", Art("Sprites/cupNotChoosing"),
            "petChoosing", Art("Sprites/petChoosing"), "petNotChoosing", Art("Sprites/petNotChoosing"));
        View<RoleView, RoleCostumeScrollView>(screen.transform, IFancyScrollView.ViewType.Role, "curCostumeInfo", Prefabs.RoleCell);
        View<CupView, CupUIScrollView>(screen.transform, IFancyScrollView.ViewType.Cup, "curCupInfo", Prefabs.CupCell);
        View<PetView, PetUIScrollView>(screen.transform, IFancyScrollView.ViewType.Pet, "curPetInfo", Prefabs.PetCell);
    }

    static SwitchScrollViewBtn Tab(Transform tabs, string name, float x, RedPoint.RedPointType redPoint)
    {
        var tab = Btn(tabs, name, x, 0);
        AddRedPoint(tab.transform, redPoint);
        return tab.gameObject.AddComponent<SwitchScrollViewBtn>();
    }

    static void View<TView, TScroll>(Transform screen, IFancyScrollView.ViewType type, string infoField, GameObject cell)
        where TView : IFancyScrollView where TScroll : Component
    {
        var view = Ui(typeof(TView).Name, screen, 0, 0, 1080, 1400);
        var scroll = Ui("Scroll", view, 0, 200, 1000, 600).gameObject;
        var scroller = scroll.AddComponent<Scroller>();
        var scrollView = scroll.Add<TScroll>("scroller", scroller, "cellPrefab", cell);
        var choose = Btn(view, "ChooseBtn", 0, -500);
        var proceed = Ui("Proceed", view, 0, -400, 600, 40).gameObject.AddComponent<Slider>();
        view.gameObject.Add<TView>("viewType", type, "adIcon", Art("Sprites/ad"), "gemIcon", Art("Sprites/gem"), "coinIcon", Art("Sprites/coin"),
            "scrollView", scrollView, infoField, Label(choose.transform, "Info"), "curName", Label(view, "Name", "", 0, -150),
            "curDesc", Label(view, "Desc", "", 0, -220), "curInfo", Label(view, "InfoText", "", 0, -290),
            "left", Btn(view, "Left", -450, 200), "right", Btn(view, "Right", 450, 200), "chooseBtn", choose,
            "proceed", proceed, "proceedText", Label(proceed.transform, "Text"), "btnIcon", Img(choose.transform, "Icon", -80, 0, 50, 50));
    }

    static void AddRedPoint(Transform parent, RedPoint.RedPointType type)
    {
        Img(parent, "RedPoint", 40, 40, 30, 30).gameObject.Add<RedPoint>("redPointType", type);
    }

    static ParticleSystem Particle(Transform parent, string name)
    {
        return Ui(name, parent).gameObject.AddComponent<ParticleSystem>();
    }

    static void GameScene()
    {
        var uiCamera = Common();
        var logic = Go("PopstarLogic");
        var blocks = Go("Blocks", logic.transform, 0, -3.5f).transform;
        logic.Add<PopstarLogic>("BlockPrefab", Prefabs.Block, "ChestPrefab", Prefabs.Chest, "GemPrefab", Prefabs.Gem, "BlockParent", blocks);
        var bar = Go("BarLogic", null, 0, 3);
        bar.Add<BarLogic>("RoleAudio", bar.AddComponent<AudioSource>(), "Level2", Go("Level2", bar.transform),
            "Level3", Go("Level3", bar.transform), "Level4", Go("Level4", bar.transform), "CoinPrefab", Asset<GameObject>("Prefabs/Coin"),
            "SpawnPoint", Go("SpawnPoint", bar.transform, -1.5f, -0.8f).transform, "PetPoint", Go("PetPoint", bar.transform, 1.8f, 0).transform,
            "conveyor", Go("Conveyor", bar.transform, 0, -1).AddComponent<SkeletonAnimation>());
        Go("GameLogic").AddComponent<GameLogic>();
        var hammer = Go("Hammer");
        Go("HammerSprite", hammer.transform);
        AddClips(hammer, false, Clip("HammerIdle", 1f, null, true), Clip("Hammer", 0.4f, "OnEnd"));
        hammer.AddComponent<Hammer>();

        var canvas = MakeCanvas("Canvas");
        var coinUI = AssetLabels(canvas, out GameObject gemUI);
        var controller = Controller(canvas);
        var game = Panel<GameUI>(controller, Panel_ID.UI_Main, true);
        var ui = game.transform;
        var bonus = Go("Bonus", ui, 0, 300);
        var colorBtn = Btn(ui, "ChangeColorBtn", -300, -880).transform;
        var hammerBtn = Btn(ui, "HammerBtn", 0, -880).transform;
        var shuffleBtn = Btn(ui, "ShuffleBtn", 300, -880).transform;
        game.With("TargetScore", Label(ui, "TargetScore", "", -300, 780), "CurrentScore", Label(ui, "CurrentScore", "", 0, 780),
            "DayText", Label(ui, "Day", "", 300, 780), "changeColorRemnantTimes", Label(colorBtn, "Times"),
            "hammerRemnantTimes", Label(hammerBtn, "Times"), "shuffleRemnantTimes", Label(shuffleBtn, "Times"),
            "colorGem", Img(colorBtn, "Gem", 40, 0, 30, 30), "hammerGem", Img(hammerBtn, "Gem", 40, 0, 30, 30),
            "shuffleGem", Img(shuffleBtn, "Gem", 40, 0, 30, 30), "BonusScoreText", Label(bonus.transform, "BonusScore"),
            "StartPlusScore", Label(ui, "StartPlusScore"), "bonus", bonus, "passLevel", Go("PassLevel", ui),
            "passLevelParticle", Particle(ui, "PassLevelParticle"));

        var boxUI = Panel<GameBoxUI>(controller, Panel_ID.UI_GameBox, false);
        var slot = Ui("BoxSlot", boxUI.transform, 0, 0, 100, 100);
        slot.gameObject.AddComponent<CanvasGroup>();
        slot.gameObject.Add<BoxItemUI>("info", Label(slot, "Info"));
        slot.gameObject.SetActive(false);
        boxUI.With("boxItemUI", slot, "boxesUIParent", Ui("Slots", boxUI.transform, 0, 650, 600, 100), "box", Go("FlyingBox", boxUI.transform),
            "gemObj", Go("FlyingGem", boxUI.transform), "gemUITarget", gemUI.transform, "playerAssetGemUI", gemUI,
            "coinUITarget", coinUI);

        var colorUI = Panel<ChangeColorUI>(controller, Panel_ID.UI_ChangeColor, false);
        var container = Ui("Container", colorUI.transform, 0, 0, 500, 150);
        var colors = Ui("Colors", container, 0, 0, 500, 150);
        var colorBlocks = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            colorBlocks[i] = Btn(colors, ((BlockColor)i).ToString(), i * 100 - 200, 0).gameObject;
            colorBlocks[i].tag = "color";
        }
        var brush = Go("Brush", colorUI.transform);
        AddClips(brush, false, Clip("Brush", 0.5f, "OnEnd"));
        colorUI.With("colorBlock", colorBlocks, "brush", brush.AddComponent<Brush>(), "colors", colors, "container", container);

        PopupWindow(canvas);
        var playRect = Ui("FirstPlayRect", canvas, 0, 0, 120, 60);
        playRect.gameObject.Add<Fit2WorldPos>("worldPos", Go("FirstPlayPoint", blocks, -2.4f, -2.1f).transform, "uiCam", uiCamera);
        MakeTutorial(canvas, uiCamera, 1).With("firstPlayRect", playRect.GetComponent<Fit2WorldPos>());
    }
}
