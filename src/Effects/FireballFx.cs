/*
 * Keeps handles to named parameters of a loaded effect, so drawing code can set values through
 * fields instead of looking parameters up by name each time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Legends.Effects
{
    public class FireballFx : Fx
    {
        /// <summary>
        /// These public fields stay null until InitEffect runs.
        /// </summary>
        public EffectParameter WorldViewProjectionParam;
        public EffectParameter OpacityParam;
        public EffectParameter Tex0Param;
        public EffectParameter DiffuseColorParam;
        public EffectParameter AmbientParam;
        public EffectParameter DirectionalDirectionParam;
        public EffectParameter DirectionalColorParam;
        public EffectParameter PointPositionParam;
        public EffectParameter PointColorParam;
        public EffectParameter PointFactorParam;

        /// <summary>
        /// Constructor to initialize a new instance of the FireballFx class.
        /// </summary>
        public FireballFx()
            : base()
        {
        }

        /// <summary>
        /// Method to initialize the effect current parameters.
        /// </summary>
        public override void InitEffect()
        {
            // The base class runs its own setup before the lookups below read from Effect.
            base.InitEffect();

            // Each string must match the parameter name in the effect source, including case. Here
            // both camelCase and PascalCase names appear side by side.
            WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
            OpacityParam = Effect.Parameters["opacity"];
            Tex0Param = Effect.Parameters["tex0"];
            DiffuseColorParam = Effect.Parameters["DiffuseColor"];
            AmbientParam = Effect.Parameters["Ambient"];
            DirectionalDirectionParam = Effect.Parameters["DirectionalDirection"];
            DirectionalColorParam = Effect.Parameters["DirectionalColor"];
            PointPositionParam = Effect.Parameters["PointPosition"];
            PointColorParam = Effect.Parameters["PointColor"];
            PointFactorParam = Effect.Parameters["PointFactor"];
        }

    }
}
