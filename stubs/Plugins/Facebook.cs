// Stand-in for the Facebook SDK's Facebook.MiniJSON namespace, which the game imports without calling anything from it.
namespace Facebook.MiniJSON
{
    static class Json
    {
    }
}
