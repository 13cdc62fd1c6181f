// Stand-in for UnityEngine.WaitForSecondsRealtime: a wait of real seconds inside a coroutine.
namespace UnityEngine
{
    public class WaitForSecondsRealtime
    {
        public float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }
}
