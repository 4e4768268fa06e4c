using System;
using System.Collections.Generic;
using System.Linq;
using Legends.Common;

namespace Legends
{
    /// <summary>
    /// Writes debugging values into the game's on-screen console.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// When each named entry written here leaves the console, in game time.
        /// </summary>
        private static Dictionary<string, TimeSpan> _expiry = new Dictionary<string, TimeSpan>();

        /// <summary>
        /// Sets the named console entry for this aircraft and line number, so the console shows
        /// the aircraft's current value for that line. Entries not written again within their
        /// lifetime, such as those of aircraft from an earlier match, are removed.
        /// </summary>
        /// <param name="aircraft">The aircraft the line belongs to</param>
        /// <param name="line">The line number within the aircraft's entries</param>
        /// <param name="lifetime">Seconds the entry stays without being written again</param>
        /// <param name="text">The line's text</param>
        public static void AppendAircraftMessage(AircraftInGame aircraft, int line, float lifetime, string text)
        {
            string name = string.Format("Aircraft {0:X8} {1}", aircraft.GetHashCode(), line);
            LegendsGame.ConsoleText[name] = text;
            _expiry[name] = ElapsedTimeHelper.Time + TimeSpan.FromSeconds(lifetime);

            foreach (string expired in _expiry.Where(e => e.Value < ElapsedTimeHelper.Time).Select(e => e.Key).ToList())
            {
                _expiry.Remove(expired);
                LegendsGame.ConsoleText.NamedText.Remove(expired);
            }
        }
    }
}
