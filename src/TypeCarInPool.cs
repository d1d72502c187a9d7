using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kind of enemy car in CarPoolEnemy: its prefab and the copies made of it.
/// </summary>
[Serializable]
public class TypeCarInPool
{
    [Serializable]
    public class CarItem
    {
        public GameObject GO;
    }

    public GameObject prefab;
    public int count = 2;
    public List<CarItem> stackGameObject = new List<CarItem>();
}
