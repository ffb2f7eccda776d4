/*
 * Two restoring kinds, hunger and thirst. Hunger is the zero value.
 */
using UnityEngine;

namespace Survival.Widgets.Enums
{
    public enum RestoringType
    {
        Hunger,
        Thirst
    }
}
