// Stand-in for XNA Game Studio 3.1: GraphicsResource. Nothing to free; Dispose does nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class GraphicsResource : IDisposable
    {
        internal GraphicsResource()
        {
        }

        public void Dispose()
        {
        }
    }
}
