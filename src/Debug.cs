namespace Legends
{
    /// <summary>
    /// Writes debugging values into the game's on-screen console.
    /// </summary>
    public static class Debug
    {
        /// <summary>
        /// Sets the named console entry for this aircraft and line number, so the console shows
        /// the aircraft's current value for that line.
        /// </summary>
        /// <param name="aircraft">The aircraft the line belongs to</param>
        /// <param name="line">The line number within the aircraft's entries</param>
        /// <param name="lifetime">Not used: the console's named entries have no lifetime</param>
        /// <param name="text">The line's text</param>
        public static void AppendAircraftMessage(AircraftInGame aircraft, int line, float lifetime, string text)
        {
            LegendsGame.ConsoleText[string.Format("Aircraft {0:X8} {1}", aircraft.GetHashCode(), line)] = text;
        }
    }
}
