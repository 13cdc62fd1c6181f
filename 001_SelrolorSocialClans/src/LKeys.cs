namespace Selrolor.Social.Clans
{
    public static class LKeys
    {
        public const int clanChatWelcome = (int)LocKey.CLANS_CHAT_WELCOME;
        public const int chatMyMessage = (int)LocKey.CLANS_CHAT_MY_MESSAGE;
        public const int chatAgoAgo = (int)LocKey.CLANS_CHAT_AGO;
        public const int chatAgoMiddle = (int)LocKey.CLANS_CHAT_AGO_MIDDLE;
        public const int chatAgoMinutes = (int)LocKey.CLANS_CHAT_AGO_MINUTES;
        public const int chatAgoHours = (int)LocKey.CLANS_CHAT_AGO_HOURS;
        public const int chatAgoDays = (int)LocKey.CLANS_CHAT_AGO_DAYS;
        public const int chatErrorGeneral = (int)LocKey.CLANS_CHAT_ERROR_GENERAL;
        public const int chatErrorOnDisconnect = (int)LocKey.CLANS_CHAT_ERROR_DISCONNECTED;
        public const int chatNextChestEnds = (int)LocKey.CLANS_CHAT_NEXT_CHEST_ENDS;
        public const int clanInfoWasNotAbleToBeRetrieved = (int)LocKey.CLANS_INFO_NOT_RETRIEVED;
        public const int chooseEmblemMembersListWasNotAbleToBeLoaded = (int)LocKey.CLANS_MEMBERS_NOT_LOADED;
        public const int advancedSearchYes = (int)LocKey.CLANS_ADVANCED_SEARCH_YES;
        public const int advancedSearchNo = (int)LocKey.CLANS_ADVANCED_SEARCH_NO;
    }
}
