using Containers.Models;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// Works on the cells of one storage by index.
    /// </summary>
    public class CellContainer
    {
        private readonly Storage _storage;
        private readonly Items _db;

        public CellContainer(Storage storage, Items db)
        {
            _storage = storage;
            _db = db;
        }

        public IStorage Storage => _storage;

        public void Select(int index)
        {
            _storage.SelectedIndex = index;
            _storage.Fire();
        }

        public void Deselect()
        {
            _storage.SelectedIndex = -1;
            _storage.Fire();
        }

        /// <summary>
        /// Adds to the same thing in that cell, else replaces what the cell holds.
        /// </summary>
        public void Put(int index, ThingType thing, int amount)
        {
            var cell = _storage.Cells[index];
            if (cell.Thing != null && cell.Thing.Uid.Uid == thing.Uid)
            {
                cell.Add(amount);
            }
            else
            {
                cell.Set(_db.Get(thing), amount);
            }

            _storage.Fire();
        }
    }
}
