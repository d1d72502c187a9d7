/*
 * Global handler for the back (Escape) key. Callbacks are kept in a list used as a stack, and each
 * press runs the most recently registered one unless blockBacks is set. Callers register and
 * remove their own callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MANInputBackManager : MonoBehaviour
{
    private static MANInputBackManager _instance;
    [SerializeField]
    private List<Action> escapes = new List<Action>();

    public static MANInputBackManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("_InputBackManager");
                _instance = go.AddComponent<MANInputBackManager>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    /// <summary>
    /// Set during scene transitions so that Escape does nothing.
    /// </summary>
    public bool blockBacks;

    private Action LastAction;

    public void RegisterAction(Action callback)
    {
        escapes.Add(callback);
    }

    /// <summary>
    /// Removes the given callback wherever it is in the list, not only the last one.
    /// </summary>
    public void DestroyLast(Action action)
    {
        escapes.Remove(action);
    }

    public List<Action> Escapes { get { return escapes; } }

    public void DestroyAll()
    {
        escapes.Clear();
    }
    private void RemoveLast()
    {
        if (escapes.Count == 0)
            return;
        escapes.RemoveAt(escapes.Count - 1);
    }

    private void Update()
    {
        if (blockBacks) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (escapes.Count > 0)
            {
                // The callback is not removed when run, so it stays active until its owner removes
                // it.
                var act = escapes[escapes.Count - 1];
                LastAction = act;
                if (act != null)
                {
                    MusicManager.SetButtonMusic();
                    act();
                }
            }
        }
    }
}
