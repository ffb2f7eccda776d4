/*
 * Four internal direction values. Left is the default zero value.
 */
using UnityEngine;

namespace DefaultNamespace
{
    enum Orientation
    {
        Left,
        Right,
        Up,
        Down
    }

}
