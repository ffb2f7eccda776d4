using System;
using System.Linq;
using UnityEngine;

namespace Things.Models
{
	/// <summary>
	/// The item database, read from Resources/Items.
	/// </summary>
	[Serializable]
	public class Items
	{
		[SerializeField] private Item[] _items;

		/// <summary>
		/// Null when no item has that uid.
		/// </summary>
		public Item Get(ThingType thing)
		{
			return _items.FirstOrDefault(x => x.Uid.Uid == thing.Uid);
		}
	}
}
