/*
 * Combinable bit flags: bit 0 is Ground, and bits 1 to 9 cover a three-by-three grid of positions.
 */
using System;

namespace Construct
{
    [Flags]
    public enum Air
    {
        Ground = 1 << 0,
        TopLeft = 1 << 1,
        Top = 1 << 2,
        TopRight = 1 << 3,
        Left = 1 << 4,
        Center = 1 << 5,
        Right = 1 << 6,
        BottomLeft = 1 << 7,
        Bottom = 1 << 8,
        BottomRight = 1 << 9
    }
}
