/*
 * Sets up long-lived smoke particles for skywriting. The constructor passes the game and smoke
 * colour to ParticleSystem, and the InitializeSettings override fills in texture, blending,
 * lifetime, pool size, drift, rotation, size and colour ranges, with the colour taken from
 * PreferredParticleColor.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Legends.ParticleSystems
{
    public class SkywritingTrailParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Both rates are 20, so emission is fixed. MaxParticlesPerSecond is read when the settings
        /// are initialized, so changing it later does not resize the pool.
        /// </summary>
        public static float MinParticlesPerSecond = 1f * 20f;
        public static float MaxParticlesPerSecond = 1f * 20f;

        public SkywritingTrailParticleSystem(Game game, Color smokeColor)
            : base(game, smokeColor)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke2";

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
            settings.BlendFunction = Microsoft.Xna.Framework.Graphics.BlendFunction.Add;

            settings.Duration = TimeSpan.FromSeconds(50);

            settings.DurationRandomness = 0.1f;
            // The pool is sized from the maximum rate and the 50 second Duration, so raising
            // either needs a larger pool.
            settings.MaxParticles = CalculateTotalParticles(MaxParticlesPerSecond, (float)settings.Duration.TotalSeconds);

            settings.EmitterVelocitySensitivity = 0f;

            settings.MinHorizontalVelocity = -1f * 0.065f;
            settings.MaxHorizontalVelocity = 1f * 0.065f;

            settings.MinVerticalVelocity = -1f * 0.065f;
            settings.MaxVerticalVelocity = 1f * 0.065f;


            // Starting alpha varies per particle between 255 and 128. EndColor reuses MinColor, so
            // particles end in the preferred colour at full alpha.
            settings.MinColor = new Color(PreferredParticleColor.R, PreferredParticleColor.G, PreferredParticleColor.B, (byte)(1f * 255));
            settings.MaxColor = new Color(PreferredParticleColor.R, PreferredParticleColor.G, PreferredParticleColor.B, (byte)128);
            settings.EndColor = settings.MinColor;

            settings.MinRotateSpeed = -(2f);
            settings.MaxRotateSpeed = (2f);

            settings.MinStartSize = (4f);
            settings.MaxStartSize = (4f);


            settings.MinEndSize = (6f);
            settings.MaxEndSize = (8f);

        }

    }
}
