#region Using Statements
using System;
#endregion

namespace Legends.Common
{
    /// <summary>
    /// Indicates the current directional state of the keyboard input.
    /// </summary>
    [FlagsAttribute]
    public enum DirectionKeysState
    {
        /// <summary>
        /// Diagonals are OR combinations, so a single flag test detects either direction involved.
        /// </summary>
        None = 0,
        Left = 1,
        Down = 2,
        Right = 4,
        Up = 8,
        UpRight = Up | Right,
        DownRight = Down | Right,
        DownLeft = Down | Left,
        UpLeft = Up | Left
    }
}
