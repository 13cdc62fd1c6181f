namespace Selrolor.Social.Clans
{
    public static class ClanLogoManager
    {
        public static ClanLogoNotifier Notifier = new ClanLogoNotifier();
    }
}
