/*
 * Kinds of description. None is the default zero value.
 */
namespace InteractableDescription.Enums
{
    public enum DescriptionType
    {
        None,
        Simple,
        Quest,
        Link,
        Item
    }
}
