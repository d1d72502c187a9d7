using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's enemy cars, made ahead as inactive copies. Without a configured Pool it takes
/// Resources/Prefabs/Enemies/EnemyCar1, EnemyCar2 ... as types 0, 1 ...
/// </summary>
public class CarPoolEnemy : MonoBehaviour
{
    public const string PREFABPATH = "Prefabs/Enemies/EnemyCar";

    private static CarPoolEnemy _instance;

    public List<TypeCarInPool> Pool = new List<TypeCarInPool>();

    public static CarPoolEnemy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CarPoolEnemy>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
        if (Pool.Count == 0)
        {
            GameObject prefab;
            while ((prefab = Resources.Load<GameObject>(PREFABPATH + (Pool.Count + 1))) != null)
            {
                Pool.Add(new TypeCarInPool { prefab = prefab });
            }
        }
        foreach (var type in Pool)
        {
            for (int i = type.stackGameObject.Count; i < type.count; i++)
            {
                Create(type);
            }
        }
    }

    /// <summary>
    /// A free car of the type, still inactive; the type grows by one when all are in use.
    /// </summary>
    public GameObject GetCar(int type)
    {
        if (type < 0 || type >= Pool.Count)
        {
            Debug.LogError("CarPoolEnemy has no car type " + type);
            return null;
        }
        var item = Pool[type].stackGameObject.Find(c => c.GO != null && !c.GO.activeSelf);
        return item != null ? item.GO : Create(Pool[type]);
    }

    private GameObject Create(TypeCarInPool type)
    {
        var go = Instantiate(type.prefab, transform);
        go.SetActive(false);
        type.stackGameObject.Add(new TypeCarInPool.CarItem { GO = go });
        return go;
    }
}
