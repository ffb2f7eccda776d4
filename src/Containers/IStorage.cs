/*
 * A contract for a store of cells with one selected cell. It can find a cell by thing type and
 * clear its contents. Listen and Unlisten register change callbacks, and Fire raises them.
 */
using System;
using Containers.Models;
using Things.Models;

namespace Containers
{
    public interface IStorage
    {
        string Uid { get; }

        Cell[] Cells { get; }
        Cell Selected { get; }

        int Length { get; }

        Cell Find(ThingType kind);
        void Clear();

        
        void Listen(Action callback);
        void Unlisten(Action callback);
        void Fire();
    }
}
