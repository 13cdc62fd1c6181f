// Stand-in for UnityEngine.AssetBundle: a downloaded bundle keeps its bytes; its assets are blank placeholders.
namespace UnityEngine
{
    public class AssetBundle
    {
        public byte[] bytes { get; private set; }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return binary == null ? null : new AssetBundle { bytes = binary };
        }
    }
}
