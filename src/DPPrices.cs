using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Prices from the balance table (Resources "Configs/Prices"), and the log of inventory changes.
/// </summary>
public static class DPPrices
{
    private class UpgradePrice
    {
        public int currencyId;
        public int price;
        public int blueprints;
        public int gold;
    }

    private class Table
    {
        public Dictionary<int, string> currencies;
        public int blueprintsId;
        public int goldId;
        public float pricePerMinute;
        public float pricePerBuildMinute;
        public int premCar4;
        // Per car, per stat ("rocket", "health", "engine", "fuel"), the prices of levels 1..4.
        public List<Dictionary<string, UpgradePrice[]>> upgrades;
    }

    private static Table _table;

    private static Table Data
    {
        get
        {
            if (_table == null)
            {
                Init();
            }
            return _table;
        }
    }

    public static void Init()
    {
        _table = JsonConvert.DeserializeObject<Table>(Resources.Load<TextAsset>("Configs/Prices").text);
    }

    /// <summary>
    /// The price of a car's stat level (car counted from 1): [0] the money price, [1] the
    /// blueprints needed, [2] the gold price.
    /// </summary>
    public static JSONBundle[] GetCarUpgrade(int car, int level, string key)
    {
        UpgradePrice[] levels = Data.upgrades[car - 1][key];
        UpgradePrice p = levels[Mathf.Clamp(level - 1, 0, levels.Length - 1)];
        return new JSONBundle[]
        {
            new JSONBundle(p.currencyId, p.price),
            new JSONBundle(Data.blueprintsId, p.blueprints),
            new JSONBundle(Data.goldId, p.gold)
        };
    }

    /// <summary>
    /// The gold price of the premium car.
    /// </summary>
    public static JSONBundle GetPremCar4()
    {
        return new JSONBundle(Data.goldId, Data.premCar4);
    }

    public static float GetPriceForMinute()
    {
        return Data.pricePerMinute;
    }

    public static float GetPriceForBuildMinute()
    {
        return Data.pricePerBuildMinute;
    }

    public static string CurrencyId2Name(int currencyId)
    {
        string name;
        return Data.currencies.TryGetValue(currencyId, out name) ? name : string.Empty;
    }

    public static void AddFuelPack(int count, string reason, string location)
    {
        Debug.Log(string.Format("Inventory: fuel {0:+#;-#;0} ({1}, {2})", count, reason, location));
    }

    public static void BluePrint(int car, int count, string reason, string location)
    {
        Debug.Log(string.Format("Inventory: car {0} blueprints {1:+#;-#;0} ({2}, {3})", car, count, reason, location));
    }

    public static void InventoryUpAdd(int car, int level, string key, string source)
    {
        Debug.Log(string.Format("Inventory: car {0} {1} level {2} ({3})", car + 1, key, level, source));
    }
}
