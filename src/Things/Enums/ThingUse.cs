/*
 * Tool kinds that a thing can act as. None is the zero value.
 */
namespace Things.Enums
{
	public enum ThingUse
	{
		None,
		Hammer,
		MetalHammer,
		Spear,
		Axe,
		Pickaxe,
		FishingRod,
		Hook,
		MetalHook
	}
}
