/*
 * Holds the cells of a storage, made empty at the size its settings give, and tells listeners when
 * to redraw. Callers change cells directly and then call Fire. Nothing here fires by itself, so a
 * change made without Fire goes unseen by listeners.
 */
using System;
using System.Linq;
using Things.Models;

namespace Containers.Models
{
    /// <summary>
    /// A fixed array of cells with at most one selected cell.
    /// </summary>
    public class Storage : IStorage
    {
        /// <summary>
        /// Starts as an empty delegate, so Fire can invoke it with no listener and no null check.
        /// </summary>
        private Action _listeners = () => { };

        public Storage(Settings settings)
        {
            Uid = settings.Uid;
            Cells = Enumerable.Range(0, settings.Size).Select(x => new Cell()).ToArray();
        }

        public string Uid { get; }
        public Cell[] Cells { get; }
        public int SelectedIndex { get; set; } = -1;
        public Cell Selected => SelectedIndex >= 0 ? Cells[SelectedIndex] : null;
        public int Length => Cells.Length;

        public Cell Find(ThingType kind)
        {
            return Cells.FirstOrDefault(x => x.Thing != null && x.Thing.Uid.Uid == kind.Uid);
        }

        public void Clear()
        {
            foreach (var cell in Cells)
            {
                cell.Reset();
            }
        }

        public void Listen(Action callback)
        {
            _listeners += callback;
        }

        public void Unlisten(Action callback)
        {
            _listeners -= callback;
        }

        public void Fire()
        {
            _listeners();
        }

        public class Settings
        {
            public string Uid;
            public int Size;
        }
    }
}
