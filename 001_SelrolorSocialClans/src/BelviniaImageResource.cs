/*
 * Pairs a FileHandler with the raw bytes of its file, both set only by the constructor;
 * ClanLogosFromBelvinia reads the handler's label and properties and decodes the bytes.
 */
using Selrolor.Belvinia.Entities;
using UnityStandardAssets.CrossPlatformInput;

namespace Selrolor.Social.Clans
{
    [System.Serializable]
    public class BelviniaImageResource
    {
        public BelviniaImageResource(FileHandler handler, byte[] content)
        {
            FileHandler = handler;
            Content = content;
        }
        public byte[] Content { get; private set; }
        public FileHandler FileHandler { get; private set; }
    }
}
