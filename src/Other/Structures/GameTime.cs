namespace Other.Structures
{
    /// <summary>
    /// Splits the world clock, in minutes, into whole days and the minutes within the current day.
    /// </summary>
    public struct GameTime
    {
        private const int MinutesInDay = 24 * 60;

        public GameTime(float worldTimeMinutes)
        {
            Day = (int) (worldTimeMinutes / MinutesInDay);
            TotalMinutesInThisDay = (int) worldTimeMinutes % MinutesInDay;
        }

        public int Day { get; }
        public int TotalMinutesInThisDay { get; }
    }
}
