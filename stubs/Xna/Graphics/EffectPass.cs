// Stand-in for XNA Game Studio 3.1: EffectPass. Begin and End draw nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
