using Acme.Cloud.DataService.Interfaces;

namespace Survival.MapEvents
{
    /// <summary>
    /// The map's events are saved under "MapEvents.Data" as EventJson entries by the Map scene.
    /// </summary>
    public class MapEventsManager
    {
        private const string Key = "MapEvents.Data";

        private readonly IDataService _data;

        public MapEventsManager(IDataService data)
        {
            _data = data;
        }

        public void Clear()
        {
            _data.Delete(Key);
        }
    }
}
