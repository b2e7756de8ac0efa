namespace ObneTra
{
    /// <summary>
    /// Channel numbers handed to MobChatManager.onChat: 0 world, 1 private, 2 guild, 3 system,
    /// 4 activity (the same order as ChatChannelGC).
    /// </summary>
    public static class ChatFrom
    {
        public const int WORLD = 0;
        public const int SINGLE = 1;
        public const int GUILD = 2;
        public const int SYSTEM = 3;
        public const int ACTIVITYSTRING = 4;
    }
}
