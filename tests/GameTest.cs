/*
 * Sets up each test in a fresh game and offers shortcuts for reaching a screen or an arena round.
 * The constructor resets every shared static value the tests change, because tests run one after
 * another in a single process and would otherwise see each other's leftovers. The helpers then
 * drive the engine loop: `Menus` loads the menus scene, `Arena` goes from there into a round, and
 * `Open` spawns a screen from its prefab. Each helper calls `Engine.Step` or `Engine.Run` so that
 * start-up code has run before the test looks at the result.
 */
using System;
using System.IO;
using UnityEngine;
using CarDerby2017;
using Xunit;

// The engine stand-in is one process-wide loop, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh engine with the example's prefabs and scenes, and a fresh save folder.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Game.Register();
        // A new temporary folder per test keeps saved preferences from leaking between tests, and
        // `UserPrefs.Load` then reads from that empty folder.
        Engine.persistentDataPath = Directory.CreateTempSubdirectory("carderby").FullName;
        UserPrefs.Load();
        for (int i = 0; i < VehicleManager.vehicleArray.Length; i++) VehicleManager.vehicleArray[i] = new VehicleUpgrades();
        // A fixed seed makes spawns and random target choices repeat the same way on every run.
        UnityEngine.Random.InitState(1);
        AudioListener.volume = 1f;
        playerCollisionChecker.collisionTime = 0f;
        UnityAdsHelper.isRewardedAd = false;
    }

    protected static GameManager Manager { get { return SingeltonBase<GameManager>.Instance; } }
    protected static GameManager.GameState Current { get { return Manager.GetCurrentGameState(); } }
    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    protected static CarStatus Car(int slot) { return ManagerOperations.instance.carAccounts.cars[slot]; }
    protected static PersonController Player { get { return ManagerOperations.instance.personAccounts.player; } }

    protected static void Menus()
    {
        Engine.LoadScene(Game.MenusScene);
        Engine.Step();
    }

    /// <summary>Loads the menus, then the episode's arena; setup runs before the round starts.</summary>
    protected static ManagerOperations Arena(int episode = 1, int level = 1, float seconds = 0.1f, Action<ManagerOperations> setup = null)
    {
        Menus();
        UserPrefs.currentEpisode = episode;
        UserPrefs.currentLevel = level;
        Engine.LoadScene(Game.ArenaScenes[episode - 1]);
        Manager.ChangeState(GameManager.GameState.GAMEPLAY);
        if (setup != null) setup(ManagerOperations.instance);
        Engine.Run(seconds);
        return ManagerOperations.instance;
    }

    /// <summary>Opens a screen the way its caller would, from the example's prefab.</summary>
    protected static T Open<T>(string prefab) where T : Component
    {
        T screen = UnityEngine.Object.Instantiate(Game.prefabs[prefab]).GetComponent<T>();
        // One step lets the screen's start-up code run before the test reads it.
        Engine.Step();
        return screen;
    }

    /// <summary>
    /// Collects whatever `action` writes to the console. The previous writer is put back in
    /// `finally`, so a throwing action cannot leave the console captured for later tests.
    /// </summary>
    protected static string Output(Action action)
    {
        TextWriter previous = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(previous); }
        return writer.ToString();
    }

    protected static Collision Hit(CarStatus by, float speed, Collider thisCollider = null, Vector3 point = default(Vector3))
    {
        return new Collision
        {
            relativeVelocity = new Vector3(speed, 0, 0),
            gameObject = by.carController.gameObject,
            contacts = new[] { new ContactPoint { thisCollider = thisCollider, point = point } },
        };
    }

    /// <summary>
    /// Signed speed along the car's facing: positive when driving forward, negative when reversing.
    /// </summary>
    protected static float Forward(CarController car)
    {
        return Vector3.Dot(car.objectRigidbody.velocity, car.transform.forward);
    }
}
