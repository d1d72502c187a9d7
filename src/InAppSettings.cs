/*
 * Holds the in-app purchase catalog as a Unity ScriptableObject, mapping each Purchases value to a
 * product SKU string, a float tier and an integer id. The instance property loads the asset from
 * Resources once and caches it, or falls back to a fresh in-memory instance carrying the field
 * defaults. GetId and the int overloads of GetSKU and GetTierSKU share one numbering, so
 * GetId(Premium5) gives 7 and GetSKU(7) returns Premium5. GetDefaultPrice looks up a string stored
 * in PlayerPrefs under the SKU as its key.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAppSettings : ScriptableObject
{
    /// <summary>
    /// Enum order differs from the id numbering: Premium5 and Premium6 get ids 7 and 8 while the
    /// packs take 4 to 6, so an enum cast to int is not its id.
    /// </summary>
    public enum Purchases
    {
        Premium1,
        Premium2,
        Premium3,
        Premium4,
        Premium5,
        Premium6,
        PremiumPack1,
        PremiumPack2,
        PremiumPack3
    }

    /// <summary>
    /// Resources.Load receives only the asset name, which Unity resolves inside any Resources
    /// folder and without the extension.
    /// </summary>
    private const string
        ISNSettingsAssetName = "InAppSettings",
        ISNSettingsPath = "Extensions/In-App/Resources",
        ISNSettingsAssetExtension = ".asset";

    /// <summary>
    /// Stays null until the first read of instance, then holds whatever that read produced.
    /// </summary>
    static InAppSettings _instance;

    /// <summary>
    /// Premium4 through PremiumPack3 all hold the same string, so those entries share one
    /// PlayerPrefs price key and GetAllSKU lists that string six times.
    /// </summary>
    public string
        Base64KeyAndroid = "YOUR_BASE64_PUBLIC_KEY",
        
        Premium1 = "com.lorvizo.cec.antigravs",
        Premium2 = "com.lorvizo.cec.gun",
        Premium3 = "com.lorvizo.cec.rubies1",
        Premium4 = "com.lorvizo.cec.rubies2",
        Premium5 = "com.lorvizo.cec.rubies2",
        Premium6 = "com.lorvizo.cec.rubies2",
        PremiumPack1 = "com.lorvizo.cec.rubies2",
        PremiumPack2 = "com.lorvizo.cec.rubies2",
        PremiumPack3 = "com.lorvizo.cec.rubies2";

    /// <summary>
    /// Tier values are plain floats; the GetTierSKU lookups return 0 for an unmatched input, which
    /// is indistinguishable from a tier set to 0.
    /// </summary>
    public float
        tierPremium1 = 0.5f,
        tierPremium2 = 0.99f,
        tierPremium3 = 1.99f,
        tierPremium4 = 2.99f,
        tierPremium5 = 9.99f,
        tierPremium6 = 69.99f,
        tierPremiumPack1 = 2.99f,
        tierPremiumPack2 = 2.99f,
        tierPremiumPack3 = 2.99f;

    public List<string> nonConsumable = new List<string>();

    static InAppSettings()
    {
    }

    public static InAppSettings instance
    {
        get
        {
            // Unity overloads == on Objects, so a destroyed instance also counts as null here and
            // triggers a reload.
            if(_instance == null)
            {
                // The as cast yields null if an asset with this name exists but is not an
                // InAppSettings.
                _instance = Resources.Load(ISNSettingsAssetName) as InAppSettings;
                if (_instance == null)
                {
                    // The created object lives only in memory with the initializer values, so
                    // edits to it are not saved to an asset.
                    _instance = ScriptableObject.CreateInstance<InAppSettings>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns null when nothing has been stored under the SKU; it never fetches a price itself and
    /// only reads what other code wrote to PlayerPrefs.
    /// </summary>
    public string GetDefaultPrice(InAppSettings.Purchases purch)
    {
        string sku = GetSKU(purch);
        if (PlayerPrefs.HasKey(sku))
        {
            return PlayerPrefs.GetString(sku);
        }
        return null;
    }

    public string GetSKU(InAppSettings.Purchases purch)
    {
        switch(purch)
        {
            case InAppSettings.Purchases.Premium1:
                return Premium1;

            case InAppSettings.Purchases.Premium2:
                return Premium2;

            case InAppSettings.Purchases.Premium3:
                return Premium3;

            case InAppSettings.Purchases.Premium4:
                return Premium4;

            case InAppSettings.Purchases.Premium5:
                return Premium5;

            case InAppSettings.Purchases.Premium6:
                return Premium6;

            case InAppSettings.Purchases.PremiumPack1:
                return PremiumPack1;

            case InAppSettings.Purchases.PremiumPack2:
                return PremiumPack2;

            case InAppSettings.Purchases.PremiumPack3:
                return PremiumPack3;
        }
        // Reached only for values outside the declared enum, such as an arbitrary int cast to
        // Purchases.
        return null;
    }

    /// <summary>
    /// Ids follow 0 to 3 for Premium1 to Premium4, 4 to 6 for the packs, then 7 and 8 for Premium5
    /// and Premium6; -1 marks an unmatched value.
    /// </summary>
    public int GetId(InAppSettings.Purchases purch)
    {
        switch(purch)
        {
            case InAppSettings.Purchases.Premium1:
                return 0;

            case InAppSettings.Purchases.Premium2:
                return 1;

            case InAppSettings.Purchases.Premium3:
                return 2;

            case InAppSettings.Purchases.Premium4:
                return 3;

            case InAppSettings.Purchases.Premium5:
                return 7;

            case InAppSettings.Purchases.Premium6:
                return 8;

            case InAppSettings.Purchases.PremiumPack1:
                return 4;

            case InAppSettings.Purchases.PremiumPack2:
                return 5;

            case InAppSettings.Purchases.PremiumPack3:
                return 6;
        }
        return -1;
    }

    /// <summary>
    /// Inverse of GetId: any id GetId can return maps back to the matching SKU field, and other
    /// numbers give null.
    /// </summary>
    public string GetSKU(int purch)
    {
        switch(purch)
        {
            case 0:
                return Premium1;
            
            case 1:
                return Premium2;
            
            case 2:
                return Premium3;
            
            case 3:
                return Premium4;
            
            case 7:
                return Premium5;
            
            case 8:
                return Premium6;
            
            case 4:
                return PremiumPack1;
            
            case 5:
                return PremiumPack2;
            
            case 6:
                return PremiumPack3;
        }
        return null;
    }

    /// <summary>
    /// Uses the same id numbering as GetId, so GetTierSKU(8) returns tierPremium6, 69.99 by
    /// default.
    /// </summary>
    public float GetTierSKU(int purch)
    {
        switch(purch)
        {
            case 0:
                return tierPremium1;
            
            case 1:
                return tierPremium2;
            
            case 2:
                return tierPremium3;
            
            case 3:
                return tierPremium4;
            
            case 7:
                return tierPremium5;
            
            case 8:
                return tierPremium6;
            
            case 4:
                return tierPremiumPack1;
            
            case 5:
                return tierPremiumPack2;
            
            case 6:
                return tierPremiumPack3;
        }
        return 0;
    }

    public float GetTierSKU(InAppSettings.Purchases purch)
    {
        switch(purch)
        {
            case InAppSettings.Purchases.Premium1:
                return tierPremium1;
            
            case InAppSettings.Purchases.Premium2:
                return tierPremium2;
            
            case InAppSettings.Purchases.Premium3:
                return tierPremium3;
            
            case InAppSettings.Purchases.Premium4:
                return tierPremium4;
            
            case InAppSettings.Purchases.Premium5:
                return tierPremium5;
            
            case InAppSettings.Purchases.Premium6:
                return tierPremium6;
            
            case InAppSettings.Purchases.PremiumPack1:
                return tierPremiumPack1;
            
            case InAppSettings.Purchases.PremiumPack2:
                return tierPremiumPack2;
            
            case InAppSettings.Purchases.PremiumPack3:
                return tierPremiumPack3;
        }
        return 0;
    }

    /// <summary>
    /// Builds a new list on each call in enum order, not id order, and keeps duplicate strings.
    /// </summary>
    public List<string> GetAllSKU()
    {
        List<string> ids = new List<string>();
        ids.Add(Premium1);
        ids.Add(Premium2);
        ids.Add(Premium3);
        ids.Add(Premium4);
        ids.Add(Premium5);
        ids.Add(Premium6);
        ids.Add(PremiumPack1);
        ids.Add(PremiumPack2);
        ids.Add(PremiumPack3);

        return ids;
    }
}
