// Stand-in for XNA Game Studio 3.1: Game. Runs the loop with real elapsed time (about 60 frames a
// second), or with a fixed step that advances TargetElapsedTime per Tick without waiting; updates
// and draws its components in UpdateOrder/DrawOrder; shows nothing itself.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan lastTick, totalGameTime;
        private bool started, exiting;

        public Game()
        {
            Content = new ContentManager(Services);
        }

        public GameComponentCollection Components { get; } = new GameComponentCollection();
        public ContentManager Content { get; }
        public GameServiceContainer Services { get; } = new GameServiceContainer();
        public GameWindow Window { get; } = new GameWindow();
        /// <summary>
        /// Always true here, while XNA's Game reports whether its window has focus.
        /// </summary>
        public bool IsActive { get { return true; } }
        public bool IsFixedTimeStep { get; set; } = true;
        public TimeSpan TargetElapsedTime { get; set; } = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        public GraphicsDevice GraphicsDevice
        {
            get { return (Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService)?.GraphicsDevice; }
        }

        public void Run()
        {
            Stopwatch frame = Stopwatch.StartNew();
            while (!exiting)
            {
                Tick();
                TimeSpan wait = TargetElapsedTime - frame.Elapsed;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
                frame.Restart();
            }
            if (started)
            {
                UnloadContent();
                foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>())
                    component.Unload();
            }
        }

        public void Exit()
        {
            exiting = true;
        }

        /// <summary>Runs one frame (starting the game first if needed); does nothing after Exit.</summary>
        public void Tick()
        {
            if (exiting)
                return;
            if (!started)
            {
                started = true;
                // The device exists before Initialize, so the game's Initialize (and its crash path) can use it.
                (Services.GetService(typeof(IGraphicsDeviceService)) as GraphicsDeviceManager)?.CreateDevice();
                Initialize();
                BeginRun();
                clock.Start();
            }
            // One Update runs per Tick. XNA's fixed step instead waits for real time and runs
            // extra Updates when it falls behind.
            TimeSpan elapsed = TargetElapsedTime;
            if (!IsFixedTimeStep)
            {
                TimeSpan now = clock.Elapsed;
                elapsed = now - lastTick;
                lastTick = now;
            }
            totalGameTime += elapsed;
            GameTime gameTime = new GameTime(totalGameTime, elapsed);
            Update(gameTime);
            if (BeginDraw())
            {
                Draw(gameTime);
                EndDraw();
            }
        }

        public void Dispose()
        {
            // Only the content is disposed here, while XNA's Game also disposes its disposable
            // components.
            Content.Dispose();
        }

        protected virtual void Initialize()
        {
            for (int i = 0; i < Components.Count; i++)
                Components[i].Initialize();
            LoadContent();
        }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        protected virtual void BeginRun() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.OfType<GameComponent>().Where(c => c.Enabled).OrderBy(c => c.UpdateOrder).ToList())
                component.Update(gameTime);
        }

        protected virtual bool BeginDraw()
        {
            // Always true here, while XNA's Game skips Draw when the device cannot draw, for
            // example when it is lost.
            return true;
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (DrawableGameComponent component in Components.OfType<DrawableGameComponent>().Where(c => c.Visible).OrderBy(c => c.DrawOrder).ToList())
                component.Draw(gameTime);
        }

        protected virtual void EndDraw()
        {
            GraphicsDevice?.Present();
        }
    }
}
