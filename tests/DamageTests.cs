/*
 * Tests deal damage through TakeDamage or through collision and trigger messages, then check
 * health, armour, guards, broken parts, sparks, bars and death. Most set playerTookDamage first
 * because, as the second test shows, opponents take no damage until the player has been hit.
 */
using System.Linq;
using UnityEngine;
using CarDerby2017;
using Xunit;

public class DamageTests : GameTest
{
    [Fact]
    public void CarOnCarHitsDealATenthUnlessThePlayersCollisionWindowIsOpen()
    {
        Arena();
        Player.CheckForNearestCarAndEnterit();
        ManagerOperations.instance.playerTookDamage = true;
        Car(1).carHealth.TakeDamage(10f);
        Car(2).carHealth.TakeDamage(10f);

        // The message goes to car 1, yet car 2 loses health, so the receiving car damages the car
        // it hit. Between opponents that damage is a tenth, 20 → 2, which leaves 98.
        Car(1).carController.gameObject.SendMessage("OnCollisionEnter", Hit(Car(2), 20f));
        Assert.Equal(98f, Car(2).carHealth.currHealth, 3);

        // A hit by the player's car opens a 10-second window and deals the full 20. 10.1 seconds
        // later the window is back at 0.
        Car(0).carController.gameObject.SendMessage("OnCollisionEnter", Hit(Car(1), 20f));
        Assert.Equal(10f, playerCollisionChecker.collisionTime);
        Assert.Equal(80f, Car(1).carHealth.currHealth, 3);

        Engine.Run(10.1f);
        Assert.Equal(0f, playerCollisionChecker.collisionTime);
    }

    [Fact]
    public void OpponentsTakeNoDamageUntilThePlayerWasHitOnce()
    {
        Arena();
        Player.CheckForNearestCarAndEnterit();

        // Before the player is hit, 30 leaves the armour untouched. After the player's car drops
        // 30 → 70 with no armour to absorb it, the next 30 empties the opponent's armour.
        Car(2).carHealth.TakeDamage(30f);
        Assert.Equal(10f / 200f, Car(2).carHealth.GetArmorRatio());
        Car(0).carHealth.TakeDamage(30f);
        Assert.Equal(70f, Car(0).carHealth.currHealth);
        Car(2).carHealth.TakeDamage(30f);
        Assert.Equal(0f, Car(2).carHealth.GetArmorRatio());
    }

    [Fact]
    public void DrivingNoseOnIntoACarHitsTheWeakPointAndDamagesTheCarItselfToo()
    {
        Arena();
        Player.CheckForNearestCarAndEnterit();
        ManagerOperations.instance.playerTookDamage = true;
        Car(1).carHealth.TakeDamage(50f);
        CarController car = Car(0).carController;
        car.transform.position = Car(1).carController.transform.position + new Vector3(6f, 0, 0);
        car.SetVehicleControllerControls(0f, 1f, 0f, 0f);

        Engine.Run(1f);

        // Car 1's earlier 50 only emptied its armour, so its loss is measured from 100. The
        // player's car loses exactly twice as much.
        float hit = 100f - Car(1).carHealth.currHealth;
        Assert.True(hit > 3f);
        Assert.Equal(2f * hit, 100f - Car(0).carHealth.currHealth, 3);
    }

    [Fact]
    public void AHardHitThrowsSparksAndBreaksOffANearbyPart()
    {
        Arena();
        CarHealth health = Car(0).carHealth;
        MeshRenderer bumper = health.destructableObjects[0];

        health.gameObject.SendMessage("OnCollisionEnter", Hit(Car(1), 10f, point: bumper.transform.position));

        Assert.True(health.sparks.isPlaying);
        Assert.Equal(bumper.transform.position, health.sparks.transform.position);
        Assert.Null(bumper.transform.parent);
        Assert.NotNull(bumper.GetComponent<BoxCollider>());
        Engine.Run(2.1f);
        // The test uses == rather than Assert.Null because a destroyed Unity object compares equal
        // to null only through UnityEngine.Object's operator, while the reference itself stays
        // set.
        Assert.True(bumper == null);
    }

