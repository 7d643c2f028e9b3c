using System.Linq;
using UnityEngine;
using CarDerby2017;
using Xunit;

public class ArenaTests : GameTest
{
    [Fact]
    public void RoundStartSpawnsTheUpgradedPlayersCarAndOpponentsThatDriveThemselves()
    {
        UserPrefs.currentVehicle = 2;
        VehicleManager.vehicleArray[1].engineCurrentUpgradeLevel = 2;
        UserPrefs.unlockedCarUpgrades[7] = UserPrefs.unlockedCarUpgrades[8] = true;
        ManagerOperations arena = Arena();

        CarStatus[] cars = arena.carAccounts.cars;
        // Opponents spawn after the player's car, and their prefab numbers count down from 2.
        Assert.Equal(new[] { "PlayerCar1(Clone)", "OpponentCar2(Clone)", "OpponentCar1(Clone)", "OpponentCar0(Clone)" }, cars.Select(c => c.carController.name));
        Assert.Equal(145f, cars[0].carController.VC.carSetting.carPower);
        Assert.Equal(60f / 200f, cars[0].carHealth.GetArmorRatio());
        Assert.Equal(new[] { true, true, false }, cars[0].carHealth.guards.Take(3).Select(g => g.activeInHierarchy));
        // The unlock flags reach the car as two guards and 60 of 200 armour. Yet the saved list
        // starts with nine zeros, covering indices 0 to 8, so upgrades 7 and 8 are written back
        // cleared.
        Assert.StartsWith("0,0,0,0,0,0,0,0,0,", PlayerPrefs.GetString("unlockedCarUpgrades", ""));
        Assert.Equal(10f / 200f, cars[1].carHealth.GetArmorRatio());
        Assert.Equal(CameraType.FollowPerson, arena.personAccounts.cameraController.cameraType);
        Assert.True(Player.isPlayer);

        Engine.Run(6.5f);
        // At 6.5 seconds all three enemies are in personMode 1 and cars 1 to 3 are occupied. Car
        // 0, the player's car, stays empty.
        Assert.Equal(3, arena.personAccounts.enemies.Count(e => e.personController.personMode == 1));
        Assert.True(cars[1].occupied && cars[2].occupied && cars[3].occupied && !cars[0].occupied);
        Vector3 before = cars[3].carController.transform.position;
        Engine.Run(2f);
        Assert.True(Vector3.Distance(before, cars[3].carController.transform.position) > 2f);
    }

    [Fact]
    public void OpponentCarTypesCountDownAndWrap()
    {
        Arena(seconds: 0f, setup: a =>
        {
            // Doubling the spawn points gives six places. totalNumOfCars counts the player's car,
            // which leaves five opponents.
            a.carAccounts.carSpawningTransforms = a.carAccounts.carSpawningTransforms.Concat(a.carAccounts.carSpawningTransforms).ToArray();
            a.progressionManager.totalNumOfCars = 6;
        });
        Engine.Step();

        // Index 11 is the digit right after "OpponentCar", so "OpponentCar2(Clone)" gives '2' −
        // '0' = 2. The opponent types run 2, 1, 0 and then wrap to 2, 1.
        Assert.Equal(new[] { 2, 1, 0, 2, 1 }, ManagerOperations.instance.carAccounts.cars.Skip(1).Select(c => c.carController.name[11] - '0'));
    }

