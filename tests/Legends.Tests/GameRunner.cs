using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Legends;
using Legends.GameStateManagement;
using Legends.Screens;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Legends.Tests
{
    /// <summary>
    /// Runs the game as Program.Main joins it, stepped with fixed time steps, with keys pressed
    /// through the stand-in keyboard.
    /// </summary>
    internal sealed class GameRunner : IDisposable
    {
        public readonly LegendsGame Game;

        public GameRunner()
        {
            Game = new LegendsGame();
            Game.IsFixedTimeStep = true;
            Game.Tick();
        }

        public static ScreenManager Screens
        {
            get { return LegendsGame.ScreenManager; }
        }

        /// <summary>Player one, as the game's player manager holds it.</summary>
        public static Player PlayerOne
        {
            get { return LegendsGame.PlayerManager[ParticipantIndex.One]; }
        }

        /// <summary>The topmost screen of type T, or null.</summary>
        public static T Top<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>The stats of the team in the match.</summary>
        public static TeamStats TeamStats(PlayScreen play, Teams team)
        {
            return play.World.TeamsList[team].Stats;
        }

        /// <summary>Reads a field of the game's own objects, declared on their type or a base type.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.Tick();
        }

        public void Seconds(double seconds)
        {
            Frames((int)Math.Ceiling(seconds * 60));
        }

        /// <summary>Presses the keys together for one frame, then releases them for one.</summary>
        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
                Keyboard.Press(key);
            Game.Tick();
            foreach (Keys key in keys)
                Keyboard.Release(key);
            Game.Tick();
        }

        /// <summary>Holds the key down for the given time.</summary>
        public void Hold(Keys key, double seconds)
        {
            Keyboard.Press(key);
            Seconds(seconds);
            Keyboard.Release(key);
        }

        /// <summary>Waits up to the given time for a screen of type T to be the top one.</summary>
        public T WaitFor<T>(double seconds = 20) where T : GameScreen
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                GameScreen[] screens = Screens.GetScreens();
                if (screens.Length > 0 && screens[screens.Length - 1] is T)
                    return (T)screens[screens.Length - 1];
                Game.Tick();
            }
            throw new Xunit.Sdk.XunitException(typeof(T).Name + " did not come up; screens: " +
                string.Join(", ", Screens.GetScreens().Select(s => s.GetType().Name)));
        }

        /// <summary>Waits out the splash, then selects on it and on the main menu, with 1 s on each
        /// menu, as a player gets to the play menu.</summary>
        public void ToPlayMenu()
        {
            Seconds(8);
            Press(Keys.Enter);
            WaitFor<MainMenuScreen>();
            Seconds(1);
            Press(Keys.Enter);
            WaitFor<PlayMenuScreen>();
            Seconds(1);
        }

        /// <summary>Drives the menus from the splash to a match of the given mode (0 Air war, 1
        /// Patrol, 2 Duel, 3 Air show) with the lobby's defaults, selecting in the lobby and on the
        /// loading screen after the given wait on each.</summary>
        public T PlayThroughMenus<T>(int mode, double wait) where T : GameScreen
        {
            ToPlayMenu();
            for (int i = 0; i < mode; i++)
                Press(Keys.Down);
            Press(Keys.Enter);
            WaitFor<LobbyScreen>();
            Seconds(wait);
            Press(Keys.Enter);
            WaitFor<LoadingScreen>();
            Seconds(wait);
            Press(Keys.Enter);
            return WaitFor<T>();
        }

        /// <summary>What the stand-in prints during the action and the given frames after it; it
        /// prints a changed frame at most twice a second of real time, hence the wait.</summary>
        public string Shown(Action action, int frames = 1)
        {
            using (Shown shown = new Shown())
            {
                action();
                return shown.Next(this, frames);
            }
        }

        public void Dispose()
        {
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
                Keyboard.Release(key);
            Guide.SimulateTrialMode = true;
            Game.Dispose();
        }
    }

    /// <summary>Collects what the stand-in prints of the frames shown (at most twice a second of
    /// real time).</summary>
    internal sealed class Shown : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _log = new StringWriter();
        private int _read;

        public Shown()
        {
            Console.SetOut(_log);
        }

        /// <summary>Waits until the current frame has been printed (the given frames run after the
        /// wait); returns what was printed since the last call.</summary>
        public string Next(GameRunner run, int frames = 1)
        {
            Thread.Sleep(600);
            run.Frames(frames);
            string all = _log.ToString();
            string text = all.Substring(_read);
            _read = all.Length;
            return text;
        }

        public void Dispose()
        {
            Console.SetOut(_console);
        }
    }
}
