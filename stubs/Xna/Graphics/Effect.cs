// Stand-in for XNA Game Studio 3.1: Effect. Parameters and techniques are looked up by name
// (created on first use); Begin, End and CommitChanges draw nothing.
using System.Collections.Generic;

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

        // A new effect with its own parameters, holding copies of this one's values.
        public Effect Clone(GraphicsDevice device)
        {
            Effect clone = new Effect();
            foreach (KeyValuePair<string, EffectParameter> p in Parameters.parameters)
                clone.Parameters[p.Key].value = p.Value.value;
            return clone;
        }
    }
}
