using System;
using Things.Enums;
using UnityEngine;

namespace Things.Models
{
	/// <summary>
	/// An entry of the item database; its uid is also its localization table.
	/// </summary>
	[Serializable]
	public class Item
	{
		[SerializeField] private string _uid;
		[SerializeField] private ThingClass _kind;
		[SerializeField] private ThingUse _use;
		[SerializeField] private string _icon;
		[SerializeField] private int _stackSize = 1;
		[SerializeField] private ConsumeInfo _onConsume = new ConsumeInfo();

		public ThingType Uid => new ThingType(_uid);
		public ThingClass Kind => _kind;
		public ThingUse Use => _use;
		public string Icon => _icon;
		public int StackSize => _stackSize;
		public ConsumeInfo OnConsume => _onConsume;
	}

	/// <summary>
	/// What eating or drinking does: the status changes, whether the item is used up, and the
	/// item that is left in its place, if any.
	/// </summary>
	[Serializable]
	public class ConsumeInfo
	{
		public bool Remove = true;
		public string Replacement;
		public int Health;
		public int Hunger;
		public int Thirst;
	}
}
