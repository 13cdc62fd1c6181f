namespace Selrolor.Social.Clans
{
    // The clans' texts by number: ClansLocalizer asks the game for the text "ID_" + the key's name.
    public enum LocKey
    {
        CLANS_CREATE_NAME_MISSING = 0,
        CLANS_CREATE_DESCRIPTION_MISSING = 1,
        CLANS_CREATE_NOT_ENOUGH_COINS = 3,
        CLANS_JOIN_NOT_ENOUGH_TROPHIES = 41,
        CLANS_JOIN_CLAN_FULL = 42,
        CLANS_JOIN_MEMBERS_MISSING = 43,

        PlayerProfileMissed = 50,
        PlayerProfileCouldntBeReceived,
        PlayerCurrencyCouldntBeReceived,
        PlayerCurrencyCreationCostCouldntBeRemoved,
        PlayerTrophyCountCouldntBeReceived,
        PlayerLeftTheClanFailed,
        JoinOrLeaveClanFailed,
        ChatHistoryCantBeObtained,
        ClansFromLeaderboardCouldntBeReceived,
        HasLeftTheChat,
        MINUTES_AGO,
        HOURS_AGO,
        DAYS_AGO,

        CLANS_ERROR_CONNECTION = 100,
        CLANS_ERROR_CLAN_CREATE,
        CLANS_ERROR_CLAN_CREATE_DUPLICATE,
        CLANS_ERROR_CLAN_LIST,
        CLANS_ERROR_CLAN_LOGOS,
        CLANS_ERROR_CLAN_LOGOS_SERVER,
        CLANS_ERROR_CLAN_LOGOS_EMPTY,
        CLANS_ERROR_CLAN_ID,

        CLANS_CHAT_WELCOME = 200,
        CLANS_CHAT_MY_MESSAGE,
        CLANS_CHAT_AGO,
        CLANS_CHAT_AGO_MIDDLE,
        CLANS_CHAT_AGO_MINUTES,
        CLANS_CHAT_AGO_HOURS,
        CLANS_CHAT_AGO_DAYS,
        CLANS_CHAT_ERROR_GENERAL,
        CLANS_CHAT_ERROR_DISCONNECTED,
        CLANS_CHAT_NEXT_CHEST_ENDS,
        CLANS_INFO_NOT_RETRIEVED,
        CLANS_MEMBERS_NOT_LOADED,
        CLANS_ADVANCED_SEARCH_YES,
        CLANS_ADVANCED_SEARCH_NO
    }
}
