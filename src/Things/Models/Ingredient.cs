using System;

namespace Things.Models
{
	/// <summary>
	/// An amount of a thing; Item is looked up at run time and not saved.
	/// </summary>
	[Serializable]
	public class Ingredient
	{
		public ThingType Thing;
		public int Amount;
		[NonSerialized] public Item Item;
	}
}
