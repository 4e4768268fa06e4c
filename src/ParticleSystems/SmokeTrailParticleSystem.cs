/*
 * Sets up the smoke particle system that trails behind rockets by filling in a shared settings
 * object when the base particle system asks for it. The static emission rates are read by other
 * code: the rocket sets its trail to the maximum rate while in flight.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.ParticleSystems
{
    public class SmokeTrailParticleSystem : ParticleSystem
    {
        public static float MinParticlesPerSecond = 3.0f;
        public static float MaxParticlesPerSecond = 30.0f;

        public SmokeTrailParticleSystem(Game game) : base(game)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke2";

            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
            settings.BlendFunction = BlendFunction.Add;

            settings.Duration = TimeSpan.FromSeconds(5);

            settings.DurationRandomness = 0.5f;
            // Sizes the particle pool from the peak emission rate and the 5 second lifetime.
            // MaxParticlesPerSecond is read only here at initialization, so changing it later does
            // not resize existing systems.
            settings.MaxParticles = CalculateTotalParticles(MaxParticlesPerSecond, (float)settings.Duration.TotalSeconds);

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = -0.5f;
            settings.MaxHorizontalVelocity = 0.5f;

            settings.MinVerticalVelocity = -0.5f;
            settings.MaxVerticalVelocity = 0.5f;

            // Configure the alpha fade.
            settings.MinColor = new Color(199, 167, 152, 255);
            // Per-particle alpha is picked between these limits, 255 down to 128, while the RGB
            // stays the same.
            settings.MaxColor = new Color(199, 167, 152, 128);
            settings.EndColor = settings.MinColor;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 2;
            settings.MaxStartSize = 4;
            settings.MinEndSize = 10;
            settings.MaxEndSize = 20;
        }
    }
}
