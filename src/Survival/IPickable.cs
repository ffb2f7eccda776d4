/*
 * Contracts for something that can be picked up, with an icon, a uid and a special flag. Each of
 * its item entries has a uid, a count and a chance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Survival
{
    public interface IPickable
    {
        string Icon { get; }
        string Uid { get; }
        bool Special { get; }
        IEnumerable<IItemEntry> GetEntries();
    }

    public interface IItemEntry
    {
        string Uid { get; }
        int Count { get; }
        float Chance { get; }
    }
}
