#region Using Statements
using System;
#endregion

namespace Legends.GameStateManagement
{
    // Enum describes the screen transition state.
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
