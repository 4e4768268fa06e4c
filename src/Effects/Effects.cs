/*
 * Two effect wrappers that fetch their shader parameters by name once, so per-frame code can set
 * values through stored handles. Each InitEffect override calls the base first, because the
 * lookups read the Effect property, and then stores one EffectParameter per shader variable. One
 * class serves a bounding-sphere effect and the other a lit, textured aircraft effect.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace Legends.Effects
{
    public class BoundingSphereFx : Fx
    {
        /// <summary>
        /// This handle stays unset until InitEffect has run, so it must not be used before that.
        /// </summary>
        public EffectParameter WorldViewProjectionParam;
        public BoundingSphereFx() : base()
        {
        }

        public override void InitEffect()
        {
            base.InitEffect();
            WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
        }
    }
    /// <summary>
    /// Holds handles for transforms, view position, three textures, desaturation, ambient,
    /// directional and point lighting, and material. Each field stays unset until InitEffect runs.
    /// </summary>
    public class AircraftFx : Fx
    {
        public EffectParameter WorldParam;
        public EffectParameter InverseWorldParam;
        public EffectParameter WorldViewProjectionParam;
        public EffectParameter ViewPositionParam;
        public EffectParameter SkinTextureParam;
        public EffectParameter NormalTextureParam;
        public EffectParameter ReflectionTextureParam;
        public EffectParameter DesaturationParam;
        public EffectParameter AmbientParam;
        public EffectParameter DirectionalDirectionParam;
        public EffectParameter DirectionalColorParam;
        public EffectParameter PointPositionParam;
        public EffectParameter PointColorParam;
        public EffectParameter PointFactorParam; 
        public EffectParameter MaterialParam;

        public AircraftFx() : base()
        {
        }

        public override void InitEffect()
        {
            // The base call has to come first, since every lookup below goes through
            // Effect.Parameters.
            base.InitEffect();
            this.WorldParam = Effect.Parameters["world"];
            this.InverseWorldParam = Effect.Parameters["inverseWorld"];
            this.WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
            this.ViewPositionParam = Effect.Parameters["viewPosition"];
            this.SkinTextureParam = Effect.Parameters["SkinTexture"];
            // The field name and the shader name differ here: NormalTextureParam maps to
            // NormalMapTexture.
            this.NormalTextureParam = Effect.Parameters["NormalMapTexture"];
            this.ReflectionTextureParam = Effect.Parameters["ReflectionTexture"];
            this.DesaturationParam = Effect.Parameters["Desaturation"];
            this.AmbientParam = Effect.Parameters["Ambient"];
            this.DirectionalDirectionParam = Effect.Parameters["DirectionalDirection"];
            this.DirectionalColorParam = Effect.Parameters["DirectionalColor"];
            this.PointPositionParam = Effect.Parameters["PointPosition"];
            this.PointColorParam = Effect.Parameters["PointColor"];
            this.PointFactorParam = Effect.Parameters["PointFactor"];
            this.MaterialParam = Effect.Parameters["Material"];
        }
    }
}
