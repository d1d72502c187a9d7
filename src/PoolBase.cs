/*
 * Keeps named lists of pooled objects, each made inactive under a root from a prefab that is
 * loaded once per name from Resources and cached. spawnAtPoint reuses the first inactive object of
 * a name, or makes and stores a new one, then places and activates it. CreatePool sets the parent
 * and clears the lists. CopyToSerializedList and ReadFromSerializedList move the lists to and from
 * serializedList so Unity can save them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named stacks of reusable objects kept as inactive children. A name's prefab is
/// Resources/Prefabs/Pool/&lt;name&gt;; a stack with no free object grows by one.
/// </summary>
public class PoolBase : MonoBehaviour
{
    public const string PREFABPATH = "Prefabs/Pool/";

    /// <summary>
    /// poolList as Unity can save it, for pools filled ahead of play.
    /// </summary>
    [Serializable]
    public class PoolEntry
    {
        public string name;
        public List<GameObject> objects = new List<GameObject>();
    }

    /// <summary>
    /// Keyed by the name passed to Add and spawnAtPoint; an object counts as free while it is
    /// inactive.
    /// </summary>
    public Dictionary<string, List<GameObject>> poolList = new Dictionary<string, List<GameObject>>();

    [SerializeField]
    private List<PoolEntry> serializedList = new List<PoolEntry>();

    private Transform _root;
    private Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

    public void CreatePool(GameObject root)
    {
        _root = root.transform;
        // Drops the earlier lists without destroying their objects; the prefab cache is kept.
        poolList = new Dictionary<string, List<GameObject>>();
    }

    public void Add(string name, int count)
    {
        var stack = Stack(name);
        for (int i = 0; i < count; i++)
        {
            var go = Create(name);
            // A name with no prefab ends the loop, so fewer than count objects may be added.
            if (go == null)
            {
                return;
            }
            stack.Add(go);
        }
    }

    /// <summary>
    /// A free object of that name, active at the point; null when the name has no prefab.
    /// </summary>
    public GameObject spawnAtPoint(string name, Vector3 position)
    {
        var stack = Stack(name);
        // Objects destroyed elsewhere are removed first, so Find only checks objects that still
        // exist.
        stack.RemoveAll(go => go == null);
        var free = stack.Find(go => !go.activeSelf);
        if (free == null)
        {
            free = Create(name);
            if (free == null)
            {
                return null;
            }
            stack.Add(free);
        }
        free.transform.position = position;
        free.SetActive(true);
        return free;
    }

    public void CopyToSerializedList()
    {
        serializedList.Clear();
        foreach (var pair in poolList)
        {
            serializedList.Add(new PoolEntry { name = pair.Key, objects = new List<GameObject>(pair.Value) });
        }
    }

    public void ReadFromSerializedList()
    {
        foreach (var entry in serializedList)
        {
            // Appends to any list already held under that name.
            Stack(entry.name).AddRange(entry.objects);
        }
    }

    private List<GameObject> Stack(string name)
    {
        List<GameObject> stack;
        if (!poolList.TryGetValue(name, out stack))
        {
            poolList[name] = stack = new List<GameObject>();
        }
        return stack;
    }

    private GameObject Create(string name)
    {
        GameObject prefab;
        if (!_prefabs.TryGetValue(name, out prefab))
        {
            prefab = Resources.Load<GameObject>(PREFABPATH + name);
            if (prefab == null)
            {
                Debug.LogWarning("Pool has no prefab " + name);
            }
            // A missing prefab is cached as null too, so the warning shows once per name and later
            // calls skip the load.
            _prefabs[name] = prefab;
        }
        if (prefab == null)
        {
            return null;
        }
        // Without a root from CreatePool, new objects become children of this component's object.
        var go = Instantiate(prefab, _root != null ? _root : transform);
        go.SetActive(false);
        return go;
    }
}
