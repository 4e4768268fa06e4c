/*
 * Carries the sprite batch, font, scale and color that the layout text helpers use for every draw
 * and measurement. As a struct it is copied on assignment, and a default instance has a null batch
 * and font and a scale of 0.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Common
{
    public struct TextContext
    {
        #region Properties

        public SpriteBatch SpriteBatch
        {
            get { return _spriteBatch; }
            set { _spriteBatch = value; }
        }
        private SpriteBatch _spriteBatch;

        public SpriteFont Font
        {
            get { return _font; }
            set { _font = value; }
        }
        private SpriteFont _font;

        public float Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        private float _scale;

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        private Color _color;

        #endregion
    }
}
