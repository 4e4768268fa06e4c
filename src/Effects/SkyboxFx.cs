using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Legends.Effects
{
    /// <summary>
    /// Caches the skybox shader's parameter handles so they are not looked up by name each frame.
    /// </summary>
    public class SkyboxFx : Fx
    {
        public EffectParameter SkinTextureParam;
        public EffectParameter WorldViewProjectionParam;

        /// <summary>
        /// Constructor to initialize a new instance of the SkyboxFx class.
        /// </summary>
        public SkyboxFx()
            : base()
        {
        }

        /// <summary>
        /// Method to initialize the effect current parameters.
        /// </summary>
        public override void InitEffect()
        {
            // The base call comes first so that Effect is ready before the parameters are looked
            // up.
            base.InitEffect();

            WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
            SkinTextureParam = Effect.Parameters["SkinTexture"];
        }

    }
}
