namespace com.ixvoto.gameplay.main
{
    /// <summary>
    /// The quest being played, by its number in the quest book.
    /// </summary>
    public static class QuestNavigator
    {
        public static int CurrentQuestIndex { get; set; }
    }
}
