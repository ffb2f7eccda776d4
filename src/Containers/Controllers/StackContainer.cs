using System;
using System.Collections.Generic;
using System.Linq;
using Containers.Models;
using Survival.Signals;
using Things.Models;

namespace Containers.Controllers
{
    /// <summary>
    /// The player's inventory over the belt and the backpack: things stack up to their StackSize,
    /// first on the same thing, then in empty cells.
    /// </summary>
    public class StackContainer
    {
        private readonly Items _db;
        private readonly AddItemMessage _addItemMessage;
        private readonly IStorage[] _storages;

        public StackContainer(ContainersFactory containers, Items db, AddItemMessage addItemMessage)
        {
            _db = db;
            _addItemMessage = addItemMessage;
            _storages = new[]
            {
                containers.Cell(new Storage.Settings { Uid = "Belt", Size = 5 }).Storage,
                containers.Cell(new Storage.Settings { Uid = "Backpack", Size = 20 }).Storage
            };
        }

        private IEnumerable<Cell> Cells => _storages.SelectMany(x => x.Cells);

        /// <summary>
        /// What does not fit is lost; the message tells the amount that went in.
        /// </summary>
        public void Put(ThingType thing, int amount)
        {
            var item = _db.Get(thing);
            var left = amount;
            foreach (var cell in Cells.Where(x => Holds(x, thing)).Concat(Cells.Where(x => x.Thing == null)))
            {
                var put = Math.Min(item.StackSize - cell.Quantity, left);
                if (put <= 0)
                {
                    continue;
                }

                cell.Set(item, cell.Quantity + put);
                left -= put;
            }

            Fire();
            if (amount > left)
            {
                _addItemMessage.Fire(thing, amount - left);
            }
        }

        /// <summary>
        /// Takes one from the first cell that holds the thing.
        /// </summary>
        public void Remove(ThingType thing)
        {
            Cells.FirstOrDefault(x => Holds(x, thing))?.Remove(1);
            Fire();
        }

        public bool IsEnoughSpace(ThingType thing, int amount)
        {
            var stack = _db.Get(thing).StackSize;
            return Cells.Where(x => x.Thing == null || Holds(x, thing)).Sum(x => stack - x.Quantity) >= amount;
        }

        public int Count(ThingType thing)
        {
            return Cells.Where(x => Holds(x, thing)).Sum(x => x.Quantity);
        }

        private static bool Holds(Cell cell, ThingType thing)
        {
            return cell.Thing != null && cell.Thing.Uid.Uid == thing.Uid;
        }

        private void Fire()
        {
            foreach (var storage in _storages)
            {
                storage.Fire();
            }
        }
    }
}
