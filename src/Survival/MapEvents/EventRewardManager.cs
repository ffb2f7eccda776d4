namespace Survival.MapEvents
{
    /// <summary>
    /// The window of a map event's reward, opened with the event's uid; it belongs to the Map
    /// scene, whose content is not part of this project.
    /// </summary>
    public class EventRewardManager
    {
    }
}
