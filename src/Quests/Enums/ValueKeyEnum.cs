/*
 * Ways to aggregate a value. Total is the default zero value.
 */
namespace Quests.Enums
{
    public enum ValueKeyEnum
    {
        Total,
        Average,
        Count,
        Last
    }
}
