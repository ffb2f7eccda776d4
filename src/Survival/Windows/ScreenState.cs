/*
 * Screen states that activities check. None is the default zero value.
 */
namespace Survival.Windows
{
    public enum ScreenState
    {
        None,
        Backpack,
        Crafting,
        Pause,
        Swimming,
        Station
    }
}
