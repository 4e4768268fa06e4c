// Stand-in for XNA Game Studio 3.1: Keyboard. Reads the keys typed in the terminal that runs the
// game (without echo) and holds each down for 0.15 s of real time, since a terminal reports no
// release; a ConsoleKey has the value of the same Keys member, a digit is the number pad's and
// Ctrl+P is PrintScreen. Reads nothing when standard input is not a terminal. Press/Release are
// stand-in test hooks that hold a key until it is released.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        private static readonly TimeSpan HoldTime = TimeSpan.FromSeconds(0.15);
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly Dictionary<Keys, TimeSpan> typedUntil = new Dictionary<Keys, TimeSpan>();
        private static readonly HashSet<Keys> held = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            lock (held)
            {
                if (!Console.IsInputRedirected)
                {
                    while (Console.KeyAvailable)
                    {
                        Keys key = FromConsole(Console.ReadKey(true));
                        if (key != Keys.None)
                            typedUntil[key] = clock.Elapsed + HoldTime;
                    }
                }
                TimeSpan now = clock.Elapsed;
                return new KeyboardState(held.Union(typedUntil.Where(t => t.Value > now).Select(t => t.Key)).ToArray());
            }
        }

        /// <summary>Stand-in test hook: holds the key down until Release.</summary>
        public static void Press(Keys key)
        {
            lock (held)
                held.Add(key);
        }

        /// <summary>Stand-in test hook: lets go of a key held by Press.</summary>
        public static void Release(Keys key)
        {
            lock (held)
                held.Remove(key);
        }

        private static Keys FromConsole(ConsoleKeyInfo info)
        {
            // A terminal has no PrintScreen key: Ctrl+P (print) stands for it.
            if (info.Key == ConsoleKey.P && (info.Modifiers & ConsoleModifiers.Control) != 0)
                return Keys.PrintScreen;
            char c = char.ToUpperInvariant(info.KeyChar);
            // A terminal can't tell the number pad from the number row; the game reads the pad.
            if (c >= '0' && c <= '9')
                return (Keys)(ConsoleKey.NumPad0 + (c - '0'));
            if (info.Key != 0)
                return (Keys)info.Key;
            switch (c)
            {
                case '`': case '~': return Keys.OemTilde;
                case ',': return Keys.OemComma;
                case ';': return Keys.OemSemicolon;
                case '[': return Keys.OemOpenBrackets;
                case ']': return Keys.OemCloseBrackets;
                case ' ': return Keys.Space;
                case '\r': case '\n': return Keys.Enter;
            }
            return c >= 'A' && c <= 'Z' ? (Keys)c : Keys.None;
        }
    }
}
