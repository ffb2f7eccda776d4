/*
 * Keeps quest states in memory between Load and Save. Only Save writes them to the data service
 * and commits it.
 */
using Acme.Cloud.DataService.Interfaces;
using Quests.Enums;
using Statistics.Models;

namespace Quests
{
    /// <summary>
    /// Keeps the state of each quest by uid, saved under "Quests.Data".
    /// </summary>
    public class QuestManager
    {
        private const string Key = "Quests.Data";

        private readonly IDataService _data;
        private SerializableDictionary<QuestState> _states = new SerializableDictionary<QuestState>();

        public QuestManager(IDataService data)
        {
            _data = data;
        }

        public void Save()
        {
            _data.SetObject(Key, _states);
            _data.Save();
        }

        public void Load()
        {
            // A missing key gives a fresh empty dictionary, so _states is never null after Load.
            _states = _data.GetObject<SerializableDictionary<QuestState>>(Key) ?? new SerializableDictionary<QuestState>();
        }

        public void Clear()
        {
            _states.Clear();
            // Empties memory and deletes the stored key, without calling Save.
            _data.Delete(Key);
        }
    }
}
