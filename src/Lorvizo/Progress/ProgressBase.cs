using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Lorvizo.Progress
{
    /// <summary>
    /// The player's whole progress in one instance of T, kept as JSON in a file under
    /// Application.persistentDataPath. It is saved when the application pauses or quits and
    /// whenever a scene has loaded.
    /// </summary>
    [Serializable]
    public class ProgressBase<T> where T : ProgressBase<T>, new()
    {
        private static T _instance;

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new ProgressContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// Loaded from the saved progress on first use, or made new when there is none; Initialize
        /// runs right after.
        /// </summary>
        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Load() ?? new T();
                    ProgressSaver.Watch(Save);
                    _instance.Initialize();
                }
                return _instance;
            }
        }

        public virtual void Initialize()
        {
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public static void Save()
        {
            if (_instance == null)
                return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_instance, Settings));
        }

        /// <summary>
        /// Forgets the progress in memory; the next use of instance loads the saved one again.
        /// </summary>
        public static void Reload()
        {
            _instance = null;
        }

        private static T Load()
        {
            if (!File.Exists(FilePath))
                return null;
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(FilePath), Settings);
            }
            catch (Exception e)
            {
                Debug.LogError("Saved progress could not be read: " + e.Message);
                return null;
            }
        }
    }
}
