using System;
using System.Linq;
using UnityEngine;

namespace Construct.Model
{
    /// <summary>
    /// A kind of piece that can be built; Size is its box in the scene.
    /// </summary>
    [Serializable]
    public class Construction
    {
        [SerializeField] private string _uid;
        [SerializeField] private Air _placement;
        [SerializeField] private SectionType _sectionType;
        [SerializeField] private Vector3 _size = Vector3.one;
        [SerializeField] private bool _temporary;

        public string Uid => _uid;
        public Air Placement => _placement;
        public SectionType SectionType => _sectionType;
        public Vector3 Size => _size;

        /// <summary>
        /// A temporary piece, such as the barrier of the first launch, is not saved with the raft.
        /// </summary>
        public bool Temporary => _temporary;

        /// <summary>
        /// The section this piece would make at that cell; the angle is the piece's yaw.
        /// </summary>
        public Section GetSection(Location grid, int angle)
        {
            return new Section { Element = _uid, X = grid.X, Y = grid.Y, Z = grid.Z, Orientation = _placement };
        }
    }

    /// <summary>
    /// The construction database, read from Resources/Constructions.
    /// </summary>
    [Serializable]
    public class Constructions
    {
        [SerializeField] private Construction[] _constructions;

        public Construction Find(string uid)
        {
            return _constructions.FirstOrDefault(x => x.Uid == uid);
        }
    }
}
