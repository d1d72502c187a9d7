using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game balance (Resources "Configs/GameBalance"): fuel, Facebook gift, and each car's stats,
/// upgrade times and build time.
/// </summary>
public static class DPGameConfig
{
    private class Car
    {
        public int needFuel;
        public float constructTime;
        // Stat values by upgrade level 0..4, keyed "Damage", "Armor", "Speed", "Fuel".
        public Dictionary<string, float[]> values;
        public float[] ram;
        // Upgrade times in seconds, for levels 1..4.
        public Dictionary<string, float[]> times;
    }

    private class Table
    {
        public Dictionary<string, float> fuel;
        public Dictionary<string, int> facebook;
        // The top of each stat over all cars; the garage bars are drawn against it.
        public Dictionary<string, float> maxValues;
        public List<Car> cars;
    }

    private static Table _table;

    private static Table Data
    {
        get
        {
            if (_table == null)
            {
                _table = JsonConvert.DeserializeObject<Table>(Resources.Load<TextAsset>("Configs/GameBalance").text);
            }
            return _table;
        }
    }

    /// <summary>
    /// "Capacity", "Restore" (seconds per unit) and "AddFuelBuy" (capacity added per car owned).
    /// </summary>
    public static Dictionary<string, float> GetFuelConfig()
    {
        return Data.fuel;
    }

    /// <summary>
    /// "Coins", "Gold" and "Fuel" given on the first Facebook connect.
    /// </summary>
    public static Dictionary<string, int> GetFaceBook()
    {
        return Data.facebook;
    }

    public static int GetNeedFuel(int car)
    {
        return Data.cars[car].needFuel;
    }

    public static float GetValueConfig(int car, string key, int level)
    {
        float[] values = Data.cars[car].values[key];
        return values[Mathf.Clamp(level, 0, values.Length - 1)];
    }

    public static float GetRamConfig(int car, int armorLevel)
    {
        float[] ram = Data.cars[car].ram;
        return ram[Mathf.Clamp(armorLevel, 0, ram.Length - 1)];
    }

    public static float GetTimeConfig(int car, string key, int level)
    {
        float[] times = Data.cars[car].times[key];
        return times[Mathf.Clamp(level - 1, 0, times.Length - 1)];
    }

    public static float GetConstructTime(int car)
    {
        return Data.cars[car].constructTime;
    }

    /// <summary>
    /// The stat at that level as a share of the stat's top over all cars.
    /// </summary>
    public static float GetCoofByKey(int car, string key, int level)
    {
        return GetValueConfig(car, key, level) / Data.maxValues[key];
    }

    /// <summary>
    /// The car's own stat bar, on the same scale as its level-4 border.
    /// </summary>
    public static float GetSelfCoofByKey(int car, string key, int level)
    {
        return GetCoofByKey(car, key, level);
    }
}
