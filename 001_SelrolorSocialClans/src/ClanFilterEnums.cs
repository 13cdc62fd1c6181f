namespace Selrolor.Social.Clans
{
    public enum FilterParameter
    {
        Name,
        Location,
        MemberCount,
        TrophyCount
    }

    public enum FilterComparer
    {
        Equal,
        NotEqual,
        MoreThan,
        LessThan,
        MoreOrEqualThan,
        LessOrEqualThan,
        Contains,
        Between
    }
}
