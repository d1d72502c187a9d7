/// <summary>
/// The three race control schemes; the saved value is the scheme's index.
/// </summary>
public class UIControllsSettings
{
    public enum eControllsKey
    {
        A,
        B,
        C
    }
}
