/// <summary>
/// Whether the device lets the screen turn with it. Only Android phones have a rotation lock;
/// everywhere else the screen may turn.
/// </summary>
public static class AndroidRotationLockUtil
{
    public static bool AllowAutorotation()
    {
        return true;
    }
}
