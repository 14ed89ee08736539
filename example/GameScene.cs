/*
 * Builds the whole game scene in code and hands back references to its main objects. Build opens a
 * new scene and lets the constructor make an inactive "Prefabs" root. It then runs BuildAll and
 * closes the build, so every template parked under that root stays inactive while the live objects
 * do not. BuildAll makes one root object per controller first, then the camera, heroes, opponent,
 * road, comets and spawnable objects. It wires these into Game and last builds the UI panels under
 * one canvas. Every node goes through Node or UINode and then Place, and every routed button calls
 * the UIController held in ui.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's scene, built in code: every object the scripts reach, with the serialized fields and
/// the children they look for. The singletons come first, then the world, then Game (its Start
/// resets the round, so it runs after the others), then the panels, which start hidden.
/// </summary>
public class GameScene
{
    /// <summary>Radius of the tube on which the heroes and every item sit.</summary>
    public const float TubeRadius = 4f;

    /// <summary>
    /// Which of the eight positions round the tube each obstacle covers, as steps from its own
    /// angle. The heroes fly in a pair on opposite sides (h and h+4), so each shape leaves a free
    /// pair; "Obstacle 6" lets a player who follows the tutorial's hints pass both of its obstacles.
    /// </summary>
    public static readonly int[][] ObstacleShapes =
    {
        new[] { 0 }, new[] { 0, 1 }, new[] { 0, 4 }, new[] { 0, 1, 4 }, new[] { 0, 2 }, new[] { 2, 6 },
        new[] { 0, 1, 2 }, new[] { 0, 3 }, new[] { 1, 5 }, new[] { 0, 2, 4 }, new[] { 0, 6 }
    };

    /// <summary>
    /// The Game component that receives every world object built below; it is set once, in
    /// BuildAll, after the whole world exists.
    /// </summary>
    public Game game;
    /// <summary>
    /// Set early in BuildAll, before any panel is built, because each routed button's click
    /// listener reads this field when it fires.
    /// </summary>
    public UIController ui;
    /// <summary>
    /// Made last, from the finished UIController, after every panel field on it has been assigned.
    /// </summary>
    public UIAnimatorPart animatorPart;
    public InputModule inputModule;

    /// <summary>
    /// Parent of every template: comet, stars, obstacles, boosters, shop items and leaderboard row.
    /// Their own active flags stay true, so only this root's inactive state keeps them out of the
    /// running scene.
    /// </summary>
    readonly Transform prefabs;

    GameScene()
    {
        // Created before BuildAll runs, because the world and shop builders parent their templates
        // to it.
        prefabs = Node("Prefabs", null).transform;
        // Deactivated before any child exists, so no template is ever active in the hierarchy
        // while it sits under this root.
        prefabs.gameObject.SetActive(false);
    }

    /// <summary>A new scene, built and awake; the first frame (Game.Start) is run by the caller.</summary>
    public static GameScene Build()
    {
        // Called before the GameScene constructor, which already creates the Prefabs node, and so
        // before any other object is made.
        Engine.NewScene();
        GameScene scene = new GameScene();
        scene.BuildAll();
        // Called only after BuildAll has created and wired every object, so it runs on the
        // complete scene.
        Engine.EndBuild();
        return scene;
    }

    /// <summary>
    /// Order matters in three places. ui is assigned before any panel, so button listeners have a
    /// target. textEffects and tutorial are kept from the singleton pass so the game panel can fill
    /// their fields. The opponent is built before the lobby panel, which hangs its world icon on
    /// it.
    /// </summary>
    void BuildAll()
    {
        // Singletons.
        LocalizationController localization = Singleton<LocalizationController>();
        GameplayController gameplay = Singleton<GameplayController>();
        // Each singleton is a root object named after its component type (see Singleton); this one
        // also gets an Animator on its own object.
        ui = Singleton<UIController>();
        ui.animator = ui.gameObject.AddComponent<Animator>();
        Singleton<SocialController>();
        Singleton<EnergyController>();
        Singleton<AdsController>();
        Singleton<AdMobController>();
        // Kept so BuildGamePanel can hand it the text-effect template that lives on the game
        // panel.
        TextEffectsController textEffects = Singleton<TextEffectsController>();
        Singleton<RateAppController>();
        Singleton<WwiseController>();
        Singleton<LeaderboardController>();
        Singleton<EveryplayController>();
        Singleton<FontCacheController>();
        // The analytics component is added to the GAController's own object and linked through its
        // field.
        GAController ga = Singleton<GAController>();
        ga.googleAnalytics = ga.gameObject.AddComponent<GoogleAnalyticsV4>();
        Singleton<PingController>();
        // Kept so BuildGamePanel can fill its eight hint transforms.
        TutorialController tutorial = Singleton<TutorialController>();
        SoundController sound = Singleton<SoundController>();
        // Temporary sound objects are parented under the controller itself. Each clip below comes
        // from a Resources path, and Resources.Load gives null when no asset is found there, which
        // leaves that field empty.
        sound.ParentForTempObject = sound.transform;
        sound.StarSound = Resources.Load<AudioClip>("Sounds/Star");
        sound.ObstacleSound = Resources.Load<AudioClip>("Sounds/Obstacle");
        sound.SpeedBoosterUpSound = Resources.Load<AudioClip>("Sounds/SpeedBoosterUp");
        sound.SpeedBoosterDownSound = Resources.Load<AudioClip>("Sounds/SpeedBoosterDown");
        sound.UIButtonSound = Resources.Load<AudioClip>("Sounds/UIButton");
        sound.StatusSuccessSound = Resources.Load<AudioClip>("Sounds/StatusSuccess");
        sound.SwipeSound = Resources.Load<AudioClip>("Sounds/Swipe");
        MusicController music = Singleton<MusicController>();
        music.ParentForTempObject = music.transform;
        // The music starts at the menu volume and loops.
        music.music = Resources.Load<AudioClip>("Sounds/Music");
        music.volume = Consts.menuVolume;
        music.loopMusic = true;
        Singleton<ShareController>();
        // The input module is also stored on the scene, so callers of Build can reach it.
        inputModule = Singleton<InputModule>();

        // The world.
        MainCamera mainCamera = BuildCamera();
        // A second camera, with no component but Camera; it is passed to Game as the UI camera.
        Camera uiCamera = Node("UICamera", null).AddComponent<Camera>();
        Heroes heroes = BuildHeroes();
        HeroesOpponent opponent = BuildOpponent();
        Road road = BuildRoad();
        // Comets need the heroes' transform, so the heroes must be built first.
        Comets comets = BuildComets(heroes.transform);
        Objects objects = BuildObjects();

        // Game is created after the whole world so that all seven of its world fields can be set
        // together before Build returns.
        game = Node("Game", null).AddComponent<Game>();
        game.mainCamera = mainCamera;
        game.uiCamera = uiCamera;
        game.heroes = heroes;
        game.heroesOpponent = opponent;
        game.road = road;
        game.comets = comets;
        game.objects = objects;

        // The panels.
        Transform canvas = UINode("Canvas", null).transform;
        // Each panel builder creates its panel inactive under the canvas (Panel and UINode with
        // active false), so none shows until something enables it.
        ui.welcomePanel = BuildWelcomePanel(canvas);
        ui.gamePanel = BuildGamePanel(canvas, textEffects, tutorial);
        ui.defeatPanel = BuildDefeatPanel(canvas);
        ui.tutorialPanel = BuildTutorialPanel(canvas);
        ui.shopPanel = BuildShopPanel(canvas);
        // BuildShopPanel puts Purchaser on the same object as ShopPanel; this lookup depends on
        // that and would give null otherwise.
        ui.purchaser = ui.shopPanel.GetComponent<Purchaser>();
        ui.authPanel = BuildAuthPanel(canvas);
        // The lobby gets the opponent so it can place the opponent's name and avatar in the world,
        // over the opponent's object.
        ui.lobbyPanel = BuildLobbyPanel(canvas, opponent);
        ui.loadingPanel = Panel<LoadingPanel>(canvas, "LoadingPanel");
        // The loading label is stored in the panel; the countdown's label below is made but not
        // stored.
        ui.loadingPanel.label = Label(ui.loadingPanel.transform, "Label", "LOADING");
        ui.countdownPanel = Panel<CountdownPanel>(canvas, "CountdownPanel");
        Label(ui.countdownPanel.transform, "Label", "GET READY");
        ui.multiplayerResultPanel = BuildMultiplayerResultPanel(canvas);
        ui.aboutPanel = BuildAboutPanel(canvas);
        ui.optionsPanel = BuildOptionsPanel(canvas);
        ui.rateAppPanel = BuildRateAppPanel(canvas);
        ui.leaderboardPanel = BuildLeaderboardPanel(canvas);

        // The six button and title materials are created once here and reached through
        // UIController's fields.
        ui.buttonTextGlowMaterial = new Material("ButtonTextGlow");
        ui.buttonTextMaterial = new Material("ButtonText");
        ui.bigButtonMaterial = new Material("BigButton");
        ui.smallButtonMaterial = new Material("SmallButton");
        ui.titleMaterial = new Material("Title");
        ui.titleBorderMaterial = new Material("TitleBorder");

        // UIAnimatorPart is a plain object, not a component, built from the UIController once
        // every panel field is in place.
        animatorPart = new UIAnimatorPart(ui);
    }

    // ------------------------------------------------------------------ the world

    MainCamera BuildCamera()
    {
        // Tagged MainCamera so that Camera.main, which looks for that tag, finds this camera.
        GameObject go = Node("MainCamera", null);
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        MainCamera mainCamera = go.AddComponent<MainCamera>();

        GameObject vignette = Node("Vignette", go.transform);
        // One unit in front of the camera along its local z axis.
        vignette.transform.localPosition = new Vector3(0f, 0f, 1f);
        // The Vignette component and the mesh renderer hold the same material; MeshWithMaterial
        // puts it on the renderer and returns it.
        vignette.AddComponent<Vignette>().material = MeshWithMaterial(vignette, "Vignette");
        mainCamera.vignette = vignette.transform;

        SpeedBoosterVignette boosters = Node("BoostersVignette", go.transform).AddComponent<SpeedBoosterVignette>();
        // Both booster overlays start inactive (Node with active false) under an active parent;
        // SpeedBoosterVignette holds their transforms and materials.
        boosters.speedBoosterUp = Node("SpeedBoosterUp", boosters.transform, false).transform;
        boosters.speedBoosterUpMaterial = MeshWithMaterial(boosters.speedBoosterUp.gameObject, "SpeedBoosterUpVignette");
        boosters.speedBoosterDown = Node("SpeedBoosterDown", boosters.transform, false).transform;
        boosters.speedBoosterDownMaterial = MeshWithMaterial(boosters.speedBoosterDown.gameObject, "SpeedBoosterDownVignette");
        mainCamera.boostersVignette = boosters;
        return mainCamera;
    }

    /// <summary>
    /// Builds two heroes on opposite sides of the tube, each linked to its partner.
    /// </summary>
    Heroes BuildHeroes()
    {
        Heroes heroes = Node("Heroes", null).AddComponent<Heroes>();
        // Both heroes share these two explosion materials rather than getting one each.
        Material explosion = new Material("HeroExplosion");
        Material explosionParticles = new Material("HeroExplosionParticles");
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Node("Hero " + (i + 1), heroes.transform);
            // Hero 1 sits at y = -4 and Hero 2 at y = +4. That is 180 degrees apart, four steps of
            // 45, the h and h+4 pair that each obstacle shape must leave free.
            go.transform.localPosition = new Vector3(0f, i == 0 ? -TubeRadius : TubeRadius, 0f);
            // The hero's box is 1 by 1 by 2, smaller in every direction than an item's box.
            go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 2f);
            Hero hero = go.AddComponent<Hero>();
            hero.trailPS = Particles("Trail", go.transform);
            hero.collectPS = Particles("Collect", go.transform);
            hero.collectTrailPS = new[] { Particles("CollectTrail 1", go.transform), Particles("CollectTrail 2", go.transform) };
            hero.collideObstaclePS = Particles("CollideObstacle", go.transform);
            hero.explodePS = Particles("Explode", go.transform);
            hero.explodePS.gameObject.AddComponent<EffectSettings>();
            // ExplodeParticles is a child of Explode, not of the hero, so it follows the
            // explosion's transform.
            hero.explodeParticlePS = Particles("ExplodeParticles", hero.explodePS.transform);
            hero.explodeParticlePS.gameObject.AddComponent<OnStartSendCollision>();
            // Seven entries in a fixed order: trail, collect, both collect trails, obstacle hit,
            // explode and its particles. A new particle system must be added here as well as to
            // its own field.
            hero.paticleSystems = new[] { hero.trailPS, hero.collectPS, hero.collectTrailPS[0], hero.collectTrailPS[1], hero.collideObstaclePS, hero.explodePS, hero.explodeParticlePS };
            hero.explosionMaterial = explosion;
            hero.explosionParticlesMaterial = explosionParticles;
            heroes.heroes[i] = hero;
        }
        // The cross links can only be set after the loop, once both heroes exist.
        heroes.heroes[0].hero = heroes.heroes[1];
        heroes.heroes[1].hero = heroes.heroes[0];
        return heroes;
    }

    /// <summary>
    /// Builds only a collider, at the opponent's local (0, -4, 0), matching Hero 1's place and box
    /// size; it gets no renderer and no Hero component here.
    /// </summary>
    HeroesOpponent BuildOpponent()
    {
        HeroesOpponent opponent = Node("HeroesOpponent", null).AddComponent<HeroesOpponent>();
        BoxCollider box = opponent.gameObject.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, -TubeRadius, 0f);
        box.size = new Vector3(1f, 1f, 2f);
        return opponent;
    }

    Road BuildRoad()
    {
        Road road = Node("Road", null).AddComponent<Road>();
        // Ten children: eight road groups and the two marks.
        road.roadGroups = new Transform[8];
        // The bound follows the array just made, so eight groups. Each Border's face count comes
        // from its own faces array, which must already be sized, because faces are written by
        // index.
        for (int i = 0; i < road.roadGroups.Length; i++)
        {
            Border border = Node("RoadGroup " + (i + 1), road.transform).AddComponent<Border>();
            for (int f = 0; f < border.faces.Length; f++)
            {
                GameObject face = Node("Face " + (f + 1), border.transform);
                face.AddComponent<MeshRenderer>();
                border.faces[f] = face.transform;
            }
            road.roadGroups[i] = border.transform;
        }
        // The best-score mark is a world TextMesh with the fixed text BEST; it and the finish mark
        // follow the eight groups.
        road.bestScoreTransform = Node("BestScore", road.transform).transform;
        road.bestScoreTransform.gameObject.AddComponent<TextMesh>().text = "BEST";
        road.finishTransform = Node("Finish", road.transform).transform;
        road.finishTransform.gameObject.AddComponent<FinishIndicator>();
        return road;
    }

    Comets BuildComets(Transform heroes)
    {
        // Comets keeps an empty container, the heroes' transform and a comet template that lives
        // under the inactive prefabs root.
        Comets comets = Node("Comets", null).AddComponent<Comets>();
        comets.container = Node("Container", comets.transform).transform;
        comets.heroesTransform = heroes;
        comets.material = new Material("Comets");
        Comet comet = Node("Comet", prefabs).AddComponent<Comet>();
        comet.item = Node("Item", comet.transform).transform;
        comet.item.gameObject.AddComponent<MeshRenderer>();
        comets.cometPrefab = comet.transform;
        return comets;
    }

    /// <summary>
    /// Builds every spawnable template under prefabs: two stars, one obstacle per row of
    /// ObstacleShapes, and one booster of each kind.
    /// </summary>
    Objects BuildObjects()
    {
        Objects objects = Node("Objects", null).AddComponent<Objects>();
        // Two star templates, Star 1 and Star 2, each a single item at step 0.
        objects.stars = new[] { Star(1), Star(2) };
        // Sized from ObstacleShapes, so adding a row adds an obstacle. For example, row {0, 1, 4}
        // gives Obstacle 4 with items at 0, 45 and 180 degrees, blocking pairs (0, 4) and (1, 5)
        // and leaving (2, 6) and (3, 7) free.
        objects.obstacles = new Transform[ObstacleShapes.Length];
        for (int i = 0; i < ObstacleShapes.Length; i++)
        {
            // Names and materials count from 1, so index 5, shape {2, 6}, is Obstacle 6.
            ObstacleObject obstacle = Node("Obstacle " + (i + 1), prefabs).AddComponent<ObstacleObject>();
            obstacle.material = new Material("Obstacle " + (i + 1));
            foreach (int step in ObstacleShapes[i])
            {
                GameObject item = Item(obstacle.transform, step);
                item.AddComponent<ObstacleObjectItem>();
                // Every item of one obstacle shares that obstacle's single material through
                // sharedMaterial.
                item.AddComponent<MeshRenderer>().sharedMaterial = obstacle.material;
            }
            objects.obstacles[i] = obstacle.transform;
        }
        objects.speedBoostersUp = new[] { Booster<SpeedBoosterUpObject, SpeedBoosterUpObjectItem>("SpeedBoosterUp 1") };
        objects.speedBoostersDown = new[] { Booster<SpeedBoosterDownObject, SpeedBoosterDownObjectItem>("SpeedBoosterDown 1") };
        return objects;
    }

    /// <summary>
    /// A star is one item at angle 0 with a Flare child; the item is added to the StarObject's
    /// items list, which must already exist.
    /// </summary>
    Transform Star(int index)
    {
        StarObject star = Node("Star " + index, prefabs).AddComponent<StarObject>();
        StarObjectItem item = Item(star.transform, 0).AddComponent<StarObjectItem>();
        item.flare = Node("Flare", item.transform).transform;
        star.items.Add(item);
        return star.transform;
    }

    /// <summary>
    /// Generic over the up and down booster kinds; the material is named after the booster, e.g.
    /// SpeedBoosterUp 1.
    /// </summary>
    Transform Booster<TObject, TItem>(string name) where TObject : SpeedBoosterObject where TItem : SpeedBoosterObjectItem
    {
        TObject booster = Node(name, prefabs).AddComponent<TObject>();
        booster.material = new Material(name);
        TItem item = Item(booster.transform, 0).AddComponent<TItem>();
        // The explosion particles and the flare both sit under the item, so they move with it.
        item.explosion = Particles("Explosion", item.transform);
        item.flare = Node("Flare", item.transform).transform;
        booster.items.Add(item);
        return booster.transform;
    }

    /// <summary>
    /// An item two levels below its object (Hero.OnTriggerEnter reads other.transform.parent.parent):
    /// a holder turned by the given steps of 45 degrees, and the item on the tube's radius, with a
    /// collider deep enough that a frame's travel cannot skip it.
    /// </summary>
    static GameObject Item(Transform root, int step)
    {
        // The holder's name records its step, e.g. Angle 2.
        Transform holder = Node("Angle " + step, root).transform;
        // Rotation about z. Step 2 is 90 degrees, which turns the item's local (0, -4, 0) into (4,
        // 0, 0) in the object's space. Step 4 puts it at (0, 4, 0), opposite step 0.
        holder.localRotation = Quaternion.AngleAxis(step * 45f, Vector3.forward);
        GameObject item = Node("Item", holder);
        item.transform.localPosition = new Vector3(0f, -TubeRadius, 0f);
        // The item's box is 1.5 by 1.5 by 3, against the hero's 1 by 1 by 2.
        item.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 3f);
        return item;
    }

    // ------------------------------------------------------------------ the panels

    WelcomePanel BuildWelcomePanel(Transform canvas)
    {
        // The buttons here keep no field; each click hands the button's own GameObject to
        // UIController.OnClick, so that object is the only link to it.
        WelcomePanel panel = Panel<WelcomePanel>(canvas, "WelcomePanel");
        Transform t = panel.transform;
        // Two groups in one panel, the main buttons and the pause buttons, both created active.
        Transform main = UINode("MainButtons", t).transform;
        Button<BigButton>(main, "SinglePlayerButton", "PLAY");
        Button<BigButton>(main, "MultiPlayerButton", "RACE");
        Button<Button>(main, "TutorialButton", "HOW TO PLAY");
        Button<Button>(main, "ShopButton", "SHOP");
        Button<Button>(main, "OptionsButton", "OPTIONS");
        Button<Button>(main, "AboutButton", "ABOUT");
        Button<Button>(main, "SoundButton", "SOUND");
        Button<Button>(main, "NoADSButton", "NO ADS");
        Button<Button>(main, "FreeEnergyButton", "FREE ENERGY");
        Transform pause = UINode("PauseButtons", t).transform;
        Button<BigButton>(pause, "ResumeButton", "RESUME");
        Button<Button>(pause, "ExitButton", "EXIT");
        Label(t, "BestScoreLabel", "BEST SCORE");
        panel.bestScoreText = TextNode(t, "BestScore");
        Label(t, "SparksLabel", "SPARKS");
        panel.sparkCountText = TextNode(t, "Sparks");
        // An energy indicator with its two labels; Energy returns nothing, so the panel keeps no
        // field for it.
        Energy(t);
        Button<Button>(t, "EnergyButton", "GET ENERGY");
        return panel;
    }

    /// <summary>
    /// textEffects and tutorial are the singletons from BuildAll; this panel fills their template
    /// and hint fields.
    /// </summary>
    GamePanel BuildGamePanel(Transform canvas, TextEffectsController textEffects, TutorialController tutorial)
    {
        GamePanel panel = Panel<GamePanel>(canvas, "GamePanel");
        Transform t = panel.transform;

        // One group for single play and one for a race; both start active under the inactive
        // panel.
        panel.SingleUIGroup = UINode("SingleUIGroup", t);
        Transform single = panel.SingleUIGroup.transform;
        panel.scoreText = TextNode(single, "Score");
        panel.leftProgressBarBackImage = ImageNode(single, "LeftProgressBar");
        panel.rightProgressBarBackImage = ImageNode(single, "RightProgressBar");
        panel.progressBarScoreBackImage = ImageNode(single, "ProgressBarScore");
        panel.pauseButton = Button<Button>(single, "PauseButton", "PAUSE");
        panel.pauseButton.gameObject.AddComponent<PauseButton>();

        panel.MultiGameUIGroup = UINode("MultiGameUIGroup", t);
        Transform multi = panel.MultiGameUIGroup.transform;
        panel.firstSlot = UINode("FirstSlot", multi).transform;
        panel.secondSlot = UINode("SecondSlot", multi).transform;
        // The RectTransform casts hold because UINode always creates its object with a
        // RectTransform.
        panel.firstUser = (RectTransform)UINode("User", panel.firstSlot).transform;
        panel.MPUserPosition = TextNode(panel.firstUser, "Position");
        panel.MPUserName = TextNode(panel.firstUser, "Name");
        panel.secondUser = (RectTransform)UINode("Opponent", panel.secondSlot).transform;
        panel.MPOpponentPosition = TextNode(panel.secondUser, "Position");
        panel.MPOpponentName = TextNode(panel.secondUser, "Name");
        // Distance is a world TextMesh made with Node, not UINode, so it has a plain Transform
        // even though it sits in a UI group.
        panel.MPDistance = Node("Distance", multi).AddComponent<TextMesh>();
        // The two sliders are bare Slider components with no child objects of their own.
        panel.distanceIndicator = UINode("DistanceIndicator", multi).AddComponent<Slider>();
        panel.opponentDistanceIndicator = UINode("OpponentDistanceIndicator", multi).AddComponent<Slider>();

        panel.FPSText = TextNode(t, "FPS");

        // The text-effect template lives on the game panel, not under prefabs, and is handed to
        // TextEffectsController.
        TextEffectItem effect = UINode("TextEffect", t).AddComponent<TextEffectItem>();
        effect.holder = UINode("Holder", effect.transform).transform;
        effect.smallHolder = UINode("SmallHolder", effect.transform).transform;
        effect.text = TextNode(effect.transform, "Text");
        textEffects.effectItem = effect;

        Transform hints = UINode("TutorialHints", t).transform;
        // All eight hints start inactive, so each shows only when something turns it on. Label
        // returns the Text, and only its transform is kept.
        tutorial.swipeRightTransform = Label(hints, "SwipeRight", "TUTORIAL SWIPE RIGHT", false).transform;
        tutorial.tapRightTransform = Label(hints, "TapRight", "TUTORIAL TAP RIGHT", false).transform;
        tutorial.swipeLeftTransform = Label(hints, "SwipeLeft", "TUTORIAL SWIPE LEFT", false).transform;
        tutorial.tapLeftTransform = Label(hints, "TapLeft", "TUTORIAL TAP LEFT", false).transform;
        tutorial.collectSparksTransform = Label(hints, "CollectSparks", "TUTORIAL COLLECT SPARKS", false).transform;
        tutorial.collectSpeedUpTransform = Label(hints, "CollectSpeedUp", "TUTORIAL SPEED UP", false).transform;
        tutorial.collectSpeedDownTransform = Label(hints, "CollectSpeedDown", "TUTORIAL SPEED DOWN", false).transform;
        tutorial.justFlyTextTransform = Label(hints, "TapToFly", "TUTORIAL TAP TO FLY", false).transform;
        return panel;
    }

    DefeatPanel BuildDefeatPanel(Transform canvas)
    {
        DefeatPanel panel = Panel<DefeatPanel>(canvas, "DefeatPanel");
        Transform t = panel.transform;
        Label(t, "Title", "GAME OVER");
        panel.newHightScoreText = Label(t, "NewHighScore", "NEW HIGH SCORE");
        Label(t, "ScoreLabel", "SCORE");
        panel.scoreText = TextNode(t, "Score");
        // Each count-up is a CountNumber on the same object as the Text it drives; score, best
        // score and sparks each get one.
        panel.scoreCountNumber = Counter(panel.scoreText);
        Label(t, "BestScoreLabel", "BEST SCORE");
        panel.bestScoreText = TextNode(t, "BestScore");
        panel.bestScoreCountNumber = Counter(panel.bestScoreText);
        Label(t, "SparksLabel", "SPARKS");
        panel.collectSparksText = TextNode(t, "Sparks");
        panel.sparksCountNumber = Counter(panel.collectSparksText);
        Button<BigButton>(t, "DefeatRestartButton", "RESTART");
        // The DoubleSparksButton component sits on the button's object next to the Button.
        Button<Button>(t, "DefeatDoubleSparksButton", "DOUBLE SPARKS").gameObject.AddComponent<DoubleSparksButton>();
        Button<Button>(t, "DefeatShareButton", "SHARE");
        Button<Button>(t, "DefeatEveryplayButton", "WATCH REPLAY");
        Button<Button>(t, "DefeatBackButton", "BACK");
        return panel;
    }

    TutorialPanel BuildTutorialPanel(Transform canvas)
    {
        TutorialPanel panel = Panel<TutorialPanel>(canvas, "TutorialPanel");
        Label(panel.transform, "Title", "HOW TO PLAY");
        Label(panel.transform, "Text", "HOW TO PLAY TEXT");
        Button<Button>(panel.transform, "ResetTutorialButton", "PLAY TUTORIAL AGAIN");
        Button<Button>(panel.transform, "TutorialBackButton", "BACK");
        return panel;
    }

    ShopPanel BuildShopPanel(Transform canvas)
    {
        // Built by hand rather than with Panel, because Purchaser has to share this inactive
        // object with ShopPanel.
        GameObject go = UINode("ShopPanel", canvas, false);
        ShopPanel panel = go.AddComponent<ShopPanel>();
        Purchaser purchaser = go.AddComponent<Purchaser>();
        Transform t = go.transform;
        Label(t, "Title", "SHOP");
        Label(t, "SparksLabel", "SPARKS");
        panel.sparkCountText = TextNode(t, "Sparks");

        Transform menu = UINode("Menu", t).transform;
        // Each menu button is a child of Menu, while its content node is an inactive child of the
        // panel itself.
        panel.roadMenuItem = MenuItem(menu, t, "RoadMenuItemButton", "ROADS", "RoadContent");
        panel.colorSchemeMenuItem = MenuItem(menu, t, "ColorSchemeMenuItemButton", "COLORS", "ColorSchemeContent");
        panel.heroMenuItem = MenuItem(menu, t, "HeroMenuItemButton", "HEROES", "HeroContent");
        panel.currencyMenuItem = MenuItem(menu, t, "CurrencyMenuItemButton", "STORE", "CurrencyContent");

        // The store's items, each with the catalogue's own MaterialInfo, as SetActiveMaterial needs.
        MaterialInfo[] materials = MaterialsData.Instance.Materials;
        // Each name must match a catalogue entry. If none does, CatalogueMaterial gives null, and
        // the button is built like the templates: no click listener, no icon and white swatches.
        Transform roads = panel.roadMenuItem.content.transform;
        purchaser.roadMaterialButton1 = RoadItem(roads, "ShopRoadItemButton1", CatalogueMaterial(materials, "RoadMaterial_13"));
        purchaser.roadMaterialButton2 = RoadItem(roads, "ShopRoadItemButton2", CatalogueMaterial(materials, "RoadMaterial_14"));
        Transform schemes = panel.colorSchemeMenuItem.content.transform;
        // These two entries must be ColorSchemeMaterialInfo, because ColorSchemeItem casts them.
        purchaser.colorSchemeMaterialButton1 = ColorSchemeItem(schemes, "ShopColorSchemeItemButton1", CatalogueMaterial(materials, "ColorSchemeMaterial_9"));
        purchaser.colorSchemeMaterialButton2 = ColorSchemeItem(schemes, "ShopColorSchemeItemButton2", CatalogueMaterial(materials, "ColorSchemeMaterial_10"));
        Transform heroes = panel.heroMenuItem.content.transform;
        purchaser.heroMaterialButton1 = HeroItem(heroes, "ShopHeroItemButton1", CatalogueMaterial(materials, "HeroMaterial_7"));
        purchaser.heroMaterialButton2 = HeroItem(heroes, "ShopHeroItemButton2", CatalogueMaterial(materials, "HeroMaterial_8"));

        Transform currency = panel.currencyMenuItem.content.transform;
        purchaser.refillEnergyButton = CurrencyItem<ShopRefillEnergyButton>(currency, "ShopRefillEnergyButton", "REFILL ENERGY", null);
        // Only some currency items get a discount text; the others still get an empty Discount
        // node.
        purchaser.incMaxEnergyButton = CurrencyItem<ShopIncMaxEnergyButton>(currency, "ShopIncMaxEnergyButton", "5 MORE ENERGIES", "NO ADS");
        // The extra-energy button gets a CheckIcon of its own.
        ImageNode(purchaser.incMaxEnergyButton.transform, "CheckIcon");
        purchaser.buySparks400Button = CurrencyItem<ShopCurrencyItemButton>(currency, "ShopBuySparks400Button", "400 SPARKS", null);
        purchaser.buySparks800Button = CurrencyItem<ShopCurrencyItemButton>(currency, "ShopBuySparks800Button", "800 SPARKS", "NO ADS");
        purchaser.buySparks2000Button = CurrencyItem<ShopCurrencyItemButton>(currency, "ShopBuySparks2000Button", "2000 SPARKS", "NO ADS");
        purchaser.buySparks4000Button = CurrencyItem<ShopCurrencyItemButton>(currency, "ShopBuySparks4000Button", "4000 SPARKS", "NO ADS");
        purchaser.restrorePurchasesButton = CurrencyItem<ShopCurrencyItemButton>(currency, "ShopRestorePurchasesButton", "RESTORE PURCHASES", null);
        Button<Button>(currency, "ShopRemoveAdsButton", "REMOVE ADS");

        // Templates with no material, under the inactive prefabs root: they get no click listener,
        // no icon and white colours.
        panel.roadItemPrefab = RoadItem(prefabs, "RoadItem", null);
        panel.colorSchemeItemPrefab = ColorSchemeItem(prefabs, "ColorSchemeItem", null);
        panel.heroItemPrefab = HeroItem(prefabs, "HeroItem", null);

        panel.statusText = TextNode(t, "Status");
        panel.waiting = Label(t, "Waiting", "PLEASE WAIT").gameObject;
        Button<Button>(t, "ShopBackButton", "BACK");
        return panel;
    }

    ShopMenuItem MenuItem(Transform menu, Transform panel, string name, string key, string content)
    {
        // The tab name is the button's caption key; ShopMenuItem goes on the same object, which
        // also gets a CurrentIcon image.
        ShopMenuItem item = Button<Button>(menu, name, key).gameObject.AddComponent<ShopMenuItem>();
        ImageNode(item.transform, "CurrentIcon");
        item.content = UINode(content, panel, false);
        return item;
    }

    /// <summary>
    /// A shop item: the store's items in the tabs tap through UIController.OnClick; the prefab of
    /// the spark items gets its listener from ShopPanel.
    /// </summary>
    T MaterialItem<T>(Transform parent, string name, MaterialInfo material) where T : ShopMaterialItemButton
    {
        // The key is null, so the caption is a plain Text with no localisation, left for the
        // item's own code to fill.
        T button = Button<T>(parent, name, null, material != null);
        button.materialInfo = material;
        ImageNode(button.transform, "CheckIcon");
        return button;
    }

    ShopRoadItemButton RoadItem(Transform parent, string name, MaterialInfo material)
    {
        ShopRoadItemButton button = MaterialItem<ShopRoadItemButton>(parent, name, material);
        // A null material gives a null sprite instead of throwing.
        ImageNode(button.transform, "Icon").sprite = material != null ? material.shopIcon : null;
        return button;
    }

    ShopColorSchemeItemButton ColorSchemeItem(Transform parent, string name, MaterialInfo material)
    {
        ShopColorSchemeItemButton button = MaterialItem<ShopColorSchemeItemButton>(parent, name, material);
        Image preview = ImageNode(button.transform, "ColorSchemeItem");
        preview.gameObject.AddComponent<ShopColorSchemeItem>();
        ImageNode(preview.transform, "MainColor").color = material != null ? material.color : Color.white;
        // The cast is to ColorSchemeMaterialInfo, so a non-null material of another type throws
        // InvalidCastException.
        ImageNode(preview.transform, "ObstacleColor").color = material != null ? ((ColorSchemeMaterialInfo)material).obstacleColor : Color.white;
        return button;
    }

    ShopHeroItemButton HeroItem(Transform parent, string name, MaterialInfo material)
    {
        ShopHeroItemButton button = MaterialItem<ShopHeroItemButton>(parent, name, material);
        Image preview = ImageNode(button.transform, "HeroItem");
        preview.gameObject.AddComponent<ShopHeroItem>();
        ImageNode(preview.transform, "Color").color = material != null ? material.color : Color.white;
        return button;
    }

    T CurrencyItem<T>(Transform parent, string name, string key, string discountKey) where T : ShopCurrencyItemButton
    {
        T button = Button<T>(parent, name, key);
        // Price holds an empty Text; nothing here sets the price.
        TextNode(UINode("Price", button.transform).transform, "Text");
        Transform discount = UINode("Discount", button.transform).transform;
        // Without a discount key the Discount node still exists but stays empty, so every currency
        // item has the same children.
        if (discountKey != null)
        {
            Label(discount, "Text", discountKey);
        }
        return button;
    }

    /// <summary>
    /// Linear search by name: the first match wins if names repeat, and a missing name gives null
    /// rather than an error. A null element in the array would throw when its name is read.
    /// </summary>
    static MaterialInfo CatalogueMaterial(MaterialInfo[] materials, string name)
    {
        foreach (MaterialInfo material in materials)
        {
            if (material.name == name) return material;
        }
        return null;
    }

    AuthPanel BuildAuthPanel(Transform canvas)
    {
        AuthPanel panel = Panel<AuthPanel>(canvas, "AuthPanel");
        Label(panel.transform, "Text", "SIGN IN TEXT");
        Button<BigButton>(panel.transform, "ConnectButton", "CONNECT");
        Button<Button>(panel.transform, "AuthBackButton", "BACK");
        return panel;
    }

    LobbyPanel BuildLobbyPanel(Transform canvas, HeroesOpponent opponent)
    {
        LobbyPanel panel = Panel<LobbyPanel>(canvas, "LobbyPanel");
        Transform t = panel.transform;
        panel.userDetail = PlayerDetail(t, "UserDetail");
        Label(t, "Versus", "VS");
        panel.opponentDetail = PlayerDetail(t, "OpponentDetail");

        // The opponent's name and avatar in the world, over its heroes.
        GameObject icon = Node("OpponentIcon", opponent.transform);
        // The icon is a world object under the opponent, built with Node, so its name is a
        // TextMesh and its avatar a SpriteRenderer rather than UI parts.
        panel.opponentGamePlayIcon = icon.AddComponent<PlayerDetail>();
        panel.opponentGamePlayIcon.avatarRenderer = icon.AddComponent<SpriteRenderer>();
        panel.opponentGamePlayIcon.textMeshName = Node("Name", icon.transform).AddComponent<TextMesh>();
        // Resources.Load gives null if no sprite exists at that path.
        panel.opponentGamePlayIcon.defaultAvatar = Resources.Load<Sprite>("Textures/UI/Facebook/FacebookAvatar");

        panel.groupButton1 = UINode("ButtonGroup1", t);
        Button<BigButton>(panel.groupButton1.transform, "StartMatchButton", "START MATCH");
        // Created and then deactivated straight away.
        Button<Button>(panel.groupButton1.transform, "FreeEnergyButton", "FREE ENERGY").gameObject.SetActive(false);
        panel.groupButton2 = UINode("ButtonGroup2", t);
        Transform group2 = panel.groupButton2.transform;
        Button<Button>(group2, "LeaderboardButton", "LEADERBOARD");
        // clicksThroughUI is false, so this button never reaches UIController.OnClick; its only
        // listener is the lobby's own invite handler.
        Button<Button>(group2, "InviteButton", "INVITE FRIENDS", false).onClick.AddListener(panel.OnButtonInvite);
        Button<Button>(group2, "AuthLogoutButton", "LOG OUT");
        Button<Button>(group2, "LobbyBackButton", "BACK");
        // Only the cancel button's GameObject is kept, not its Button.
        panel.buttonCancel = Button<Button>(t, "LobbyCancelButton", "CANCEL").gameObject;
        panel.loading = (RectTransform)UINode("Loading", t).transform;
        // The searching text is a child of the Loading node and is stored as loadingText.
        panel.loadingText = Label(panel.loading, "Text", "SEARCHING OPPONENT");
        Energy(t);
        Button<Button>(t, "MultiPlayerEnergyButton", "GET ENERGY");
        return panel;
    }

    MultiplayerResultPanel BuildMultiplayerResultPanel(Transform canvas)
    {
        MultiplayerResultPanel panel = Panel<MultiplayerResultPanel>(canvas, "MultiplayerResultPanel");
        Transform t = panel.transform;
        Label(t, "VictoryTitle", "VICTORY");
        Label(t, "DefeatTitle", "DEFEAT");
        Label(t, "RatingLabel", "RATING");
        panel.ratingPartText = TextNode(t, "RatingPart");
        // The rating and both player ratings get CountNumber counters on their own Text objects.
        panel.ratingCountNumber = Counter(panel.ratingPartText);
        panel.position1 = (RectTransform)UINode("Position1", t).transform;
        panel.position2 = (RectTransform)UINode("Position2", t).transform;
        // The two player cards go into separate position slots.
        panel.userDetail = PlayerDetail(panel.position1, "UserDetail");
        panel.userDetailCountNumber = Counter(panel.userDetail.textRating);
        panel.opponentDetail = PlayerDetail(panel.position2, "OpponentDetail");
        panel.opponentDetailCountNumber = Counter(panel.opponentDetail.textRating);
        Button<Button>(t, "MPResultShareButton", "SHARE");
        Button<Button>(t, "MPResultCloseButton", "CLOSE");
        return panel;
    }

    AboutPanel BuildAboutPanel(Transform canvas)
    {
        AboutPanel panel = Panel<AboutPanel>(canvas, "AboutPanel");
        Transform t = panel.transform;
        Label(t, "Title", "ABOUT");
        Label(t, "VersionLabel", "VERSION");
        panel.versionLabel = TextNode(t, "Version");
        Button<Button>(t, "AboutWebSiteButton", "WEBSITE");
        Button<Button>(t, "AboutFacebookButton", "FACEBOOK");
        Button<Button>(t, "AboutTwitterButton", "TWITTER");
        Button<Button>(t, "AboutBackButton", "BACK");
        return panel;
    }

    OptionsPanel BuildOptionsPanel(Transform canvas)
    {
        OptionsPanel panel = Panel<OptionsPanel>(canvas, "OptionsPanel");
        Transform t = panel.transform;
        Label(t, "Title", "OPTIONS");
        Label(t, "ControlsLabel", "CONTROLS");
        Button<Button>(t, "OptionsTapControlButton", "TAP CONTROL");
        Button<Button>(t, "OptionsSwipeControlButton", "SWIPE CONTROL");
        Label(t, "LanguageLabel", "LANGUAGE");
        Button<Button>(t, "OptionsEnglishButton", "ENGLISH");
        Button<Button>(t, "OptionsRussianButton", "RUSSIAN");
        Button<Button>(t, "OptionsItalianButton", "ITALIAN");
        Button<Button>(t, "OptionsBackButton", "BACK");
        return panel;
    }

    RateAppPanel BuildRateAppPanel(Transform canvas)
    {
        RateAppPanel panel = Panel<RateAppPanel>(canvas, "RateAppPanel");
        Label(panel.transform, "Text", "RATE APP TEXT");
        Button<BigButton>(panel.transform, "RateAppButton", "RATE");
        Button<Button>(panel.transform, "RateAppBackButton", "LATER");
        Button<Button>(panel.transform, "RateAppCancelButton", "NO THANKS");
        return panel;
    }

    LeaderboardPanel BuildLeaderboardPanel(Transform canvas)
    {
        LeaderboardPanel panel = Panel<LeaderboardPanel>(canvas, "LeaderboardPanel");
        Transform t = panel.transform;
        Label(t, "Title", "LEADERBOARD");
        panel.loading = Label(t, "Loading", "LOADING").gameObject;
        panel.content = UINode("Content", t);
        Button<Button>(t, "LeaderboardBackButton", "BACK");

        // The row template is a UI node under the inactive prefabs root; the panel keeps its
        // GameObject as the prefab.
        LeaderboardUserItem item = UINode("LeaderboardUserItem", prefabs).AddComponent<LeaderboardUserItem>();
        item.positionText = TextNode(item.transform, "Place");
        item.avatarImage = ImageNode(item.transform, "Avatar");
        item.firstNameText = TextNode(item.transform, "FirstName");
        item.lastNameText = TextNode(item.transform, "LastName");
        item.ratingText = TextNode(item.transform, "Rating");
        panel.leaderboardUserItemPrefab = item.gameObject;
        return panel;
    }

    // ------------------------------------------------------------------ pieces

    PlayerDetail PlayerDetail(Transform parent, string name)
    {
        // A player card with background, avatar, name and rating, used by both the lobby and the
        // result panel.
        PlayerDetail detail = UINode(name, parent).AddComponent<PlayerDetail>();
        detail.background = ImageNode(detail.transform, "Background");
        detail.imageAvatar = ImageNode(detail.transform, "Avatar");
        detail.textName = TextNode(detail.transform, "Name");
        detail.textRating = TextNode(detail.transform, "Rating");
        return detail;
    }

    void Energy(Transform parent)
    {
        // The indicator's two labels are its children; the welcome and lobby panels each get their
        // own indicator.
        EnergyIndicator energy = UINode("Energy", parent).AddComponent<EnergyIndicator>();
        energy.energyLabel = TextNode(energy.transform, "EnergyLabel");
        energy.energyTimeLabel = TextNode(energy.transform, "EnergyTimeLabel");
    }

    static CountNumber Counter(Text label)
    {
        // The counter goes on the label's own object and is pointed at that label.
        CountNumber counter = label.gameObject.AddComponent<CountNumber>();
        counter.label = label;
        return counter;
    }

    static T Singleton<T>() where T : Component
    {
        // One root object per controller, named after its type, e.g. SoundController; a second
        // call for the same type would make a second object.
        return Node(typeof(T).Name, null).AddComponent<T>();
    }

    static T Panel<T>(Transform canvas, string name) where T : Component
    {
        // Panels are UI nodes created inactive under the canvas.
        return UINode(name, canvas, false).AddComponent<T>();
    }

    /// <summary>
    /// A button whose onClick calls UIController.OnClick with its own object, as the scene did,
    /// with its caption in a child named "Text".
    /// </summary>
    T Button<T>(Transform parent, string name, string key, bool clicksThroughUI = true) where T : Button
    {
        // The Image is added first, on the same object as the button.
        GameObject go = UINode(name, parent);
        go.AddComponent<Image>();
        T button = go.AddComponent<T>();
        // A key gives a localised caption; a null key gives a bare Text to be filled in elsewhere.
        if (key != null)
        {
            Label(go.transform, "Text", key);
        }
        else
        {
            TextNode(go.transform, "Text");
        }
        if (clicksThroughUI)
        {
            // The lambda captures go and reads this.ui when it runs, so the target is whatever ui
            // holds at click time.
            button.onClick.AddListener(() => ui.OnClick(go));
        }
        return button;
    }

    /// <summary>A text that shows the language file's text for its key.</summary>
    static Text Label(Transform parent, string name, string key, bool active = true)
    {
        // The node may start inactive, which is how the tutorial hints are made hidden.
        GameObject go = UINode(name, parent, active);
        LocalizationText localizationText = go.AddComponent<LocalizationText>();
        localizationText.key = key;
        // Label adds no Text itself; it returns whatever Text is on the node once LocalizationText
        // is in place, or null if there is none.
        return go.GetComponent<Text>();
    }

    static Text TextNode(Transform parent, string name)
    {
        return UINode(name, parent).AddComponent<Text>();
    }

    static Image ImageNode(Transform parent, string name)
    {
        return UINode(name, parent).AddComponent<Image>();
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Node(name, parent).AddComponent<ParticleSystem>();
    }

    static Material MeshWithMaterial(GameObject go, string materialName)
    {
        Material material = new Material(materialName);
        // The material is shared, so a change to it shows on every renderer that holds it.
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        return material;
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        // A plain GameObject with a Transform, for world objects.
        GameObject go = new GameObject(name);
        return Place(go, parent, active);
    }

    static GameObject UINode(string name, Transform parent, bool active = true)
    {
        // Created with a RectTransform from the start, which the RectTransform casts in the panel
        // builders rely on.
        GameObject go = new GameObject(name, typeof(RectTransform));
        return Place(go, parent, active);
    }

    static GameObject Place(GameObject go, Transform parent, bool active)
    {
        // With no parent, the object stays at the scene root.
        if (parent != null)
        {
            // worldPositionStays is false, so local position, rotation and scale are kept as set,
            // and positions given later are local to the parent.
            go.transform.SetParent(parent, false);
        }
        // Called every time, so the active state is set explicitly even when it is true.
        go.SetActive(active);
        return go;
    }
}
