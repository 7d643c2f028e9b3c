/*
 * Saves and restores, by reflection, every public static field not marked NonSerialized, as one
 * PlayerPrefs string keyed by the field's name. Format writes bools as 1 or 0, ints as text and
 * arrays as comma-joined elements, and Parse reverses this using the field's type. Because the
 * keys are field names, renaming a field loses its saved value.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's progress and settings. They are read from PlayerPrefs when UserPrefs is first used,
/// over first-run values that let a new player start, and Save writes them back. The session flags
/// marked NonSerialized are never saved.
/// </summary>
public static class UserPrefs
{
    public static int currentLevel;
    public static int currentEpisode;
    public static int currentVehicle;
    // 7 slots a vehicle, vehicle 1 first.
    public static bool[] unlockedCarUpgrades;
    /// <summary>
    /// One flag for each of the four modes; only the first is unlocked on first run.
    /// </summary>
    public static bool[] modesUnlockArray;
    // One unlocked-level count an episode, of 20 levels each.
    public static int[] unlockLevelsArrays;
    public static int[] starsAgainstLevel;
    public static int[] starsAgainstLevel1;
    public static int LastLevelEp1;
    public static int LastLevelEp2;
    public static int totalCoins;
    public static int accelerometerFactor;
    public static int resolution;
    public static int mistakes;
    public static int adCounter;
    public static int unlockedEpisodeNumber;
    public static int currentFontEpisode;
    public static bool isSound;
    public static bool isMusic;
    public static bool isAllUnlocked;
    public static bool isIgnoreAds;
    public static bool RateUsNeverClicked;

    [NonSerialized] public static bool isMainMenu;
    [NonSerialized] public static bool isloading;
    [NonSerialized] public static bool isAudioDisabled;

    static UserPrefs()
    {
        Load();
    }

    /// <summary>Sets the first-run values, then reads over them whatever was saved.</summary>
    public static void Load()
    {
        currentLevel = 1;
        currentEpisode = 1;
        currentVehicle = 1;
        // Sized from VehicleManager's array, so three vehicles give 21 slots; first use of
        // UserPrefs therefore also initializes VehicleManager.
        unlockedCarUpgrades = new bool[7 * VehicleManager.vehicleArray.Length];
        modesUnlockArray = new bool[] { true, false, false, false };
        // Only episode 1 starts with an unlocked level, so the carousel shows locks on episodes 2
        // and 3.
        unlockLevelsArrays = new int[] { 1, 0, 0 };
        starsAgainstLevel = new int[20];
        starsAgainstLevel1 = new int[20];
        LastLevelEp1 = LastLevelEp2 = 0;
        totalCoins = accelerometerFactor = resolution = mistakes = adCounter = 0;
        unlockedEpisodeNumber = currentFontEpisode = 0;
        isSound = isMusic = true;
        isAllUnlocked = isIgnoreAds = RateUsNeverClicked = false;
        // The session flags are reset here too, though they are never saved.
        isMainMenu = isloading = isAudioDisabled = false;

        foreach (FieldInfo field in SavedFields())
        {
            // A missing key keeps the first-run value above. A saved array replaces the default
            // wholesale, so its length is whatever was saved: a saved 1,0 leaves
            // unlockLevelsArrays with two entries.
            if (PlayerPrefs.HasKey(field.Name))
            {
                // Text that fails int.Parse throws here; when this runs from the static
                // constructor, UserPrefs then fails to initialize.
                field.SetValue(null, Parse(PlayerPrefs.GetString(field.Name, ""), field.FieldType));
            }
        }
    }

    public static void Save()
    {
        foreach (FieldInfo field in SavedFields())
        {
            // Every saved field is written on each Save, changed or not.
            PlayerPrefs.SetString(field.Name, Format(field.GetValue(null)));
        }
        PlayerPrefs.Save();
    }

    static FieldInfo[] SavedFields()
    {
        // IsNotSerialized is true for fields marked NonSerialized, which keeps the three session
        // flags out of both Load and Save.
        return typeof(UserPrefs).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsNotSerialized).ToArray();
    }

    static string Format(object value)
    {
        Array array = value as Array;
        if (array != null)
        {
            // Example: {true,false} gives 1,0 and {1,0,0} gives 1,0,0.
            return string.Join(",", array.Cast<object>().Select(Format));
        }
        return value is bool ? ((bool)value ? "1" : "0") : value.ToString();
    }

    static object Parse(string text, Type type)
    {
        if (type.IsArray)
        {
            // Each comma-separated piece is parsed as the element type, so 1,0,0 read for an int[]
            // gives {1,0,0}.
            string[] parts = text.Split(',');
            Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(Parse(parts[i], type.GetElementType()), i);
            }
            return array;
        }
        // Every type other than bool is read as int, and a bool is true only for the exact text 1.
        return type == typeof(bool) ? (object)(text == "1") : int.Parse(text);
    }
}
