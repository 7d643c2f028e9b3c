// The host's part, done in code because no engine or editor runs here: it builds the prefabs and
// scenes the editor would hold (missing art is a blank object) and registers them with the engine
// stand-in. The start (Program) and the tests both use it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CarDerby2017;

/// <summary>
/// Game keeps one piece of shared state, the prefabs dictionary. Register fills it, and the scene
/// builders read it by name when a scene loads. So Register has to run before any scene registered
/// here is loaded, and a later Register call swaps in fresh prefabs for the scenes loaded after it.
/// </summary>
public static class Game
{
    public const string MenusScene = "MenusScene";
    public const string DemoScene = "DemoArena";
    /// <summary>
    /// The order matters. Register builds index 0 and index 1 the same way, and builds index 2 with
    /// cars spawning outside the main arena. Program waits until the loaded scene is one of these
    /// three names.
    /// </summary>
    public static readonly string[] ArenaScenes = { "CrashOfCars_A", "CrashOfCars_B_2", "CrashOfCars_C_2" };

    /// <summary>Every prefab by name, for the screens a caller outside the first commit would open.</summary>
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>Registers every prefab, resource path and scene with a fresh engine.</summary>
    public static void Register()
    {
        // The engine and the dictionary are reset together, so both start empty before anything is
        // registered again.
        Engine.Reset();
        prefabs.Clear();
        // The bullet is built first because each car prefab's weapons handler keeps a reference to
        // it.
        GameObject bullet = Prefab("Bullet", BuildBullet);
        // A player's car is marked as the player's in its prefab, so it shows its health on the HUD.
        for (int i = 0; i < 3; i++) Prefab("PlayerCar" + i, go => BuildCar(go, bullet).isPlayer = true);
        // These opponent cars get the same build without the player mark. BuildArena reads
        // PlayerCar0 to PlayerCar2 and OpponentCar0 to OpponentCar3 by name, so these loop counts
        // must match its loops.
        for (int i = 0; i < 4; i++) Prefab("OpponentCar" + i, go => BuildCar(go, bullet));
        // Player and Opponent are built the same way and differ only in name. BuildArena hands one
        // to PersonAccounts as the player and the other as the enemy.
        Prefab("Player", BuildPerson);
        Prefab("Opponent", BuildPerson);
        // BuildArena gives this Fireworks-tagged prefab to the main camera's CameraController.
        Prefab("SpellFantasy", go => { go.tag = "Fireworks"; go.AddComponent<ParticleSystem>(); });

        // Screen registers each of these as a resource under its full path, and also as a prefab
        // under its short name.
        Screen("MenusNew/LEVELSELECTION", BuildLevelSelection);
        Screen("MenusNew/LEVELSETTINGS", BuildSettings);
        Screen("MenusNew/STORE", BuildStore);
        // The crashed screen's penalties field points at a child label named Penalties.
        Screen("MenusNew/CRASHED", go => go.AddComponent<LevelCrashMenuLocalize>().penalties = Label(go, "Penalties"));
        Screen("MenusNew/UNLOCKMODES", go => go.AddComponent<UnlockModesEventListner>());
        Screen("MenusNew/Loading", BuildLoading);
        Screen("MenusNew/PAUSE", go => ControlWidgets(go.AddComponent<PauseMenuEventListner>()));
        // Unlike the screens above, these five are stored only in the prefabs dictionary and are
        // not registered as resource paths.
        Prefab("Enjoy", go => go.AddComponent<LevelEnjoyMenuEventListner>());
        Prefab("OutOfCoins", go => go.AddComponent<LevelOutOfCoins>());
        Prefab("NewEpisode", go => go.AddComponent<NewEpisodeUnlocked>().lblEpisodeName = Label(go, "EpisodeName"));
        Prefab("NewVehicle", go => go.AddComponent<NewVehicleUnlockedListner>());
        Prefab("UpgradeVehicle", go => go.AddComponent<LevelFailUpgradeVehicle>());

        // The builders run when a scene is loaded, not now. Each load creates new objects from the
        // current prefabs.
        Engine.RegisterScene(MenusScene, BuildMenusScene);
        Engine.RegisterScene(ArenaScenes[0], () => BuildArena(false, false));
        Engine.RegisterScene(ArenaScenes[1], () => BuildArena(false, false));
        // Only this arena spawns outside the main arena. The demo arena, below, spawns inside with
        // the demo flag set.
        Engine.RegisterScene(ArenaScenes[2], () => BuildArena(false, true));
        Engine.RegisterScene(DemoScene, () => BuildArena(true, false));
    }

