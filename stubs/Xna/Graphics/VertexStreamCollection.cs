// Stand-in for XNA Game Studio 3.1: VertexStreamCollection, the device's vertex streams.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class VertexStreamCollection
    {
        private readonly VertexStream[] streams = new VertexStream[16];

        internal VertexStreamCollection()
        {
        }

        public VertexStream this[int index]
        {
            get { return streams[index] ??= new VertexStream(); }
        }
    }
}
