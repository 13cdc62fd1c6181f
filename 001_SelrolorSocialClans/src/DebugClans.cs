/*
 * Every listed topic only breaks, so Log writes nothing for any topic, and LogMethod forwards an
 * empty message.
 */
namespace Selrolor.Social.Clans
{
    public static class DebugClans
    {
        public static void Log(DebugTopic topic, string message)
        {
            switch (topic)
            {
                case DebugTopic.CLAN_CHAT:
                case DebugTopic.PHOTON:
                case DebugTopic.CACHING:
                case DebugTopic.DELAYS:
                    break;
            }
        }

        public static void LogMethod(DebugTopic topic) => Log(topic, string.Empty);
    }
}
