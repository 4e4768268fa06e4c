// Stand-in for XNA Game Studio 3.1: GameComponent. Updated by Game while Enabled, in UpdateOrder.
namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; }
        internal bool Enabled { get; set; } = true;
        internal int UpdateOrder { get; set; }

        public virtual void Initialize() { }

        public virtual void Update(GameTime gameTime) { }
    }
}
