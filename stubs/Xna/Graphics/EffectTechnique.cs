// Stand-in for XNA Game Studio 3.1: EffectTechnique, with one pass.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectTechnique
    {
        internal EffectTechnique()
        {
        }

        public EffectPassCollection Passes { get; } = new EffectPassCollection();
    }
}
