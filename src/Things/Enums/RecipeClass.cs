/*
 * Recipe categories. Resources is the zero value, and None comes last.
 */
using UnityEngine;

namespace Things.Enums
{
    public enum RecipeClass
    {
           Resources,
           Tools,
           Structures,
           Consumables,
           None
    }
}
