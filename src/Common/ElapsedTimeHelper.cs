using System;
using Microsoft.Xna.Framework;

namespace Legends.Common
{
    public static class ElapsedTimeHelper
    {
        /// <summary>
        /// Get the absolute total time
        /// </summary>
        static TimeSpan _elapsedTime;
        /// <summary>
        /// Returns _time, the total time; ElapsedTime below returns _elapsedTime. Each summary sits
        /// above the field that the other property returns.
        /// </summary>
        public static TimeSpan Time
        {
            get
            {
                return _time;
            }
        }

        /// <summary>
        /// Get the elapsed time
        /// </summary>
        static TimeSpan _time;
        public static TimeSpan ElapsedTime
        {
            get
            {
                return _elapsedTime;
            }
        }

        /// <summary>
        /// Get the number of movement steps to represent 1 second of movement
        /// </summary>
        public static float MoveFactorPerSecond
        {
            // A 16 ms frame gives 0.016.
            get { return (((float)_elapsedTime.TotalMilliseconds) / 1000.0f); }
        }

        /// <summary>
        /// Must be called once per frame before anything reads these values; until then they are
        /// zero.
        /// </summary>
        public static void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            _elapsedTime = elapsedTime;
            _time = time;
        }
    }
}
