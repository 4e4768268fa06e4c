// Stand-in for XNA Game Studio 3.1: EffectTechniqueCollection. Starts with one technique; any name asked for exists.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectTechniqueCollection
    {
        private readonly List<EffectTechnique> techniques = new List<EffectTechnique> { new EffectTechnique() };
        private readonly Dictionary<string, EffectTechnique> byName = new Dictionary<string, EffectTechnique>();

        internal EffectTechniqueCollection()
        {
        }

        public EffectTechnique this[int index]
        {
            get { return techniques[index]; }
        }

        public EffectTechnique this[string name]
        {
            get
            {
                // The technique at index 0 has no name here, so no name reaches it.
                if (!byName.TryGetValue(name, out EffectTechnique t))
                {
                    byName[name] = t = new EffectTechnique();
                    techniques.Add(t);
                }
                return t;
            }
        }
    }
}
