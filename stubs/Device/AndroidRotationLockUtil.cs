// Stand-in for the Android plugin that reads the phone's rotation lock: the screen may always turn.
public static class AndroidRotationLockUtil
{
    public static bool AllowAutorotation()
    {
        return true;
    }
}
