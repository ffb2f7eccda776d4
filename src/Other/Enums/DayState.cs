/*
 * Phases of the day that Sun publishes. None is the default zero value.
 */
namespace Other.Enums
{
    public enum DayState
    {
        None,
        Day,
        Night,
    }
}