    /// <summary>
    /// The engine builds the prefab, and the result is also recorded under its name so the arena
    /// and callers can look it up.
    /// </summary>
    static GameObject Prefab(string name, System.Action<GameObject> build)
    {
        GameObject prefab = Engine.Prefab(name, build);
        prefabs[name] = prefab;
        return prefab;
    }

    static void Screen(string path, System.Action<GameObject> build)
    {
        // The short name is the text after the first slash. For "MenusNew/LEVELSELECTION", IndexOf
        // gives 8, so Substring(9) gives "LEVELSELECTION". A path with no slash gives -1 + 1 = 0
        // and keeps the whole path.
        Engine.RegisterResource(path, Prefab(path.Substring(path.IndexOf('/') + 1), build));
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3), bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false to SetParent keeps the transform relative to the parent, so the
        // localPosition set next is an offset from the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        // Children made inactive here are the widgets a screen is expected to show later, such as
        // locks and selection markers.
        go.SetActive(active);
        return go;
    }

    static UILabel Label(GameObject parent, string name) { return Child(parent, name).AddComponent<UILabel>(); }

    // A button object with its sprite on a child, as NGUI buttons are made.
    static GameObject SpriteButton(GameObject parent, string name)
    {
        GameObject button = Child(parent, name);
        // The sprite sits on a child named "Sprite", not on the button object itself.
        Child(button, "Sprite").AddComponent<UISprite>();
        return button;
    }

    // Arena prefabs ----------------------------------------------------------------------------

    static void BuildBullet(GameObject go)
    {
        go.tag = "Bullet";
        go.AddComponent<Rigidbody>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        // A trigger collider reports overlaps instead of bouncing off what it touches.
        box.isTrigger = true;
        // The box is longest along z, the forward axis a bullet flies along.
        box.size = new Vector3(0.3f, 0.3f, 0.6f);
    }

    /// <summary>
    /// It returns the CarHealth so that Register can mark player cars on the same component.
    /// </summary>
    static CarHealth BuildCar(GameObject go, GameObject bullet)
    {
        go.tag = "Car";
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.mass = 1000f;
        body.drag = 0.5f;
        // The body box is 4 long and centred, so it spans z from -2 to 2. Weak points and the
        // muzzle are placed relative to this.
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4f);
        go.AddComponent<VehicleControl>();
        go.AddComponent<CarDamage>();
        CarController car = go.AddComponent<CarController>();
        // The door and the driver's seat are both on the car's left (negative x), so the seat is
        // reached from the door side.
        car.leftDoor = Child(go, "LeftDoor", new Vector3(-1f, 0.5f, 0.5f)).transform;
        car.driversPos = Child(go, "DriversSeat", new Vector3(-0.4f, 0.5f, 0f)).transform;

        CarHealth health = go.AddComponent<CarHealth>();
        health.maxHealth = 100f;
        health.doDamageFactor = 1f;
        health.fullColor = Color.green;
        health.emptyColor = Color.red;
        // The health canvas floats 2.5 above the car, and its fill image is a child of the canvas.
        health.healthCanvas = Child(go, "HealthCanvas", new Vector3(0, 2.5f, 0)).AddComponent<Canvas>();
        health.healthFillImage = Child(health.healthCanvas.gameObject, "Fill").AddComponent<Image>();
        health.smoke = Child(go, "Smoke", new Vector3(0, 0.8f, 1.5f)).AddComponent<ParticleSystem>();
        health.sparks = Child(go, "Sparks").AddComponent<ParticleSystem>();
        // With depth 0.8 at z = ±2.4, each weak point spans 2.0 to 2.8 from the centre. That
        // starts at the body box's end and reaches 0.8 beyond it.
        health.WeakPoint1 = WeakPoint(go, "WeakPointRear", -2.4f);
        health.WeakPoint2 = WeakPoint(go, "WeakPointFront", 2.4f);
        health.destructableObjects = new[] { Child(go, "Bumper", new Vector3(0, 0.3f, 2f)).AddComponent<MeshRenderer>() };
        // The guards' parent starts inactive, so all seven guards stay hidden until it is switched
        // on.
        GameObject guards = Child(go, "Guards", default(Vector3), false);
        health.guards = new GameObject[7];
        // The guards are spaced 0.5 apart along z, from 1.5 for Guard0 down to 1.5 - 6 × 0.5 =
        // -1.5 for Guard6.
        for (int i = 0; i < 7; i++) health.guards[i] = Child(guards, "Guard" + i, new Vector3(0, 0.5f, 1.5f - i * 0.5f));
        Child(go, "Crash").AddComponent<AudioSource>();

        COC_Vehicle_Weapons_Handler weapons = go.AddComponent<COC_Vehicle_Weapons_Handler>();
        weapons.bulletPrefab = bullet;
        // The muzzle at z = 3.5 lies past the front weak point, which ends at 2.8. A bullet 0.6
        // long placed there spans 3.2 to 3.8, so it starts clear of the car's own colliders.
        weapons.muzzle = Child(go, "Muzzle", new Vector3(0, 0.5f, 3.5f)).transform;
        return health;
    }

    // A weak point sticks out of the body box at the nose or tail, so a hit there touches it first.
    static Collider WeakPoint(GameObject car, string name, float z)
    {
        BoxCollider box = Child(car, name, new Vector3(0, 0, z)).AddComponent<BoxCollider>();
        box.size = new Vector3(1.8f, 1f, 0.8f);
        return box;
    }

    static void BuildPerson(GameObject go)
    {
        // A kinematic body is moved by code rather than by forces.
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<PersonController>();
    }

    // Screens ----------------------------------------------------------------------------------

    static void BuildLevelSelection(GameObject go)
    {
        LevelSelectionMenuManager manager = go.AddComponent<LevelSelectionMenuManager>();
        manager.coinsLabel = Label(go, "Coins");
        manager.unlockAllBtn = Child(go, "UnlockAll");
        GameObject drag = Child(go, "DragPanel");
        manager.dragPanel = drag.AddComponent<UIScrollView>();
        // Three panels hold eight levels each, capped at 20. Panel 0 gets levels 1–8, panel 1 gets
        // 9–16, and panel 2 gets 17 to min(24, 20) = 20.
        manager.panels = new GameObject[3];
        for (int p = 0; p < 3; p++)
        {
            manager.panels[p] = Child(drag, "Panel" + p);
            for (int level = p * 8 + 1; level <= Mathf.Min(p * 8 + 8, 20); level++)
            {
                // Each level button is named after its level number.
                GameObject button = Child(manager.panels[p], level.ToString());
                button.tag = "btnLevel";
                LevelSelectionMenuListnerNew listener = button.AddComponent<LevelSelectionMenuListnerNew>();
                listener.stars = Child(button, "Stars");
                // The lock, selection and number markers start hidden.
                listener.lockImg = Child(button, "Lock", default(Vector3), false);
                listener.selectImage = Child(button, "Select", default(Vector3), false);
                listener.levelNumber = Child(button, "Number", default(Vector3), false);
                listener.Btn = Child(button, "Sparkle").AddComponent<UISprite>();
                // Star0 to Star2 go under the button's Stars child and are written into the
                // listener's Stars array at indices 0 to 2.
                for (int s = 0; s < 3; s++) listener.Stars[s] = Child(listener.stars, "Star" + s);
            }
        }
    }

    // The sound button and the three control choices with their markers, which the settings and
    // pause screens name alike: filled by field name, as the editor does.
    static void ControlWidgets(MonoBehaviour screen)
    {
        GameObject sound = SpriteButton(screen.gameObject, "soundBtn");
        sound.AddComponent<UIPlaySound>().enabled = false;
        sound.AddComponent<UIButton>();
        // The widgets are assigned by reflection, by exact public field name. The screen type must
        // declare soundBtn and, for each control, a Control field and a Selected field. Otherwise
        // GetField returns null and SetValue throws.
        screen.GetType().GetField("soundBtn").SetValue(screen, sound);
        foreach (string control in new[] { "touch", "steer", "tilt" })
        {
            // For "steer", the field steerControl gets a sprite button named steerControl, and
            // steerSelected gets a plain child named steerSelected.
            screen.GetType().GetField(control + "Control").SetValue(screen, SpriteButton(screen.gameObject, control + "Control"));
            screen.GetType().GetField(control + "Selected").SetValue(screen, Child(screen.gameObject, control + "Selected"));
        }
    }

    static void BuildSettings(GameObject go)
    {
        LevelSettingsMenuEventListner settings = go.AddComponent<LevelSettingsMenuEventListner>();
        ControlWidgets(settings);
        settings.coinsLabel = Label(go, "Coins");
        settings.high = SpriteButton(go, "High");
        settings.med = SpriteButton(go, "Medium");
        settings.low = SpriteButton(go, "Low");
        // The pause screen gets the same control widgets but is a different component. This flag
        // is set only on the settings screen's listener.
        settings.isSettingMenu = true;
    }

    static void BuildStore(GameObject go)
    {
        StoreMenuEventListner store = go.AddComponent<StoreMenuEventListner>();
        store.coinslbl = Label(go, "Coins");
        // There are five coin packages, each with a Price label and a Coins label.
        store.arrayOfCoins = new CoinsDetail[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject package = Child(go, "Package" + i);
            // CoinsDetail keeps the labels' GameObjects rather than the UILabel components.
            store.arrayOfCoins[i] = new CoinsDetail
            {
                packageAmountlbl = Label(package, "Price").gameObject,
                PackageCoinslbl = Label(package, "Coins").gameObject,
            };
        }
    }

    static void BuildLoading(GameObject go)
    {
        LoadingMenuEventListner loading = go.AddComponent<LoadingMenuEventListner>();
        loading.spinner = Child(go, "Spinner");
        loading.tapToStart = Child(go, "TapToStart");
        // The spinner, tap-to-start and ad message objects are all created active.
        loading.addMessage = Child(go, "AdMessage");
    }

    // Scenes -----------------------------------------------------------------------------------

    static void BuildMenusScene()
    {
        GameObject camera = new GameObject("Main Camera");
        // The MainCamera tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject sounds = new GameObject("SoundManager");
        SoundManager soundManager = sounds.AddComponent<SoundManager>();
        soundManager.gamePlayEffectsSource = Child(sounds, "Effects").AddComponent<AudioSource>();
        soundManager.vehicleEngineSoundSource = Child(sounds, "Engine").AddComponent<AudioSource>();
        // The click clip is made in code and carries only a name.
        soundManager.buttonClickSound = new AudioClip { name = "ButtonClick" };

        // The menu manager is given the three states MAINMENU, LEVELSELECTION and LOADING, in that
        // order.
        new GameObject("MenuManager").AddComponent<MenuManager>().menuFlow = new[]
        {
            GameManager.GameState.MAINMENU, GameManager.GameState.LEVELSELECTION, GameManager.GameState.LOADING,
        };

        GameObject menu = new GameObject("MainMenu");
        MainMenuEventListner main = menu.AddComponent<MainMenuEventListner>();
        main.socialPanel = Child(menu, "SocialPanel", new Vector3(0, 1f, 0));
        main.SocialBtn = SpriteButton(menu, "SocialButton");
        main.SocialBtn.AddComponent<BoxCollider>();
        main.coinsLabel = Label(menu, "Coins");
        main.modeunlockPopup = Child(menu, "ModeUnlockPopup");
        main.unlockAllBtn = Child(menu, "UnlockAll");
        main.restoreBtn = Child(menu, "Restore");
        main.StartButton = Child(menu, "StartButton").AddComponent<UISprite>();
        main.FunlockSprite = Child(menu, "FunLock");
        main.KidslockSprite = Child(menu, "KidsLock");
        main.InvinciblelockSprite = Child(menu, "InvincibleLock");
        main.FreelockSprite = Child(menu, "FreeLock");
        // The Free sprite starts hidden, while the four lock sprites start active.
        main.FreeSprite = Child(menu, "Free", default(Vector3), false);

        GameObject carousel = new GameObject("Carousel");
        // The carousel is tagged CarouselMenu. It holds three episode locks, Lock1 to Lock3.
        carousel.tag = "CarouselMenu";
        CarouselEventListenerNew episodes = carousel.AddComponent<CarouselEventListenerNew>();
        episodes.episodeLocks = new[] { Child(carousel, "Lock1"), Child(carousel, "Lock2"), Child(carousel, "Lock3") };
    }

    /// <summary>
    /// Point creates a root object at a world position, turned to face lookAt.
    /// </summary>
    static Transform Point(string name, Vector3 position, Vector3 lookAt)
    {
        Transform point = new GameObject(name).transform;
        point.position = position;
        point.LookAt(lookAt);
        return point;
    }

    /// <summary>
    /// The arena: a circle of radius 60 about the origin. Cars wait round it facing the centre, each
    /// person a few metres behind a car. Outside the main arena, they wait west of it and a path of
    /// waypoints leads in.
    /// </summary>
    static void BuildArena(bool demo, bool outside)
    {
        // When cars spawn outside, they are placed around x = -85, beyond the line x = -60 given
        // to ManagerOperations below.
        Vector3 west = new Vector3(-85f, 0, 0);
        Transform[] carSpawns = new Transform[4];
        Transform[] personSpawns = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // The four slots are a quarter turn apart: 0°, 90°, 180° and 270°.
            float angle = i * Mathf.PI / 2f;
            // Inside, cars sit 20 from the centre: i = 0 at (20,0,0), i = 1 at (0,0,20), i = 2 at
            // (-20,0,0), i = 3 at (0,0,-20). Outside, they stand in a row at x = -85 with z = -12,
            // -4, 4 and 12.
            Vector3 carPosition = outside ? west + new Vector3(0, 0, i * 8f - 12f) : 20f * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
            // Inside, 1.2 × 20 = 24 puts each person 4 further out on its car's radial line.
            // Outside, each person stands 4 further west of its car.
            Vector3 personPosition = outside ? carPosition - new Vector3(4f, 0, 0) : 1.2f * carPosition;
            carSpawns[i] = Point("CarSpawn" + i, carPosition, Vector3.zero);
            // Cars face the centre, and each person faces its own car.
            personSpawns[i] = Point("PersonSpawn" + i, personPosition, carPosition);
        }

        GameObject manager = new GameObject("Manager");
        ProgressionManager progression = manager.AddComponent<ProgressionManager>();
        CarAccounts cars = manager.AddComponent<CarAccounts>();
        List<GameObject> playerCars = new List<GameObject>(), opponentCars = new List<GameObject>();
        // The prefabs are read from the dictionary when the scene loads, so Register must have run
        // first. Player cars go in carPrefabs and opponent cars in carPrefabsReskinned.
        for (int i = 0; i < 3; i++) playerCars.Add(prefabs["PlayerCar" + i]);
        for (int i = 0; i < 4; i++) opponentCars.Add(prefabs["OpponentCar" + i]);
        cars.carPrefabs = playerCars.ToArray();
        cars.carPrefabsReskinned = opponentCars.ToArray();
        cars.carSpawningTransforms = carSpawns;
        // The reposition point is 10 south of the centre, facing it.
        cars.repositionPoint = Point("RepositionPoint", new Vector3(0, 0, -10f), Vector3.zero);
        GameObject fire = new GameObject("FireComplex");
        fire.AddComponent<ParticleSystem>();
        // The fire effect object starts inactive.
        fire.SetActive(false);
        cars.fireComplex = fire;

        PersonAccounts persons = manager.AddComponent<PersonAccounts>();
        persons.playerPrefab = prefabs["Player"];
        persons.enemyPrefab = prefabs["Opponent"];
        persons.personSpawningTransforms = personSpawns;
        manager.AddComponent<AudioSource>();

        ManagerOperations operations = manager.AddComponent<ManagerOperations>();
        operations.isDemoScene = demo;
        operations.spawningOutsideMainArena = outside;
        // This x value is where the first car waypoint sits.
        operations.spawningArenaMaxX = -60f;

        GameObject path = new GameObject("CarWaypoints");
        CarWaypoints waypoints = path.AddComponent<CarWaypoints>();
        waypoints.waypoints = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // The waypoints lead east from x = -60 through -40 to -20. CarWaypoints returns null
            // after the third.
            GameObject waypoint = Child(path, "Waypoint" + i, new Vector3(-60f + i * 20f, 0, 0));
            waypoint.tag = "CarWaypoint";
            BoxCollider trigger = waypoint.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // Each trigger is 40 deep in z, so it spans the whole outside row of cars, whose z
            // runs from -12 to 12.
            trigger.size = new Vector3(8f, 4f, 40f);
            waypoints.waypoints[i] = waypoint.transform;
        }
        operations.carWaypoints = waypoints;

        GameObject spawningArea = new GameObject("SpawningArea");
        spawningArea.tag = "PhaseStartCollider";
        spawningArea.transform.position = west;
        BoxCollider area = spawningArea.AddComponent<BoxCollider>();
        area.isTrigger = true;
        // Centred at x = -85 and 30 wide, the area covers x from -100 to -70, which includes the
        // outside spawns.
        area.size = new Vector3(30f, 4f, 40f);
        // Both the collider and its object start off, so this spawning area is inert when the
        // scene loads.
        area.enabled = false;
        spawningArea.SetActive(false);
        operations.spawningArea = area;

        GameObject hud = new GameObject("HUD");
        HUDMenuEventListner hudListener = hud.AddComponent<HUDMenuEventListner>();
        hudListener.healthBar = Child(hud, "HealthBar").AddComponent<UISprite>();
        hudListener.armorBar = Child(hud, "ArmorBar").AddComponent<UISprite>();
        // The respawn button starts hidden.
        hudListener.respawnButton = Child(hud, "RespawnButton", default(Vector3), false);
        operations.HUD = hud;
        operations.CNCControls = new GameObject("CNCControls");
        // CNCControls is an empty object that starts inactive.
        operations.CNCControls.SetActive(false);

        // The CommonMethods object sits at the origin, so its arena circle (default radius 60) is
        // centred where the cars face.
        CommonMethods common = new GameObject("CommonMethods").AddComponent<CommonMethods>();
        // This raises the sight distance above the class default of 30.
        common.sightDistance = 40f;
        new GameObject("PlayerCollisionChecker").AddComponent<playerCollisionChecker>();

        GameObject clashCamera = new GameObject("ClashOfCarsCamera");
        clashCamera.tag = "MainCamera";
        clashCamera.AddComponent<Camera>();
        COC_Camera clashView = clashCamera.AddComponent<COC_Camera>();
        // This camera is tagged MainCamera but is inactive. Camera.main therefore resolves to the
        // Main Camera below, which carries the CameraController that ManagerOperations.Start
        // fetches.
        clashCamera.SetActive(false);

        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        // The main camera starts 20 up and 40 south of the centre.
        mainCamera.transform.position = new Vector3(0, 20f, -40f);
        mainCamera.AddComponent<Camera>();
        CameraController cameraController = mainCamera.AddComponent<CameraController>();
        cameraController.spellFantasyPrefab = prefabs["SpellFantasy"];
        cameraController.ClashOfCarsViewCamera = clashView;
        // The arguments are, in order: distance from target, height above target, look-at height
        // and damping.
        cameraController.cameraValuesForCar = Values(8f, 3f, 1f, 5f);
        cameraController.cameraValuesForPerson = Values(4f, 2f, 1f, 5f);
        cameraController.cameraValuesForRoundView = Values(25f, 8f, 2f, 1f);
        cameraController.cameraValuesFromPersonToCar = Values(6f, 2.5f, 1f, 3f);

        new GameObject("CameraObject").AddComponent<CameraObject>();
    }

    static CameraValues Values(float distance, float height, float lookAtHeight, float damping)
    {
        // Values maps its positional arguments onto the four CameraValues fields.
        return new CameraValues { camDistanceFromTarget = distance, camHeightAboveTarget = height, lookAtPointHeightAboveTarget = lookAtHeight, damping = damping };
    }
}
