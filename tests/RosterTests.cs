/*
 * Checks the arena's car bookkeeping in `carAccounts`: fire effects, opponent AI roles, what
 * happens to the player's car at zero health, removing cars, and finding targets and free cars.
 * Cars are read through `Car(slot)`, where slot 0 is the car the player enters in these tests and
 * slots 1 to 3 are opponents. Several tests wait 6.5 s so that the opponents have spawned before
 * roles or targets are checked.
 */
using System.Linq;
using UnityEngine;
using CarDerby2017;
using Xunit;

public class RosterTests : GameTest
{
    [Fact]
    public void TheFireComplexBurnsForASecond()
    {
        ManagerOperations arena = Arena();
        // The fire effect moves to the given point, stays active, and turns itself off within
        // about a second.
        arena.carAccounts.EnableFireComplex(new Vector3(5, 0, 5));
        Assert.True(arena.carAccounts.fireComplex.activeSelf);
        Assert.Equal(new Vector3(5, 0, 5), arena.carAccounts.fireComplex.transform.position);
        Engine.Run(1.1f);
        Assert.False(arena.carAccounts.fireComplex.activeSelf);
    }

    [Fact]
    public void OpponentRolesCycleAttackPlayerFreePlayAndAttackTheFreePlayer()
    {
        ManagerOperations arena = Arena(seconds: 6.5f);

        // Roles cycle across opponent cars 1 to 3: car 1 attacks the player, car 2 plays freely,
        // and car 3 attacks car 2.
        arena.carAccounts.UpdateEnemyCarsAI();

        Assert.Equal(new[] { CarAIMode.AttackMode, CarAIMode.FreePlayMode, CarAIMode.AttackMode }, new[] { 1, 2, 3 }.Select(i => Car(i).carController.carAIMode));
        Assert.Equal(Player.transform, Car(1).carController.targetTransform);
        Assert.Equal(Car(2).carController.transform, Car(3).carController.targetTransform);
    }

    [Fact]
    public void OnEarlyLevelsThePlayersCarAtZeroIsPutBackInsteadOfDying()
    {
        ManagerOperations arena = Arena(level: 5);
        Player.CheckForNearestCarAndEnterit();
        CarController car = Car(0).carController;
        // The car is moved away first so the test can see it being put back on `repositionPoint`.
        // It then stays kinematic with its vehicle controller off for about a second.
        car.transform.position = new Vector3(30, 0, 30);
        car.carHealth.TakeDamage(100f);
        Assert.Equal(arena.carAccounts.repositionPoint.position, car.transform.position);
        Assert.True(Car(0).IsAlive() && car.objectRigidbody.isKinematic && !car.VC.enabled);
        Engine.Run(1.1f);
        Assert.True(!car.objectRigidbody.isKinematic && car.VC.enabled);

        // From level 6 on, the same damage destroys the car and the crash screen follows.
        Arena(level: 6);
        Player.CheckForNearestCarAndEnterit();
        Car(0).carHealth.TakeDamage(100f);
        Assert.False(Car(0).IsAlive());
        Engine.Run(1.1f);
        Assert.Equal(GameManager.GameState.CRASHED, Current);
        Assert.NotNull(Find<LevelCrashMenuLocalize>());
    }

    [Fact]
    public void DestroyVehicleRemovesTheCar()
    {
        ManagerOperations arena = Arena();
        arena.carAccounts.DestroyVehicle(Car(3).carController);
        Engine.Step();
        // Both checks rely on Unity's destroyed-object null test after the step.
        Assert.False(Car(3).carController);
        Assert.False(Car(3).IsAlive());
    }

    [Fact]
    public void ARandomTargetIsTheFirstOtherOpponentOrThePlayer()
    {
        ManagerOperations arena = Arena(seconds: 6.5f);
        // Forty draws for car 1 must produce exactly two distinct targets: the player and car 2.
        Transform[] targets = Enumerable.Range(0, 40).Select(i => arena.carAccounts.GetRandomTarget(Car(1).carController)).Distinct().ToArray();
        Assert.Equal(2, targets.Length);
        Assert.Contains(Player.transform, targets);
        Assert.Contains(Car(2).carController.transform, targets);

        Object.Destroy(Player.gameObject);
        Engine.Step();
        // With the player destroyed and only cars 0 and 1 left, there is no valid target, so null
        // is returned.
        arena.carAccounts.cars = arena.carAccounts.cars.Take(2).ToArray();
        Assert.Null(arena.carAccounts.GetRandomTarget(Car(1).carController));
    }

    [Fact]
    public void FreeCarsAreFoundByDistanceOrHealthAndNoneIsNull()
    {
        ManagerOperations arena = Arena();
        arena.playerTookDamage = true;
        Vector3 nearCar2 = Car(2).carController.transform.position + new Vector3(1, 0, 1);
        Assert.Same(Car(2), arena.carAccounts.RequestClosestFreeCar(nearCar2));
        Assert.Same(Car(2), arena.carAccounts.RequestCarWithMaxHealth(nearCar2));

        // Fifteen points of damage leave car 2 below car 1, so the healthiest free car becomes car
        // 1.
        Car(2).carHealth.TakeDamage(10f);
        Car(2).carHealth.TakeDamage(5f);
        Assert.Same(Car(1), arena.carAccounts.RequestCarWithMaxHealth(nearCar2));

        // With every car occupied, both lookups return null instead of a car.
        foreach (CarStatus car in arena.carAccounts.cars) car.occupied = true;
        Assert.Null(arena.carAccounts.RequestClosestFreeCar(nearCar2));
        Assert.Null(arena.carAccounts.RequestCarWithMaxHealth(nearCar2));
    }
}
