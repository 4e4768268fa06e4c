// Stand-in for XNA Game Studio 3.1: Effect. Parameters and techniques are looked up by name
// (created on first use); Begin, End and CommitChanges draw nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect : GraphicsResource
    {
        internal Effect()
        {
            CurrentTechnique = Techniques[0];
        }

        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();

        public EffectTechniqueCollection Techniques { get; } = new EffectTechniqueCollection();

        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin()
        {
        }

        public void End()
        {
        }

        public void CommitChanges()
        {
        }

        // A new effect with its own parameters.
        public Effect Clone(GraphicsDevice device)
        {
            return new Effect();
        }
    }
}
