using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// One container per uid for the whole scene. The player's save hands the saved cells in with
    /// Load and takes them back with Save.
    /// </summary>
    public class ContainersFactory
    {
        private readonly Items _db;
        private readonly Dictionary<string, CellContainer> _containers = new Dictionary<string, CellContainer>();
        private List<StorageJson> _saved = new List<StorageJson>();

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

        public void Load(List<StorageJson> saved)
        {
            _saved = saved ?? new List<StorageJson>();
            foreach (var container in _containers.Values)
            {
                Fill(container.Storage);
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

        public void Clear()
        {
            _saved = new List<StorageJson>();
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
    }
}
