/*
 * Looks up and keeps handles to the bullet shader's named parameters, covering transforms, view
 * position, skin, normal and reflection textures, ambient, directional and point lighting, and
 * material. Drawing code can then set them without a name lookup each time. Fx.LoadEffect calls
 * InitEffect right after loading, so these fields stay null until an effect has been loaded.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace Legends.Effects
{
    public class BulletFx : Fx
    {
        /// <summary>
        /// Set only by InitEffect, each from the shader parameter named in its lookup.
        /// </summary>
        public EffectParameter AmbientParam;
        public EffectParameter DirectionalColorParam;
        public EffectParameter DirectionalDirectionParam;
        public EffectParameter InverseWorldParam;
        public EffectParameter MaterialParam;
        public EffectParameter NormalTextureParam;
        public EffectParameter PointColorParam;
        public EffectParameter PointFactorParam;
        public EffectParameter PointPositionParam;
        public EffectParameter ReflectionTextureParam;
        public EffectParameter SkinTextureParam;
        public EffectParameter ViewPositionParam;
        public EffectParameter WorldParam;
        public EffectParameter WorldViewProjectionParam;

        public BulletFx():base(){}


        public override void InitEffect()
        {
            // Runs the base hook first; the lookups below need Effect to be loaded, and loading
            // another file refreshes every handle.
            base.InitEffect();
            this.WorldParam = this.Effect.Parameters["world"];
            this.InverseWorldParam = this.Effect.Parameters["inverseWorld"];
            this.WorldViewProjectionParam = this.Effect.Parameters["worldViewProjection"];
            this.ViewPositionParam = this.Effect.Parameters["viewPosition"];
            this.SkinTextureParam = this.Effect.Parameters["SkinTexture"];
            this.NormalTextureParam = this.Effect.Parameters["NormalMapTexture"];
            this.ReflectionTextureParam = this.Effect.Parameters["ReflectionTexture"];
            this.AmbientParam = this.Effect.Parameters["Ambient"];
            this.DirectionalDirectionParam = this.Effect.Parameters["DirectionalDirection"];
            this.DirectionalColorParam = this.Effect.Parameters["DirectionalColor"];
            this.PointPositionParam = this.Effect.Parameters["PointPosition"];
            this.PointColorParam = this.Effect.Parameters["PointColor"];
            this.PointFactorParam = this.Effect.Parameters["PointFactor"];
            this.MaterialParam = this.Effect.Parameters["Material"];
        }


    }
}
