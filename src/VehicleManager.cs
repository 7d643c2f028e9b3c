/// <summary>
/// The vehicles' upgrade levels, vehicle 1 first. Level 1 means no upgrade.
/// </summary>
public static class VehicleManager
{
    public static VehicleUpgrades[] vehicleArray = { new VehicleUpgrades(), new VehicleUpgrades(), new VehicleUpgrades() };
}

[System.Serializable]
public class VehicleUpgrades
{
    public int engineCurrentUpgradeLevel = 1;
    public int brakeCurrentUpgradeLevel = 1;
    public int handlingCurrentUpgradeLevel = 1;
}
