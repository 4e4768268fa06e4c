// Stand-in for XNA Game Studio 3.1: GameTime, the game time of one frame.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        internal GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; }
        public TimeSpan TotalGameTime { get; }
    }
}
