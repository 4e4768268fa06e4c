// Stand-in for XNA Game Studio 3.1: IGameComponent. Game.Initialize initialises each one.
namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }
}
