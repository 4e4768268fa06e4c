// Stand-in for XNA Game Studio 3.1: IGraphicsDeviceService. The framework's GraphicsDeviceManager implements it.
namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }
}
