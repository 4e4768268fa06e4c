// Stand-in for XNA Game Studio 3.1: SpriteBatch. Keeps what is set on it and draws nothing;
// DrawString collects the frame's strings on the device, which prints them at Present.
namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch : GraphicsResource
    {
        private readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            Add(text, position);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Add(text, position - origin * scale);
        }

        public void End()
        {
        }

        // Positions are relative to the current viewport; the device keeps screen positions.
        private void Add(string text, Vector2 position)
        {
            Viewport v = device.Viewport;
            device.frameStrings.Add(new System.Collections.Generic.KeyValuePair<Vector2, string>(position + new Vector2(v.X, v.Y), text));
        }
    }
}
