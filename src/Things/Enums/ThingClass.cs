/*
 * Thing categories, followed by four kinds of wearable slot.
 */
namespace Things.Enums
{
	public enum ThingClass
	{
		Trash,
		Food,
		Consumable,
		Tools,
		Weapon,
		Build,
		Resources,
	
		Hat,
		Cape,
		Pants,
		Boots
	}
}
