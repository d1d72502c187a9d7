using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pack/level map: five locations with their levels.
/// </summary>
public class SCRLevelsConfig : ScriptableObject
{
    [Serializable]
    public class Location
    {
        public List<Level> _level = new List<Level>();
    }

    public List<Location> _listLocation = new List<Location>();
}
