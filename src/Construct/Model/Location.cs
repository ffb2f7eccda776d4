namespace Construct.Model
{
    /// <summary>
    /// A grid cell: X and Y across the raft, Z the level.
    /// </summary>
    public struct Location
    {
        public Location(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public int X { get; }
        public int Y { get; }
        public int Z { get; }
    }
}
