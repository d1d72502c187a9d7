using UnityEngine;
using UnityEngine.Events;

namespace Lorvizo.DebugModule
{
    /// <summary>
    /// The debug module: once inited, a "Debug" button stays on screen in every scene and runs
    /// CustomAction.
    /// </summary>
    public static class DebugFacade
    {
        public static UnityAction CustomAction;

        private static GameObject _panel;

        public static void Init()
        {
            if (_panel != null)
                return;
            _panel = new GameObject("DebugModule");
            Object.DontDestroyOnLoad(_panel);
            _panel.AddComponent<Canvas>();
            ModalWindow.CreateButton(_panel.transform, "Debug", () =>
            {
                if (CustomAction != null)
                    CustomAction();
            });
        }
    }
}
