/*
 * Holds the smoke shader's parameters as fields, each fetched once by name in InitEffect. They
 * cover the transform, opacity, texture, diffuse color, ambient and directional light, and a point
 * light's position, color and factor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Effects
{
    public class SmokeFx:Fx
    {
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

        public SmokeFx():base()
        {
        }
        public override void InitEffect()
        {
            // Base setup runs before the lookups below, which all read Effect.Parameters.
            base.InitEffect();

            WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
            OpacityParam = Effect.Parameters["opacity"];
            Tex0Param = Effect.Parameters["tex0"];
            // DiffuseColor is the one parameter CloudFx does not fetch; every other name matches
            // it exactly.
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
