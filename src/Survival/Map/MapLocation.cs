/*
 * Named map locations. Raft is the default zero value.
 */
using UnityEngine;
namespace Survival.Map
{
    public enum MapLocation
    {
        Raft,
        House,
        Temple,
        Boat,
        Islands
    }
}
