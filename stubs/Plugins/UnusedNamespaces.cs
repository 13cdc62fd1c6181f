// Stand-ins for namespaces that the clans' files import without calling anything from them: Unity's standard assets'
// cross-platform input and the FullSerializer JSON library.
namespace UnityStandardAssets.CrossPlatformInput
{
    static class CrossPlatformInputManager
    {
    }
}

namespace FullSerializer
{
    static class fsSerializer
    {
    }
}
