using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Survival.Models;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// One container per uid for the whole scene. The player's save hands the saved cells in with
    /// Load and takes them back with Save; the stations' numbers go with them.
    /// </summary>
    public class ContainersFactory
    {
        private readonly Items _db;
        private readonly Dictionary<string, CellContainer> _containers = new Dictionary<string, CellContainer>();
        private readonly Dictionary<string, LongEntry[]> _entries = new Dictionary<string, LongEntry[]>();
        private List<StorageJson> _saved = new List<StorageJson>();
        private List<LongEntry> _savedEntries = new List<LongEntry>();

        public ContainersFactory(Items db)
        {
            _db = db;
        }

        public CellContainer Cell(Storage.Settings settings)
        {
            if (!_containers.TryGetValue(settings.Uid, out var container))
            {
                container = new CellContainer(new Storage(settings), _db);
                _containers[settings.Uid] = container;
                Fill(container.Storage);
            }

            return container;
        }

        /// <summary>
        /// The numbers of a station, such as its open cells and its progress: each takes its saved
        /// value, kept as the uid, a dot and the entry's key.
        /// </summary>
        public void Entries(string uid, LongEntry[] entries)
        {
            _entries[uid] = entries;
            Fill(uid, entries);
        }

        public void Load(List<StorageJson> saved, List<LongEntry> entries)
        {
            _saved = saved ?? new List<StorageJson>();
            _savedEntries = entries ?? new List<LongEntry>();
            foreach (var container in _containers.Values)
            {
                Fill(container.Storage);
            }

            foreach (var pair in _entries)
            {
                Fill(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The saved form of every container, and of the saved ones that nobody asked for yet.
        /// </summary>
        public List<StorageJson> Save()
        {
            var result = _saved.Where(x => !_containers.ContainsKey(x.Uid)).ToList();
            result.AddRange(_containers.Values.Select(x => new StorageJson
            {
                Uid = x.Storage.Uid,
                C = x.Storage.Cells.Select(c => new CellData { U = c.Thing?.Uid.Uid ?? string.Empty, Q = c.Quantity }).ToArray()
            }));
            return result;
        }

        public List<LongEntry> SaveEntries()
        {
            var result = _savedEntries.Where(x => !_entries.ContainsKey(x.Key.Split('.')[0])).ToList();
            result.AddRange(_entries.SelectMany(x => x.Value.Select(e => new LongEntry { Key = x.Key + "." + e.Key, Value = e.Value })));
            return result;
        }

        public void Clear()
        {
            _saved = new List<StorageJson>();
            _savedEntries = new List<LongEntry>();
            foreach (var container in _containers.Values)
            {
                container.Storage.Clear();
                container.Storage.Fire();
            }
        }

        private void Fill(IStorage storage)
        {
            storage.Clear();
            var json = _saved.FirstOrDefault(x => x.Uid == storage.Uid);
            for (var i = 0; json != null && i < json.C.Length && i < storage.Length; i++)
            {
                storage.Cells[i].Set(_db.Get(new ThingType(json.C[i].U)), json.C[i].Q);
            }

            storage.Fire();
        }

        private void Fill(string uid, LongEntry[] entries)
        {
            foreach (var entry in entries)
            {
                var saved = _savedEntries.FirstOrDefault(x => x.Key == uid + "." + entry.Key);
                entry.Value = saved?.Value ?? entry.Value;
            }
        }
    }
}
