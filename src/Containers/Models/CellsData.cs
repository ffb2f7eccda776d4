using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;

namespace Containers.Models
{
    /// <summary>
    /// The saved form of a cell: U is the item uid, empty for an empty cell, Q the amount.
    /// </summary>
    [Serializable]
    public class CellData
    {
        public string U = string.Empty;
        public int Q;
    }

    /// <summary>
    /// The saved form of a storage.
    /// </summary>
    [Serializable]
    public class StorageJson
    {
        public string Uid;
        public CellData[] C;
    }

    /// <summary>
    /// A list of saved cells gathered from storages or made from ingredients.
    /// </summary>
    public class CellsData
    {
        public CellsData()
        {
        }

        public CellsData(Ingredient[] ingredients)
        {
            AddRange(ingredients.Select(x => new CellData { U = x.Thing.Uid, Q = x.Amount }));
        }

        public List<CellData> Cells { get; set; } = new List<CellData>();

        public void AddRange(IEnumerable<CellData> cells)
        {
            Cells.AddRange(cells);
        }
    }
}
