/*
 * Tests check how armour tiers, vehicle upgrades, health changes and the door animation show up on
 * a spawned car's components.
 */
using System.Linq;
using UnityEngine;
using CarDerby2017;
using Xunit;

public class CarTests : GameTest
{
    [Fact]
    public void AiArmourKeepsTheGuardsOfItsTier()
    {
        ManagerOperations arena = Arena(level: 12);
        bool[] active = Car(1).carHealth.guards.Select(g => g.activeInHierarchy).ToArray();
        // Guards 0–1 and 3–4 are pairs with exactly one guard on in each, guard 2 is on and guard
        // 6 is off. Level 12 also turns on guard 5 for 40 of 200 armour, and tier 2 drops it for
        // 30.
        Assert.True(active[0] != active[1] && active[2] && active[3] != active[4] && active[5] && !active[6]);
        Assert.Equal(40f / 200f, Car(1).carHealth.GetArmorRatio());

        CarHealth health = Car(2).carHealth;
        health.SetAIArmor(2);
        active = health.guards.Select(g => g.activeInHierarchy).ToArray();
        Assert.True(active[0] != active[1] && active[2] && active[3] != active[4] && !active[5] && !active[6]);
        Assert.Equal(30f / 200f, health.GetArmorRatio());
    }

    [Fact]
    public void VehicleUpgradesRaisePowerDamageAndBrakes()
    {
        VehicleManager.vehicleArray[0] = new VehicleUpgrades { engineCurrentUpgradeLevel = 4, brakeCurrentUpgradeLevel = 3, handlingCurrentUpgradeLevel = 2 };
        Arena();
        CarHealth health = Car(0).carHealth;

        Assert.Equal(220f, health.GetComponent<VehicleControl>().carSetting.carPower);
        Assert.Equal(1.5f, health.doDamageFactor);
        Assert.Equal(11000f, health.GetComponent<VehicleControl>().carSetting.brakePower);
    }

    [Fact]
    public void MaxHealthKeepsTheRatioAndHealthCanBeAdded()
    {
        Arena();
        ManagerOperations.instance.playerTookDamage = true;
        CarHealth health = Car(0).carHealth;
        health.TakeDamage(50f);

        // Raising the maximum keeps the ratio, so 50 of 100 becomes 100 of 200. Adding 50 then
        // gives 150 of 200 = 0.75.
        health.SetMaxHealth(200f);
        Assert.Equal(100f, health.currHealth);
        health.AddHealth(50f);
        Assert.Equal(0.75f, health.GetHealthRatio());
        Assert.Equal(12.5f, health.smoke.emission.rate.constant, 3);
    }

    [Fact]
    public void TheDoorOpensToSixtyDegreesAndCloses()
    {
        Arena();
        CarController car = Car(0).carController;

        car.OpenDoor();
        // 0.6 seconds is enough both for the door to reach 60 degrees and for it to swing shut
        // again.
        Engine.Run(0.6f);
        Assert.Equal(60f, car.leftDoor.localEulerAngles.y, 2);
        car.CloseDoor();
        Engine.Run(0.6f);
        Assert.Equal(0f, car.leftDoor.localEulerAngles.y, 2);
    }
}
