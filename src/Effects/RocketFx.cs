/*
 * Looks up the named parameters of a lit, textured effect once and stores each handle in a public
 * field, so callers can set world, texture, lighting and material values without looking them up
 * by name. The handles can be used only after InitEffect has run.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Legends.Effects
{
    public class RocketFx : Fx
    {
        /// <summary>
        /// All fourteen handle fields are null until InitEffect assigns them.
        /// </summary>
        public EffectParameter WorldViewProjectionParam;
        public EffectParameter WorldParam;
        public EffectParameter InverseWorldParam;
        public EffectParameter SkinTextureParam;
        public EffectParameter NormalTextureParam;
        public EffectParameter ReflectionTextureParam;
        public EffectParameter ViewPositionParam;
        public EffectParameter AmbientParam;
        public EffectParameter DirectionalDirectionParam;
        public EffectParameter DirectionalColorParam;
        public EffectParameter PointPositionParam;
        public EffectParameter PointColorParam;
        public EffectParameter PointFactorParam;
        public EffectParameter MaterialParam;

        /// <summary>
        /// Constructor to initialize a new instance of the RocketFx class.
        /// </summary>
        public RocketFx()
            : base()
        {
        }

        /// <summary>
        /// Method to initialize the effect current parameters.
        /// </summary>
        public override void InitEffect()
        {
            // The base setup is called first, and only then are the parameters read from Effect.
            base.InitEffect();

            // Names are matched exactly, case included, against the effect's declared parameters.
            WorldParam = Effect.Parameters["world"];
            InverseWorldParam = Effect.Parameters["inverseWorld"];
            WorldViewProjectionParam = Effect.Parameters["worldViewProjection"];
            ViewPositionParam = Effect.Parameters["viewPosition"];
            SkinTextureParam = Effect.Parameters["SkinTexture"];
            // The field name and the effect's parameter name differ here: NormalTextureParam is
            // bound to "NormalMapTexture".
            NormalTextureParam = Effect.Parameters["NormalMapTexture"];
            ReflectionTextureParam = Effect.Parameters["ReflectionTexture"];
            AmbientParam = Effect.Parameters["Ambient"];
            DirectionalDirectionParam = Effect.Parameters["DirectionalDirection"];
            DirectionalColorParam = Effect.Parameters["DirectionalColor"];
            PointPositionParam = Effect.Parameters["PointPosition"];
            PointColorParam = Effect.Parameters["PointColor"];
            PointFactorParam = Effect.Parameters["PointFactor"];
            // Material is looked up by name like the others, so it also depends on exact spelling
            // in the effect.
            MaterialParam = Effect.Parameters["Material"];
        }

    }
}
