namespace Selrolor.Social.Clans
{
    public enum ClanView
    {
        List,
        Detail,
        Chat,
        Create,
        VsClanLeaderboard,
        MemberProfile,
        Progress,
        LocationSelection,
        LogoSelection,
        AdvancedSearch
    }
}
