/*
 * Kinds of object description. None is the default zero value.
 */
namespace InteractableDescription.Enums
{
    public enum ObjectDescriptionType
    {
        None,
        Standart,
        Link,
        Quest,
        Inventory
    }
}
