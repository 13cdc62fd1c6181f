// Stand-in for the AdinCube ads SDK: no rewarded ad is ever ready.
public static class AdinCube
{
    public static class Rewarded
    {
        public static bool IsReady()
        {
            return false;
        }
    }
}
