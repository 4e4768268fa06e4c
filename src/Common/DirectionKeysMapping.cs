#region Using Statements
using System;
#endregion

namespace Legends.Common
{
    /// <summary>
    /// Flags indicating which keyboard key mappings should be enabled.
    /// </summary>
    [FlagsAttribute]
    public enum DirectionKeysMapping
    {
        /// <summary>
        /// Each value is a power of two, so mappings combine with OR.
        /// </summary>
        None = 0,
        WSADKeys = 1,
        CursorKeys = 2,
        NumPad = 4,
        CursorAndWSADKeys = CursorKeys | WSADKeys
    }
}
