// Stand-in for XNA Game Studio 3.1: GamerServicesComponent. Does nothing; there are no gamer services.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
