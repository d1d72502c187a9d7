/*
 * Builds plain button windows at runtime under one canvas that survives scene loads. Show with a
 * title creates a window, stores it at the next index in _windows, and makes it the only visible
 * one. A button's ButtonInfo.window index can then switch to another stored window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lorvizo.DebugModule
{
    /// <summary>
    /// Windows of buttons built from code, one shown at a time; each window has a Close button.
    /// </summary>
    public class ModalWindow : MonoBehaviour
    {
        private static ModalWindow _instance;

        public static ModalWindow instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("ModalWindow");
                    DontDestroyOnLoad(go);
                    go.AddComponent<Canvas>();
                    _instance = go.AddComponent<ModalWindow>();
                }
                return _instance;
            }
        }

        private readonly List<GameObject> _windows = new List<GameObject>();

        public bool HasWindow(int index)
        {
            // An index is usable only within the list and while its window has not been destroyed.
            return index >= 0 && index < _windows.Count && _windows[index] != null;
        }

        /// <summary>
        /// Builds a window with the title and the buttons, shows it and returns its index.
        /// </summary>
        public int Show(string title, ButtonInfo[] buttons)
        {
            var window = new GameObject(title);
            window.transform.SetParent(transform, false);
            CreateText(window.transform, "Title", title);
            foreach (ButtonInfo item in buttons)
            {
                CreateButton(window.transform, item.name, () =>
                {
                    // The button runs its action first and then switches to its target window, if
                    // it has one.
                    if (item.action != null)
                        item.action();
                    if (item.window >= 0)
                        Show(item.window, true);
                });
            }
            // Close only hides the window. It stays in the list, so its index can be shown again.
            CreateButton(window.transform, "Close", () => window.SetActive(false));
            _windows.Add(window);
            Show(_windows.Count - 1, true);
            return _windows.Count - 1;
        }

        /// <summary>
        /// Shows the window, hiding the others, or hides it.
        /// </summary>
        public void Show(int index, bool show)
        {
            for (int i = 0; i < _windows.Count; i++)
            {
                // With show true, every window is set and only the indexed one ends up active.
                // With show false, only the indexed window is hidden. For example, Show(2, false)
                // leaves windows 0 and 1 as they were.
                if (_windows[i] != null && (i == index || show))
                    _windows[i].SetActive(show && i == index);
            }
        }

        public static Button CreateButton(Transform parent, string label, UnityAction action)
        {
            var go = new GameObject(label);
            go.transform.SetParent(parent, false);
            // The Image gives the button a graphic, which is what clicks land on.
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.onClick.AddListener(action);
            CreateText(go.transform, "Text", label);
            return button;
        }

        public static Text CreateText(Transform parent, string name, string value)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            Text text = go.AddComponent<Text>();
            text.text = value;
            return text;
        }
    }
}
