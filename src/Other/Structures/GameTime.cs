namespace Other.Structures
{
    /// <summary>
    /// The minutes of the world clock within the current day.
    /// </summary>
    public struct GameTime
    {
        private const int MinutesInDay = 24 * 60;

        public GameTime(float worldTimeMinutes)
        {
            TotalMinutesInThisDay = (int) worldTimeMinutes % MinutesInDay;
        }

        public int TotalMinutesInThisDay { get; }
    }
}
