using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Effects
{
    /// <summary>
    /// Bounding box effect for rendering bounding boxes
    /// </summary>
    public class BoundingBoxFx : Legends.Effects.Fx
    {
        public EffectParameter WorldViewProjectionParam;

        /// <summary>
        /// The default constructor
        /// </summary>
        public BoundingBoxFx()
        {
        }

        /// <summary>
        /// Sets all of the parameters needed
        /// </summary>
        public override void InitEffect()
        {
            base.InitEffect();
            // This runs after base.InitEffect. The name must match the shader parameter exactly,
            // including case.
            WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
        }


    }
}
