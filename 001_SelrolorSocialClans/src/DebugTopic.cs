namespace Selrolor.Social.Clans
{
    public enum DebugTopic
    {
        CLAN_CHAT,
        PHOTON,
        CACHING,
        DELAYS
    }
}
