// Stand-in for XNA Game Studio 3.1: EffectParameter. Draws nothing, so a value set on it is not kept.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectParameter
    {
        internal EffectParameter()
        {
        }

        public void SetValue(float value) { }

        public void SetValue(int value) { }

        public void SetValue(Matrix value) { }

        public void SetValue(Vector2 value) { }

        public void SetValue(Vector3 value) { }

        public void SetValue(Vector4 value) { }

        // The one reference-type overload, so the game's SetValue(null) binds.
        public void SetValue(Texture value) { }
    }
}
