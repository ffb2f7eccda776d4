/*
 * Kinds of construction section. None is the default zero value.
 */
namespace Construct
{
    public enum SectionType
    {
        None,
        Ground,
        Wall,
        Center,
        InWater
    }
}