    [Fact]
    public void TheDemoOrbitsTheArenaThenSwitchesCamerasEveryFiveSeconds()
    {
        Engine.LoadScene(Game.DemoScene);
        Engine.Run(3f);
        CameraController camera = Camera.main.GetComponent<CameraController>();

        Assert.All(ManagerOperations.instance.carAccounts.cars, c => Assert.StartsWith("OpponentCar", c.carController.name));
        Assert.False(Player.isPlayer);
        Assert.Equal(CameraType.GivingRoundView, camera.cameraType);
        Assert.Equal(110f, camera.cameraValuesForRoundView.camDistanceFromTarget);
        // Eight samples taken five seconds apart cover 40 seconds. FollowCar samples carry the
        // followed car's name, so two or more FollowCar entries mean the camera moved between
        // different cars.
        System.Collections.Generic.HashSet<string> views = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 8; i++)
        {
            Engine.Run(5f);
            views.Add(camera.cameraType + (camera.cameraType == CameraType.FollowCar ? camera.targetToFollow.name : ""));
        }
        Assert.Contains("GivingRoundView", views);
        Assert.True(views.Count(v => v.StartsWith("FollowCar")) >= 2);
    }

    // One opponent in car 1 with its AI running; the player is on foot in sight of it.
    static CarController Opponent(float attackProbability = 0f, int episode = 1)
    {
        // Episode 3 gets 4.2 seconds instead of 2.2, and the tests that use it expect the car to
        // start outside the main arena.
        Arena(episode, seconds: episode == 3 ? 4.2f : 2.2f, setup: a =>
        {
            a.progressionManager.numOfEnemies = 1;
            a.progressionManager.attackModeProbability = attackProbability;
        });
        return Car(1).carController;
    }

    [Fact]
    public void AnAttackingCarChasesItsTargetInSightAndFiresWhenItIsAhead()
    {
        CarController car = Opponent();
        car.AssignTarget(Player.transform);
        car.ChangeMode(CarAIMode.AttackMode);
        float before = Vector3.Distance(car.transform.position, Player.transform.position);

        Engine.Run(1.5f);

        Assert.True(Vector3.Distance(car.transform.position, Player.transform.position) < before - 3f);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Bullet"));
    }

    [Fact]
    public void AnAttackingCarHitByItsTargetBacksOffForTwoSeconds()
    {
        CarController car = Opponent();
        // Car 0 is the car the player enters, so the hit below comes from the target itself.
        Player.CheckForNearestCarAndEnterit();
        car.AssignTarget(Player.transform);
        car.ChangeMode(CarAIMode.AttackMode);

        car.gameObject.SendMessage("OnCollisionEnter", Hit(Car(0), 1f));
        Engine.Run(1f);
        // Within a second the car backs away, and four seconds after the hit it drives forward
        // again.
        Assert.True(Forward(car) < -2f);
        Engine.Run(3f);
        Assert.True(Forward(car) > 0f);
    }

    [Fact]
    public void AFreePlayingCarRoamsRoundTheArena()
    {
        CarController car = Opponent();
        Vector3 start = car.transform.position;

        Engine.Run(8f);

        Assert.Equal(CarAIMode.FreePlayMode, car.carAIMode);
        Assert.True(Vector3.Distance(start, car.transform.position) > 10f);
        Assert.True(CommonMethods.instance.IsWithInTheBoundries(car.transform.position));
    }

    [Fact]
    public void CarsSpawnedOutsideFollowTheWaypointsIntoTheArena()
    {
        CarController car = Opponent(episode: 3);
        Assert.Equal(CarAIMode.ReturningToArena, car.carAIMode);
        Assert.Equal(2f, car.objectRigidbody.drag);

        Engine.Run(20f);

        Assert.NotEqual(CarAIMode.ReturningToArena, car.carAIMode);
        Assert.Equal(0.5f, car.objectRigidbody.drag);
        Assert.True(CommonMethods.instance.IsWithInTheBoundries(car.transform.position));

        // Entering the spawning area's trigger again returns the car to ReturningToArena at once,
        // with its drag back at 2.
        car.gameObject.SendMessage("OnTriggerEnter", ManagerOperations.instance.spawningArea);
        Assert.Equal(CarAIMode.ReturningToArena, car.carAIMode);
        Assert.Equal(2f, car.objectRigidbody.drag);
    }

    [Fact]
    public void EveryFiveSecondsACarPicksAttackOrRoams()
    {
        CarController attacker = Opponent(attackProbability: 1f);
        Engine.Run(5f);
        Assert.Equal(CarAIMode.AttackMode, attacker.carAIMode);
        Assert.Equal(Player.transform, attacker.targetTransform);

        // Outside the main arena, a car keeps roaming while the player is still in the spawning area.
        CarController roamer = Opponent(attackProbability: 1f, episode: 3);
        roamer.carAIMode = CarAIMode.AttackMode;
        Engine.Run(5f);
        Assert.Equal(CarAIMode.FreePlayMode, roamer.carAIMode);
    }

    [Fact]
    public void AStuckCarShowsThePlayerTheRespawnButtonThatPutsItBackOrTurnsAnOpponentOver()
    {
        CarController opponent = Opponent();
        Player.CheckForNearestCarAndEnterit();
        CarController playersCar = Car(0).carController;
        foreach (CarController car in new[] { playersCar, opponent })
        {
            // The body is kinematic and still, so it gains nothing from the drive input given 150
            // times. No frame runs in between, so the stuck check happens inside
            // SetVehicleControllerControls itself.
            car.objectRigidbody.isKinematic = true;
            car.objectRigidbody.velocity = Vector3.zero;
            for (int i = 0; i < 150; i++) car.SetVehicleControllerControls(0f, 1f, 0f, 0f);
        }

        HUDMenuEventListner hud = ManagerOperations.instance.HUD.GetComponent<HUDMenuEventListner>();
        Assert.True(hud.respawnButton.activeSelf);
        // The opponent isn't respawned; it is given spin instead, to turn it over.
        Assert.True(opponent.objectRigidbody.angularVelocity.magnitude > 1f);

        hud.onClickRespawn();
        Assert.Equal(ManagerOperations.instance.carAccounts.repositionPoint.position, playersCar.transform.position);
        Assert.False(hud.respawnButton.activeSelf);
    }

    [Fact]
    public void ACarFallingBelowTheMinimumHeightIsDeclaredDead()
    {
        CarController car = Opponent();
        car.transform.position = new Vector3(0, -20f, 0);

        // 0.2 seconds of frames is enough for the height check to kill both the car at y = −20 and
        // its driver.
        Engine.Run(0.2f);

        Assert.False(Car(1).IsAlive());
        Assert.False(ManagerOperations.instance.personAccounts.enemies[0].IsAlive());
    }
}
