using Construct.Model;
using UnityEngine;

namespace Construct
{
    /// <summary>
    /// One grid step is half a unit and grid 15 is at 0; one level is one unit high. Odd X and Y
    /// are platform cells, the cells between two platforms are walls.
    /// </summary>
    public class Coordinates
    {
        private const int Origin = 15;

        public Vector3 ToPosition(Vector3 hit)
        {
            return new Vector3(Mathf.Round(hit.x * 2) / 2, Mathf.Round(hit.y), Mathf.Round(hit.z * 2) / 2);
        }

        public Location ToGrid(Vector3 position)
        {
            return new Location(Mathf.RoundToInt(position.x * 2) + Origin, Mathf.RoundToInt(position.z * 2) + Origin, Mathf.RoundToInt(position.y));
        }

        /// <summary>
        /// A wall between platforms on X faces along X, so it is turned by 90 degrees.
        /// </summary>
        public Quaternion Orientation(Location grid)
        {
            return Quaternion.Euler(0, IsOdd(grid.X) ? 0 : 90, 0);
        }

        public bool IsPlatform(Location grid)
        {
            return IsOdd(grid.X) && IsOdd(grid.Y);
        }

        public bool IsWall(Location grid)
        {
            return IsOdd(grid.X) != IsOdd(grid.Y);
        }

        private static bool IsOdd(int value)
        {
            return value % 2 != 0;
        }
    }
}
