using System;

// The start: plays the engine's part (scenes, frames, screen, typed input).
public static class Program
{
    public static void Main(string[] args)
    {
        Console.WriteLine("Game host");
    }
}
