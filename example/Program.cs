// The start. No engine runs here, so this does the host's part: it loads the menus scene, plays
// through the menus as a player would, lets the loading screen load the arena, gets the player into
// a car and drives it, and steps the frames until the round is won or lost (or time is up),
// printing what happens. "--demo" loads the demo arena instead and shows its camera switching.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CarDerby2017;

/// <summary>
/// Program drives the game from outside. Run steps the engine and advances a shared clock, and Say
/// stamps every printed line with that clock.
/// </summary>
public static class Program
{
    /// <summary>
    /// Only Run advances the clock.
    /// </summary>
    static float clock;

    public static int Main(string[] args)
    {
        // Registration comes first, because both scenes read the prefabs it builds.
        Game.Register();
        // A fixed seed makes the same run repeat.
        Random.InitState(7);
        if (args.Contains("--demo"))
        {
            RunDemo();
        }
        else
        {
            PlayRound();
        }
        Say(Engine.exceptions.Count + " script errors");
        // Main returns 0 either way. Script errors are reported only as a count.
        return 0;
    }

    static void Say(string message)
    {
        // The clock is right-aligned in six characters with one decimal, so 12.4 prints as "[
        // 12.4s] ".
        System.Console.WriteLine(string.Format("[{0,6:F1}s] {1}", clock, message));
    }

    static void Run(float seconds)
    {
        Engine.Run(seconds);
        clock += seconds;
    }

    /// <summary>
    /// State reads the GameManager singleton's current state each time it is used.
    /// </summary>
    static GameManager.GameState State { get { return SingeltonBase<GameManager>.Instance.GetCurrentGameState(); } }

    static void PlayRound()
    {
        Engine.LoadScene(Game.MenusScene);
        Run(0.5f);
        Say("menus scene, state " + State + ", episode 1 levels unlocked: " + UserPrefs.unlockLevelsArrays[0]);

        Object.FindObjectOfType<MainMenuEventListner>().Play();
        Run(0.5f);
        Say("pressed Play, state " + State);

        Object.FindObjectOfType<LevelSelectionMenuListnerNew>().SendMessage("OnClick");
        Say("clicked level " + UserPrefs.currentLevel + ", state " + State);
        // The loop waits up to 100 steps of 0.1 s, that is 10 s, for the loading screen to switch
        // to an arena. It then runs 0.6 s more.
        for (int i = 0; i < 100 && !Game.ArenaScenes.Contains(Engine.loadedScene); i++) Run(0.1f);
        Run(0.6f);
        Say("loaded " + Engine.loadedScene + ", state " + State);

        ManagerOperations arena = ManagerOperations.instance;
        CarStatus[] cars = arena.carAccounts.cars;
        Say(cars.Length + " cars spawned: " + string.Join(", ", cars.Select(c => c.carController.name)));
        PersonController player = arena.personAccounts.player;
        player.CheckForNearestCarAndEnterit();
        // First throws if no car records the player as its occupant.
        CarStatus playerCar = cars.First(c => c.occupyingPersonStatus == player);
        Say("player got into car " + playerCar.index + "; camera " + arena.personAccounts.cameraController.cameraType);

        // The alive dictionary tracks each car, so each car's exit is printed once.
        Dictionary<int, bool> alive = cars.ToDictionary(c => c.index, c => true);
        // The loop runs at most 1500 ticks of 0.2 s, that is 300 s, and stops early on a crash or
        // a completed level.
        for (int tick = 0; tick < 1500; tick++)
        {
            if (State == GameManager.GameState.CRASHED || State == GameManager.GameState.LEVELCOMPLETE) break;
            if (playerCar.IsAlive()) Drive(playerCar.carController, cars);
            Run(0.2f);
            // Run happens before this check, so tick 20 falls 21 × 0.2 = 4.2 s into the loop.
            if (tick == 20) Say("opponents spawned: " + arena.personAccounts.enemies.Count(e => e != null) + ", in cars: " + arena.personAccounts.enemies.Count(e => e != null && e.personController && e.personController.personMode != 0));
            // Every 25 ticks, that is every 5 s, the loop prints a status line.
            if (tick % 25 == 0) Say(string.Join(" | ", cars.Select(Describe)));
            foreach (CarStatus car in cars.Where(c => alive[c.index] && !c.IsAlive()))
            {
                alive[car.index] = false;
                Say("car " + car.index + " is out" + (car.occupyingPersonStatus == player ? " (the player's)" : ""));
            }
        }
        Run(0.5f);
        Say(string.Join(" | ", cars.Select(Describe)));
        Say("round over: state " + State + ", episode 1 levels unlocked: " + UserPrefs.unlockLevelsArrays[0]);
    }

    static string Describe(CarStatus car)
    {
        if (!car.carController) return "car " + car.index + " gone";
        // A car is described as empty, as the player's, or by its AI mode.
        string driver = !car.occupied ? "empty" : car.occupyingPersonStatus && car.occupyingPersonStatus.isPlayer ? "player" : car.carController.carAIMode.ToString();
        return "car " + car.index + " " + driver + " " + car.carHealth.currHealth.ToString("F0") + "hp";
    }

    // The touch controls: steer the player's car at the nearest opponent car still in the round.
    static void Drive(CarController car, CarStatus[] cars)
    {
        CarStatus target = cars.Where(c => c.IsAlive() && !c.IsThisCar(car))
            .OrderBy(c => c.GetSquareDistance(car.transform.position)).FirstOrDefault();
        // With no opponent left, no input is given.
        if (target == null) return;
        Vector3 direction = (target.carController.transform.position - car.transform.position).normalized;
        // A target 30° to the right gives dot = 0.5, and doubling gives a full right steer of 1.
        // Anything beyond 30° is clamped to ±1.
        float steer = Mathf.Clamp(2f * Vector3.Dot(car.transform.right, direction), -1f, 1f);
        float throttle = Vector3.Dot(car.transform.forward, direction) > 0f ? 1f : -1f;
        // When the target is behind, the throttle is -1. Multiplying the steer by it flips the
        // steering while the car reverses toward the target.
        car.SetVehicleControllerControls(throttle * steer, throttle, 0f, 0f);
    }

    static void RunDemo()
    {
        Engine.LoadScene(Game.DemoScene);
        CameraController cameraController = Camera.main.GetComponent<CameraController>();
        string last = "";
        // The demo runs 26 seconds and prints only when the camera view changes.
        for (int i = 0; i < 26; i++)
        {
            Run(1f);
            string view = cameraController.cameraType + (cameraController.cameraType == CameraType.FollowCar ? " " + cameraController.targetToFollow.name : "");
            if (i == 2) Say("demo: " + ManagerOperations.instance.carAccounts.cars.Length + " cars, persons in cars: " + ManagerOperations.instance.carAccounts.cars.Count(c => c.occupied));
            if (view != last) Say("camera: " + view + " at " + cameraController.transform.position);
            last = view;
        }
    }
}
