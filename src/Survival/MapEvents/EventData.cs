using System;

namespace Survival.MapEvents
{
    /// <summary>
    /// A map event, known by its uid.
    /// </summary>
    [Serializable]
    public class EventData
    {
        public string Uid;
    }
}
