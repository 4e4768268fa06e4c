using System;
using System.Linq;
using Legends;
using Legends.GameStateManagement;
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

        /// <summary>The topmost screen of type T, or null.</summary>
        public static T Top<T>() where T : GameScreen
        {
            return Screens.GetScreens().OfType<T>().LastOrDefault();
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

        public void Dispose()
        {
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
                Keyboard.Release(key);
            Guide.SimulateTrialMode = true;
            Game.Dispose();
        }
    }
}
