using System;
using System.Collections.Generic;
using System.Linq;
using Containers;
using Containers.Controllers;
using Containers.Models;
using Things.Models;

namespace Survival.Controllers
{
	/// <summary>
	/// The selection across the storages of the open panels: a click selects a filled cell, a click
	/// on another cell moves the selected stack there; Filter can refuse a click and PutFilter a put.
	/// </summary>
	public class SelectionManager
	{
		private readonly Items _db;
		private readonly List<CellContainer> _containers = new List<CellContainer>();
		private readonly List<Func<Cell, int, CellContainer, bool>> _filters = new List<Func<Cell, int, CellContainer, bool>>();
		private readonly List<Func<Cell, int, CellContainer, bool>> _putFilters = new List<Func<Cell, int, CellContainer, bool>>();
		private Action _listeners = () => { };
		private CellContainer _selected;

		public SelectionManager(Items db)
		{
			_db = db;
		}

		public Cell Selected => _selected?.Storage.Selected;

		public void Listen(Action callback) => _listeners += callback;
		public void Unlisten(Action callback) => _listeners -= callback;
		public void Refresh() => _listeners();

		public void Filter(Func<Cell, int, CellContainer, bool> filter) => _filters.Add(filter);
		public void Unfilter(Func<Cell, int, CellContainer, bool> filter) => _filters.Remove(filter);
		public void PutFilter(Func<Cell, int, CellContainer, bool> filter) => _putFilters.Add(filter);
		public void PutUnfilter(Func<Cell, int, CellContainer, bool> filter) => _putFilters.Remove(filter);

		public void Register(IStorage storage)
		{
			_containers.Add(new CellContainer((Storage) storage, _db));
		}

		public void Unregister(IStorage storage)
		{
			var container = _containers.FirstOrDefault(x => x.Storage == storage);
			if (container == _selected)
			{
				Deselect();
			}

			_containers.Remove(container);
		}

		public void OnClick(int index, IStorage storage)
		{
			var container = _containers.First(x => x.Storage == storage);
			var cell = storage.Cells[index];
			if (_filters.Any(x => !x(cell, index, container)))
			{
				return;
			}

			if (_selected == null)
			{
				if (cell.Thing != null)
				{
					Select(container, index);
				}
			}
			else if (_selected.Storage.Selected == cell)
			{
				Deselect();
			}
			else if (_putFilters.All(x => x(cell, index, container)))
			{
				Move(_selected.Storage.Selected, cell);
				Deselect();
				storage.Fire();
			}

			Refresh();
		}

		/// <summary>
		/// A drag starts from the dragged cell, whatever was selected before; the drop is a click.
		/// </summary>
		public void OnDrag(int index, IStorage storage)
		{
			Deselect();
			OnClick(index, storage);
		}

		private void Select(CellContainer container, int index)
		{
			_selected = container;
			container.Select(index);
		}

		private void Deselect()
		{
			_selected?.Deselect();
			_selected = null;
		}

		/// <summary>
		/// The same thing merges up to its StackSize and the rest stays; another thing swaps places.
		/// </summary>
		private static void Move(Cell from, Cell to)
		{
			if (to.Thing == null || to.Thing == from.Thing)
			{
				var amount = Math.Min(from.Quantity, from.Thing.StackSize - to.Quantity);
				to.Set(from.Thing, to.Quantity + amount);
				from.Remove(amount);
			}
			else
			{
				var thing = to.Thing;
				var quantity = to.Quantity;
				to.Set(from.Thing, from.Quantity);
				from.Set(thing, quantity);
			}
		}
	}
}
