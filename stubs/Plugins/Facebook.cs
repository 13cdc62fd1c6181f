// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace, which the game imports without calling anything from it.
namespace Facebook.MiniJSON
{
    static class Json
    {
    }
}

// The Facebook SDK's Facebook.Unity namespace: imported by the race, nothing of it is called there.
namespace Facebook.Unity
{
    static class FB
    {
    }
}
