// Stand-in for XNA Game Studio 3.1: DrawableGameComponent. Loads its content when initialised;
// drawn by Game while Visible, in DrawOrder; unloaded when Game.Run ends.
namespace Microsoft.Xna.Framework
{
    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public int DrawOrder { get; set; }
        public bool Visible { get; } = true;

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        public virtual void Draw(GameTime gameTime) { }

        protected virtual void LoadContent() { }

        protected virtual void UnloadContent() { }

        internal void Unload()
        {
            UnloadContent();
        }
    }
}
