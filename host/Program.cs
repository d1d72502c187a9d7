using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays the engine's part. It registers the scenes, loads the first one, runs frames
// of game time and takes typed commands (see README.md).
public static class Program
{
    const float FrameTime = 1f / 30f;

    static bool quit;

    public static void Main(string[] args)
    {
        Scenes.Register();
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("Preloader");
        Run(1f);
        Console.WriteLine("Commands: show, press PATH, hold PATH SECONDS, drag PATH DX DY, type PATH TEXT, touch X Y SECONDS, swipe up|down, back, back 2, wait SECONDS, quit");
        Show();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Execute(line.Trim());
        }
        if (!quit)
            Application.Quit();
        quit = false;
    }

    // Runs frames of game time for the given seconds.
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds && !quit; t += FrameTime)
            EngineLoop.Frame(FrameTime);
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        string command = words[0].ToLowerInvariant();
        // "press" takes the rest of the line, so names with spaces (the cheat buttons) can be pressed.
        string path = command == "press" ? string.Join(" ", words.Skip(1)) : words.Length > 1 ? words[1] : "";
        switch (command)
        {
            case "show":
                Show();
                return;
            case "press":
            case "hold":
            case "drag":
                // A frame passes before the finger lands, so what appeared last has started.
                Run(FrameTime);
                GameObject target = Find(path);
                if (target == null)
                {
                    Console.WriteLine("No active object at " + path);
                    return;
                }
                if (command == "press")
                {
                    PointerInput.Press(target);
                    Run(1f);
                }
                else if (command == "drag")
                {
                    // "drag PATH DX DY": a finger dragged across the object (the garage's cars).
                    PointerInput.Drag(target, new Vector2(Number(words.ElementAtOrDefault(2)), Number(words.ElementAtOrDefault(3))));
                    Run(1f);
                }
                else
                {
                    PointerInput.Down(target);
                    Run(words.Length > 2 ? Number(words[2]) : 1f);
                    PointerInput.Up(target);
                    Run(FrameTime);
                }
                break;
            case "touch":
                // "touch X Y SECONDS": a finger held at a point of the 1280 x 720 screen, counted
                // from its bottom left (the swipe scheme's gas is the right half, its brake the left).
                Input.SetFinger(0, new Vector2(Number(words.ElementAtOrDefault(1)), Number(words.ElementAtOrDefault(2))));
                Run(words.Length > 3 ? Number(words[3]) : 1f);
                Input.SetFinger(0, null);
                Run(FrameTime);
                break;
            case "swipe":
                // "swipe up" or "swipe down": a finger drawn from the screen's middle, 30 pixels a
                // frame for six frames, then lifted.
                if (path != "up" && path != "down")
                {
                    Console.WriteLine("Swipe up or down");
                    return;
                }
                for (int i = 0; i <= 6; i++)
                {
                    Input.SetFinger(0, new Vector2(Screen.width / 2f, Screen.height / 2f + (path == "up" ? 30f : -30f) * i));
                    Run(FrameTime);
                }
                Input.SetFinger(0, null);
                Run(1f);
                break;
            case "type":
                // "type PATH TEXT": the text typed into an input field, then the keyboard closed.
                InputField field = Find(path) != null ? Find(path).GetComponent<InputField>() : null;
                if (field == null)
                {
                    Console.WriteLine("No input field at " + path);
                    return;
                }
                field.ActivateInputField();
                field.text = string.Join(" ", words.Skip(2));
                field.DeactivateInputField();
                Run(1f);
                break;
            case "back":
                // "back 2": two presses in quick succession (the hub's quit asks on a double back).
                for (int i = words.Length > 1 && words[1] == "2" ? 2 : 1; i > 0; i--)
                {
                    Input.SetKey(KeyCode.Escape, true);
                    Run(FrameTime);
                    Input.SetKey(KeyCode.Escape, false);
                    Run(0.1f);
                }
                Run(1f);
                break;
            case "wait":
                Run(Number(path));
                break;
            case "quit":
                Application.Quit();
                quit = true;
                return;
            default:
                Console.WriteLine("Unknown command: " + command);
                return;
        }
        Console.WriteLine("> " + line);
    }

    static float Number(string word)
    {
        float number;
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 1f;
    }

    // What the screen holds: the active objects, less those under a switched-off Canvas, which
    // draws nothing and takes no touch.
    static IEnumerable<Transform> ActiveObjects()
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy && Drawn(t));
    }

    static bool Drawn(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
                return false;
        }
        return true;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // An object by its whole path, or by the end of its path. A name's trailing spaces, which a
    // typed line loses ("disable avatars "), need not be typed.
    public static GameObject Find(string path)
    {
        var all = ActiveObjects().ToList();
        var exact = all.FirstOrDefault(t => PathOf(t).TrimEnd() == path);
        if (exact != null)
            return exact.gameObject;
        var end = all.FirstOrDefault(t => PathOf(t).TrimEnd().EndsWith("/" + path));
        return end != null ? end.gameObject : null;
    }

    // The screen as text: the loaded scenes, the active texts, and what can be pressed.
    public static void Show()
    {
        var screen = new StringBuilder();
        var scenes = new List<string>();
        for (int i = 0; i < SceneManager.sceneCount; i++)
            scenes.Add(SceneManager.GetSceneAt(i).name);
        screen.AppendLine("== Scene: " + SceneManager.GetActiveScene().name + " (loaded: " + string.Join(", ", scenes) + ")");
        foreach (var t in ActiveObjects().OrderBy(PathOf, StringComparer.Ordinal))
        {
            var text = t.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                screen.AppendLine("  text   " + PathOf(t) + ": " + text.text.Replace("\n", " "));
            var selectable = t.GetComponent<Selectable>();
            if (selectable != null && selectable.interactable && selectable.enabled)
            {
                var toggle = selectable as Toggle;
                screen.AppendLine((toggle != null ? "  toggle " : "  button ") + PathOf(t) + (toggle != null ? (toggle.isOn ? " [on]" : " [off]") : ""));
            }
            else if (t.GetComponent<EventTrigger>() != null)
                screen.AppendLine("  tap    " + PathOf(t));
        }
        Console.Write(screen.ToString());
    }
}
