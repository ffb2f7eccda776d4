using System;
using System.Linq;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Manufactures;
using Things.Models;

namespace Survival.Models
{
    /// <summary>
    /// A station of the raft: a chest keeps things in its input; a fabric turns its input into
    /// output with its recipe. Data holds one "Cell&lt;i&gt;" entry per input cell, 1 when open; it is
    /// saved with the last refresh and the progress.
    /// </summary>
    public class StationInstance
    {
        private readonly LongEntry _refreshed = new LongEntry { Key = "Refreshed", Value = Now };

        public StationInstance(Settings settings, ContainersFactory containers, Items db)
        {
            Name = settings.Name;
            Panel = settings.Panel;
            StorageInput = containers.Cell(new Storage.Settings { Uid = settings.Uid + ".Input", Size = settings.InputSize }).Storage;
            StorageOutput = containers.Cell(new Storage.Settings { Uid = settings.Uid + ".Output", Size = settings.OutputSize }).Storage;
            Data = Enumerable.Range(0, settings.InputSize)
                .Select(i => new LongEntry { Key = "Cell" + i, Value = i < settings.Open ? 1 : 0 }).ToArray();
            var entries = Data.Append(_refreshed);
            if (settings.Recipe?.Output?.Length > 0)
            {
                Manufacture = new Manufacture(settings.Recipe, StorageInput.Cells, StorageOutput.Cells, db);
                entries = entries.Append(Manufacture.Progress);
            }

            containers.Entries(settings.Uid, entries.ToArray());
        }

        /// <summary>
        /// The current time in whole UTC seconds, the clock that Refresh gets.
        /// </summary>
        public static long Now => DateTime.UtcNow.ToFileTimeUtc() / TimeSpan.TicksPerSecond;

        public string Name { get; }
        public string Panel { get; }
        public IStorage StorageInput { get; }
        public IStorage StorageOutput { get; }
        public LongEntry[] Data { get; }
        public IManufacture Manufacture { get; }

        /// <summary>
        /// Runs the manufacture for the seconds since the last refresh; seconds is the current time.
        /// </summary>
        public void Refresh(long seconds)
        {
            if (Manufacture != null && Manufacture.Execute((int) (seconds - _refreshed.Value)) > 0)
            {
                StorageInput.Fire();
                StorageOutput.Fire();
            }

            _refreshed.Value = seconds;
        }

        public StoragesStateEnum IsEmptyStorages(IStorage storage)
        {
            return storage.Cells.Any(x => x.Thing != null) ? StoragesStateEnum.FilledOut : StoragesStateEnum.Empty;
        }

        public enum StoragesStateEnum
        {
            None,
            Empty,
            FilledOut
        }

        [Serializable]
        public class Settings
        {
            public string Uid;
            public string Name;
            public string Panel;
            public int InputSize;
            public int OutputSize;
            public int Open;
            public StationRecipe Recipe;
        }
    }
}
