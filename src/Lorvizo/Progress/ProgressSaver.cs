/*
 * Holds one save callback and runs it when the application pauses or quits and after each scene
 * load; Watch stores the callback and makes the single hidden object on its first call.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Lorvizo.Progress
{
    /// <summary>
    /// Hidden object that saves the progress when the application pauses or quits and after each
    /// scene load.
    /// </summary>
    public class ProgressSaver : MonoBehaviour
    {
        private static ProgressSaver _saver;
        private static Action _save;

        public static void Watch(Action save)
        {
            // A later call replaces the callback, so only the last one passed in is run.
            _save = save;
            if (_saver == null)
            {
                var go = new GameObject("_progressSaver");
                // Kept across scene loads so the pause and quit messages keep arriving.
                DontDestroyOnLoad(go);
                _saver = go.AddComponent<ProgressSaver>();
                SceneManager.sceneLoaded += OnSceneLoaded;
            }
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (_save != null)
                _save();
        }

        private void OnApplicationPause(bool pause)
        {
            // Only going into pause saves; resuming does not.
            if (pause && _save != null)
                _save();
        }

        private void OnApplicationQuit()
        {
            if (_save != null)
                _save();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }
}
