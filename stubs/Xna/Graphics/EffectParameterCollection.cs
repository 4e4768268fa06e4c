// Stand-in for XNA Game Studio 3.1: EffectParameterCollection. The same parameter for the same name, made on first use.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        public EffectParameter this[string name]
        {
            get
            {
                if (!parameters.TryGetValue(name, out EffectParameter p))
                    parameters[name] = p = new EffectParameter();
                return p;
            }
        }
    }
}
