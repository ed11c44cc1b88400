/*
 * Registers three scene builders with Engine by name. When a scene loads, its builder creates
 * GameObjects through Make and Add and sets each script's public fields to the objects built
 * alongside it. Objects that scripts instantiate later are not built directly. They are handed to
 * Engine.Prefab as factories: the manager objects for InitScript, the MainMenuUI for
 * MainMenuGameOverManagerScript, and the obstacles, which are assigned onto the GameplayManager's
 * fields. MainMenuController takes the place of the animator's state machine by turning each
 * trigger into direct calls on state behaviours and delayed messages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds each scene the scripts load with the objects the scene would hold
/// (tags and child names as the scripts look them up, placeholder sizes), the prefabs they
/// instantiate, and the MainMenuUI animator's controller.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These names are the strings passed to Engine.LoadScene, as Program does with
        // "LoadingScreen".
        Engine.RegisterScene("LoadingScreen", LoadingScreen);
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Gameplay", Gameplay);
    }

    /// <summary>
    /// The parent is assigned before localPosition, so x and y are offsets from the parent when
    /// there is one and world coordinates for a root object; a null tag leaves the object's default
    /// tag.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, string tag = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// init runs right after AddComponent, so any field set in it is in place before Add returns;
    /// the component is also returned so callers can assign on one line.
    /// </summary>
    private static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T component = go.AddComponent<T>();
        if (init != null) init(component);
        return component;
    }

    private static void Box(GameObject go, float width, float height)
    {
        Add<BoxCollider2D>(go).size = new Vector2(width, height);
    }

    /// <summary>
    /// Defaults give a 100 by 100 placeholder; Wall, Laser and Line pass their own sizes.
    /// </summary>
    private static SpriteRenderer Art(GameObject go, float width = 100, float height = 100)
    {
        return Add<SpriteRenderer>(go, r => r.placeholderSize = new Vector2(width, height));
    }

    private static void Camera()
    {
        // The camera is made at the origin with an orthographic half-height of 1920, so the view
        // spans y from -1920 to 1920; Gameplay places its objects against these edges.
        Add<Camera>(Make("Main Camera", null, "MainCamera")).orthographicSize = 1920;
    }

    private static void LoadingScreen()
    {
        Camera();
        GameObject init = Make("InitScript");
        // The factory's array holds seven manager roots. AdsManager() also creates PosterCanvas as
        // a separate root object, which is not in the array but is referenced by PosterLoader.
        // Only SoundManager, AdsManager, OpenIABManager and GooglePlayManager get tags.
        Add<InitScript>(init).initObjects = Engine.Prefab(() => new[] {
            Managed<DAL>("DAL"), SoundManager(), AdsManager(), Managed<OpenIABManager>("OpenIABManager", "OpenIABManager"),
            Managed<GameServiceManager>("GooglePlayManager", "GooglePlayManager"), Managed<FacebookManager>("FacebookManager"),
            Managed<EventListener>("EventListener")
        });

        GameObject ball = Make("LoadingBall");
        Art(Make("circ", ball));
        // The explosion particles sit on a child of the ball and are given to
        // LoadingScreenBallScript directly rather than looked up.
        Add<LoadingScreenBallScript>(ball).particleSystemBig = Add<ParticleSystem>(Make("ExplosionBig", ball));
    }

    private static GameObject Managed<T>(string name, string tag = null) where T : Component
    {
        GameObject go = Make(name, null, tag);
        Add<T>(go);
        return go;
    }

    private static GameObject SoundManager()
    {
        GameObject go = Make("SoundManager", null, "SoundManager");
        // Each sound gets its own child object named after it, so each of the seven has its own
        // AudioSource and they can play at the same time.
        Func<string, AudioSource> sound = name => Add<AudioSource>(Make(name, go));
        Add<SoundsManagerScript>(go, s => {
            s.levelUp = sound("LevelUp");
            s.bigExplosion = sound("BigExplosion");
            s.smallExplosion = sound("SmallExplosion");
            s.buttonTouched = sound("ButtonTouched");
            s.playBtnAppear = sound("PlayButtonAppear");
            s.intro = sound("Intro");
            s.backgroundMusic = sound("BackgroundMusic");
        });
        return go;
    }

    private static GameObject AdsManager()
    {
        GameObject poster = Make("PosterCanvas");
        Add<Canvas>(poster);
        // Each poster button's tag equals its name; keep the spellings, PosterCancle included,
        // since a lookup by tag must match exactly.
        Add<Button>(Make("Poster", poster, "Poster"));
        Add<Button>(Make("PosterOk", poster, "PosterOk"));
        Add<Button>(Make("PosterCancle", poster, "PosterCancle"));

        GameObject go = Make("AdsManager", null, "AdsManager");
        GameObject banner = Make("Banner", go);
        // The banner starts inactive; AdsManager.ShowBanner activates it only while ads are not
        // bought, and HideBanner deactivates it.
        banner.SetActive(false);
        // AdsManager's Awake finds RewardedVideoManager, PerionManager and PosterLoader with
        // GetComponent on its own object, so these three must stay on this same GameObject.
        Add<AdsManager>(go).banner = banner;
        Add<RewardedVideoManager>(go);
        Add<PerionManager>(go);
        Add<PosterLoader>(go)._portraitPosterCanvas = poster;
        return go;
    }

    private static void MainMenu()
    {
        Camera();
        // The UI is passed as a factory, not built into the scene, so the manager script holds
        // whatever Engine.Prefab returns for it.
        Add<MainMenuGameOverManagerScript>(Make("MainMenuGameOverManager")).mainMenuUi = Engine.Prefab(MainMenuUI);
        Add<MainScript>(Make("MainScript"));
    }

    private static GameObject MainMenuUI()
    {
        GameObject ui = Make("MainMenuUI", null, "MainMenuUI");
        Add<Canvas>(ui);
        Add<Animator>(ui).controller = MainMenuController;
        // Each animated child is named and tagged with the same string and gets its own Animator;
        // only the two skip-level ones are kept in locals for the wiring below.
        Func<string, GameObject> animated = tag => { GameObject go = Make(tag, ui, tag); Add<Animator>(go); return go; };
        GameObject smallCircleSkipLevel = animated("SmallCircleSkipLevel");
        GameObject smallCubeSkipLevel = animated("SmallCubeSkipLevel");
        foreach (string tag in new[] { "SmallCircle", "SmallCube", "SmallCube2", "SmallTriangle" }) animated(tag);

        GameObject skipLevelLine = Make("SkipLevelLine", ui);
        GameObject skipLevelButton = Make("SkipLevelButton", ui);
        // The skip-level button's image starts disabled.
        Add<Image>(skipLevelButton).enabled = false;
        // RewardedVideoScript and PlayButtonScript receive the same four references, so both act
        // on one shared skip-level line, pair of icons and button.
        Add<RewardedVideoScript>(skipLevelButton, s => {
            s.SkipLevelLine = skipLevelLine;
            s.SmallCircleSkipLevel = smallCircleSkipLevel;
            s.SmallCubeSkipLevel = smallCubeSkipLevel;
            s.SkipLevelButton = skipLevelButton;
        });
        GameObject play = Make("PlayButton", ui);
        Add<Image>(play);
        Add<PlayButtonScript>(play, s => {
            s.SkipLevelLine = skipLevelLine;
            s.SmallCircleSkipLevel = smallCircleSkipLevel;
            s.SmallCubeSkipLevel = smallCubeSkipLevel;
            s.SkipLevelButton = skipLevelButton;
        });

        GameObject iap = Make("IAPButton", ui);
        Add<RemoveAdsButtonScript>(Make("RemoveAdsButton", iap));
        Add<RestoreButtonScript>(Make("RestoreButton", iap));
        GameObject home = Make("HomeButton", ui);
        Add<HomeButtonScript>(home);
        // The home button is deactivated only after its script is added, so it starts hidden in
        // the main menu.
        home.SetActive(false);

        GameObject sound = Make("SoundButton", ui);
        GameObject noSound = Make("NoSoundButton", ui);
        // The sound and no-sound buttons each reference the other, so each script can reach its
        // counterpart.
        Add<SoundBtnScript>(sound).noSoundBtn = noSound;
        Add<NoSoundBtnScript>(noSound).soundBtn = sound;

        Add<Text>(Make("LevelText", ui));
        // Deactivating the Text's GameObject hides ModeTextGameOver from the start;
        // GameObject.Find cannot return it while it is inactive.
        Add<Text>(Make("ModeTextGameOver", ui)).gameObject.SetActive(false);
        Add<Text>(Make("LevelRed", ui, "LevelRed"));
        Add<Text>(Make("LevelBlue", ui, "LevelBlue"));

        GameObject crossPromotion = Make("StickyBallsButton", ui, "StickyBallsButton");
        Add<Image>(crossPromotion).sprite = new Sprite { name = "stickyballs_icon" };
        Add<CrossPromotionButtonScript>(crossPromotion);
        Add<LeaderboardButtonScript>(Make("LeaderboardButton", ui));
        Add<InviteButtonScript>(Make("InviteButton", ui), s => {
            s.shareMessage = "I reached level [X] in Adjustaball! Can you beat it?";
            s.shareUrl = "https://play.google.com/store/apps/details?id=com.vellafen.android.adjustaball";
        });
        Add<MoreGameButtonScript>(Make("MoreGamesButton", ui));

        GameObject scorePanel = Make("ScorePanel", ui);
        Add<Canvas>(scorePanel);
        GameObject score = Make("Score", scorePanel);
        Add<Text>(score);
        Add<ScoreScript>(score);

        // MainMenuUIScript is added last, after every object it references has been created.
        Add<MainMenuUIScript>(ui, s => {
            s.iapButton = iap;
            s.homeButton = home;
            s.SkipLevelButton = skipLevelButton;
            s.sodaDropsIcon = new Sprite { name = "sodadrops_icon" };
        });
        return ui;
    }

    /// <summary>Stands in for the MainMenuUI animator controller: the state behaviours each trigger
    /// enters or exits, and the animation events that follow half a second later.</summary>
    private static bool MainMenuController(Animator animator, string trigger)
    {
        // A default AnimatorStateInfo and layer 0 are passed, and a new behaviour instance is made
        // for each trigger, so no behaviour keeps state from one trigger to the next.
        AnimatorStateInfo info = new AnimatorStateInfo();
        // Messages go out 0.5 s after the trigger; the null check skips them if the animator is
        // gone by then.
        Action<string> animationEvent = name => Engine.Later(0.5f, () => { if (animator != null) animator.SendMessage(name); });
        // Every trigger, listed or not, reports true; an unlisted trigger does nothing.
        switch (trigger)
        {
            case "OnMainMenu":
                animationEvent("MainMenuAnimFinished");
                break;
            case "PlayButtonClicked":
            case "GameOverPlayButtonClicked":
                // Unlike the other cases, the state behaviour call itself is delayed: OnStateExit
                // runs 0.5 s after either play trigger.
                Engine.Later(0.5f, () => new MainMenuReverseScript().OnStateExit(animator, info, 0));
                break;
            case "OnGameOver":
                // The behaviour is entered at once, then onGameOver and GameOverAnimFinished are
                // queued, both due 0.5 s later.
                new GameOverBehaviourScript().OnStateEnter(animator, info, 0);
                animationEvent("onGameOver");
                animationEvent("GameOverAnimFinished");
                break;
            case "BackHome":
                new GameOverToMainMenuScript().OnStateEnter(animator, info, 0);
                animationEvent("GameOverToMainMenuAnimFinished");
                animationEvent("MainMenuAnimFinished");
                break;
        }
        return true;
    }

    private static void Gameplay()
    {
        Camera();
        // The manager sits at y 1920, the top edge of the camera's view, and has a 2200 by 100
        // collider.
        GameObject manager = Make("GameplayManager", null, null, 0, 1920);
        Box(manager, 2200, 100);
        // The factory given to Engine.Prefab is what fills this GameplayManager's obstacle fields,
        // through ObstaclePrefabs(m).
        Add<GameplayManager>(manager, m => Engine.Prefab(() => ObstaclePrefabs(m)));

        GameObject ball = Make("Ball", null, "Ball", 0, -1500);
        Art(Make("circ", ball));
        Box(ball, 100, 100);
        // A gravity scale of zero keeps the ball at y -1500 unless a script moves it.
        Add<Rigidbody2D>(ball).gravityScale = 0;
        Add<BallScript>(ball, b => {
            b.particleSystemBig = Add<ParticleSystem>(Make("ExplosionBig", ball));
            b.particleSystemSmall = Add<ParticleSystem>(Make("ExplosionSmall", ball));
            // GameObject.Find runs while the scene is being built and returns null if no active
            // object named SkipLevelButton exists at that moment.
            b.SkipLevelButton = GameObject.Find("SkipLevelButton");
        });

        // LevelNumber at y 1500 lies inside the view; ModeText at y 6000 lies far above its top
        // edge at 1920.
        foreach (GameObject text in new[] { Make("LevelNumber", null, "LevelNumber", 0, 1500), Make("ModeText", null, "ModeText", 0, 6000) })
        {
            Add<Text>(text);
            Add<LevelTextScript>(text);
        }
        // An alpha of 0 keeps YouWinText invisible while it is active; it shows only once a script
        // raises the alpha.
        Add<Text>(Make("YouWinText", null, "YouWinText")).color = new Color(1, 1, 1, 0);
        GameObject go = Make("GoText", null, "GoText");
        Add<Text>(go);
        Add<GoTextController>(go);
        // This 4000-wide collider at y -2300 lies below the view's bottom edge at -1920 and below
        // the ball at -1500.
        Box(Make("EndCollider", null, null, 0, -2300), 4000, 100);
    }

    private static GameObject ObstaclePrefabs(GameplayManager m)
    {
        // Obstacle gives each object art, a box collider of the same size and ObstacleBehaviour;
        // Line is 100 by 20, the others 100 by 100.
        m.Diamond = Obstacle("Diamond");
        m.Line = Obstacle("Line", 100, 20);
        m.Razor = Razor("Razor", "Razor");
        m.Square = Obstacle("Square");
        Add<AudioSource>(m.Square);
        m.Triangle1 = Obstacle("Triangle1");
        m.Triangle2 = Obstacle("Triangle2");
        m.Laser = Laser();
        m.Orbit = Orbit();
        m.Wall = Make("Wall", null, "Wall");
        Art(Make("WallPart", m.Wall), 1000, 100);
        Box(m.Wall, 1000, 100);
        m.EndSegment = Make("EndSegment", null, "EndSegment");
        Box(m.EndSegment, 2200, 10);
        // These five are not built through Obstacle, so they get ObstacleBehaviour here; after
        // this every obstacle prefab has one, but the razor children inside Orbit do not.
        foreach (GameObject obstacle in new[] { m.Razor, m.Laser, m.Orbit, m.Wall, m.EndSegment }) Add<ObstacleBehaviour>(obstacle);
        // Diamond is the object returned to Engine.Prefab; the other obstacles reach
        // GameplayManager only through its fields.
        return m.Diamond;
    }

    private static GameObject Obstacle(string name, float width = 100, float height = 100)
    {
        GameObject go = Make(name, null, name);
        Art(go, width, height);
        Box(go, width, height);
        Add<ObstacleBehaviour>(go);
        return go;
    }

    private static GameObject Razor(string name, string tag, GameObject parent = null)
    {
        // The parent is null for the standalone Razor prefab; Orbit passes itself, so its two
        // razors become its children with their own tags.
        GameObject go = Make(name, parent, tag);
        Box(go, 100, 100);
        Art(Make("RazorFront", go));
        Art(Make("RazorBack", go));
        return go;
    }

    private static GameObject Orbit()
    {
        GameObject go = Make("Orbit", null, "Orbit");
        Box(go, 10, 10);
        Razor("Razor1", "Razor1", go);
        Razor("Razor2", "Razor2", go);
        return go;
    }

    private static GameObject Laser()
    {
        GameObject go = Make("Laser", null, "Laser");
        Box(go, 10, 10);
        Add<AudioSource>(go);
        Art(Make("LaserEnd1", go), 20, 20);
        Art(Make("LaserEnd2", go), 20, 20);
        // Of the laser's children, only the stick has a collider, 100 by 10 like its art; the two
        // ends and the light are art only.
        GameObject stick = Make("LaserStick", go, "LaserStick");
        Art(stick, 100, 10);
        Box(stick, 100, 10);
        Art(Make("LaserLight", go), 20, 10);
        return go;
    }
}
