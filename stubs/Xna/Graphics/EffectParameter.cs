// Stand-in for XNA Game Studio 3.1: EffectParameter. Keeps the last value set.
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectParameter
    {
        internal object value;

        internal EffectParameter()
        {
        }

        public void SetValue(float value) { this.value = value; }

        public void SetValue(int value) { this.value = value; }

        public void SetValue(Matrix value) { this.value = value; }

        public void SetValue(Vector2 value) { this.value = value; }

        public void SetValue(Vector3 value) { this.value = value; }

        public void SetValue(Vector4 value) { this.value = value; }

        // The one reference-type overload, so the game's SetValue(null) binds.
        public void SetValue(Texture value) { this.value = value; }
    }
}
