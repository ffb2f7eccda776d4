/*
 * Tells whether a spot on the raft is free: it turns a world position into its grid cell and asks
 * the builder for a piece of that placement there.
 */
using UnityEngine;

namespace Construct
{
    /// <summary>
    /// Answers what stands on the raft.
    /// </summary>
    public class Building
    {
        private readonly Builder _builder;
        private readonly Coordinates _coordinates;

        public Building(Builder builder, Coordinates coordinates)
        {
            _builder = builder;
            _coordinates = coordinates;
        }

        public bool IsEmpty(Vector3 position, Air placement)
        {
            return _builder.Find(_coordinates.ToGrid(position), placement) == null;
        }
    }
}
