using System;
using UnityEngine;

namespace Construct.Model
{
    /// <summary>
    /// A built piece of the raft: the construction (Element), its grid cell and its placement.
    /// </summary>
    [Serializable]
    public class Section
    {
        public string Uid;
        public string Element;
        public int X;
        public int Y;
        public int Z;
        public Vector3 Position;
        public Air Orientation;
    }
}