    [Fact]
    public void BulletsCostThePlayersCarFiveAndOthersOne()
    {
        Arena();
        Player.CheckForNearestCarAndEnterit();
        Collider bullet = Object.Instantiate(Game.prefabs["Bullet"]).GetComponent<Collider>();
        ManagerOperations.instance.playerTookDamage = true;
        Car(0).carController.gameObject.SendMessage("OnTriggerEnter", bullet);
        Car(0).carHealth.TakeDamage(0f);
        // One bullet collider is sent 11 times. The first 10, at 1 each, use up car 1's 10 armour,
        // and only the 11th reaches health, 100 → 99.
        for (int i = 0; i < 11; i++) Car(1).carController.gameObject.SendMessage("OnTriggerEnter", bullet);

        Assert.Equal(95f, Car(0).carHealth.currHealth);
        Assert.Equal(99f, Car(1).carHealth.currHealth);
    }

    [Fact]
    public void ArmourTakesTheHitsThenDropsTheGuardsAndSwitchesDeformationBackOn()
    {
        Arena();
        ManagerOperations.instance.playerTookDamage = true;
        CarHealth health = Car(1).carHealth;
        GameObject guard = health.guards.First(g => g.activeInHierarchy);
        Assert.False(health.GetComponent<CarDamage>().enabled);

        health.TakeDamage(6f);
        Assert.Equal(100f, health.currHealth);
        Assert.Equal(4f / 200f, health.GetArmorRatio(), 4);

        // The second 6 meets only 4 armour, yet health stays at 100, so damage past the armour
        // isn't carried into health.
        health.TakeDamage(6f);
        Assert.Equal(100f, health.currHealth);
        Assert.True(health.GetComponent<CarDamage>().enabled);
        Assert.Null(guard.transform.parent);
        Assert.NotNull(guard.GetComponent<Rigidbody>());
        Engine.Run(0.2f);
        Assert.True(guard == null);

        health.TakeDamage(6f);
        Assert.Equal(94f, health.currHealth);
    }

    [Fact]
    public void HealthShowsOnTheBarTheSmokeAndThePlayersHud()
    {
        Arena();
        Player.CheckForNearestCarAndEnterit();
        ManagerOperations.instance.playerTookDamage = true;
        CarHealth opponent = Car(1).carHealth;
        opponent.TakeDamage(10f);
        opponent.TakeDamage(75f);

        Assert.True(opponent.healthCanvas.enabled);
        // After 10 strips the armour, 75 leaves 25 of 100. The fill and the green channel show the
        // ratio 0.25, and red shows its complement, 0.75.
        Assert.Equal(0.25f, opponent.healthFillImage.fillAmount, 4);
        Assert.Equal(0.25f, opponent.healthFillImage.color.g, 4);
        Assert.Equal(0.75f, opponent.healthFillImage.color.r, 4);
        Assert.Equal(37.5f, opponent.smoke.emission.rate.constant, 3);

        Car(0).carHealth.TakeDamage(40f);
        HUDMenuEventListner hud = ManagerOperations.instance.HUD.GetComponent<HUDMenuEventListner>();
        Assert.Equal(0.6f, hud.healthBar.fillAmount, 4);
        Assert.Equal(0f, hud.armorBar.fillAmount);
        Assert.False(Car(0).carHealth.healthCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void ACarAtOrBelowATenthIsDeadAndSoIsItsDriver()
    {
        Arena(seconds: 2.2f);
        ManagerOperations.instance.playerTookDamage = true;
        CarHealth health = Car(1).carHealth;
        health.TakeDamage(10f);

        // 99.9 leaves about 0.1 health, a little under in float, which counts as dead. Health then
        // reads exactly 0 and the driver's personMode drops to 0.
        health.TakeDamage(99.9f);

        Assert.Equal(0f, health.currHealth);
        Assert.False(Car(1).IsAlive());
        Assert.False(ManagerOperations.instance.personAccounts.enemies[0].IsAlive());
        Assert.Equal(0, Car(1).occupyingPersonStatus.personMode);
    }
}
