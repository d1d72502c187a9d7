using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Car blueprint prizes for a car that already has all its blueprints are paid as another prize.
/// </summary>
public class SCRSubstituteBlueprint : ScriptableObject
{
    [Serializable]
    public class Substitute
    {
        public string TypeReward;
        public int car;
        public string substitute;
        public int value;
    }

    public List<Substitute> substitutes = new List<Substitute>();

    /// <summary>
    /// True, with the prize to pay instead in type and value, when the prize's car is complete.
    /// </summary>
    public bool GetTypes(string typeReward, ref string type, ref int value)
    {
        Substitute item = substitutes.Find(w => w.TypeReward == typeReward);
        if (item == null || ProgressCokies.shop.cars[item.car].BluePrint < ConfigLoader.CarUpgrade.Cars[item.car].CountBluePrint)
        {
            return false;
        }
        type = item.substitute;
        value = item.value;
        return true;
    }
}
