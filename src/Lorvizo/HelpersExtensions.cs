using System;

public static class HelpersExtensions
{
    /// <summary>
    /// The enum value's name, which is the key Pool registers it under.
    /// </summary>
    public static string StringValue(this Enum value)
    {
        return value.ToString();
    }
}
