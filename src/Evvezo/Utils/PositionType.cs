/*
 * Four position values with explicit numbers 0 to 3; Top is the default.
 */
using UnityEngine;

namespace Evvezo.Utils
{
    public enum PositionType
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3
    }
}
