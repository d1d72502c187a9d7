using UnityEngine;

public static partial class Scenes
{
    // The shop and the top bar, in every scene that shows them.
    static void AddShop()
    {
    }

    // The mission map and the briefing.
    static void AddMap()
    {
    }

    // The saloon and its givers.
    static void AddSaloon()
    {
    }
}
