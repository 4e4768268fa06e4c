/*
 * Fills in the particle settings for a fireball trail: particles rise while drifting sideways,
 * spin either way, grow, and fade from partly transparent white toward faint black under standard
 * alpha blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Legends.ParticleSystems
{
    public class FireballTrailParticleSystem : ParticleSystem
    {
        #region Constants
        /// <summary>
        /// Public static fields that any code can change; MaxParticlesPerSecond is read when
        /// InitializeSettings builds the capacity below.
        /// </summary>
        public static float MinParticlesPerSecond = 30f;
        public static float MaxParticlesPerSecond = 45f;
        #endregion

        #region Constructor
        public FireballTrailParticleSystem(Game game)
            : base(game)
        {
        }
        #endregion

        #region Initialize Settings
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Fireball";
            settings.SourceBlend = Blend.SourceAlpha;
            settings.DestinationBlend = Blend.InverseSourceAlpha;
            settings.BlendFunction = BlendFunction.Add;

            settings.Duration = TimeSpan.FromSeconds(2.5);
            settings.DurationRandomness = 1;
            // Capacity comes from the highest emission rate and the particle duration, here 45 per
            // second and 2.5 seconds.
            settings.MaxParticles = CalculateTotalParticles(
                MaxParticlesPerSecond, (float)settings.Duration.TotalSeconds);
            settings.EmitterVelocitySensitivity = 0.5f;
            settings.MinHorizontalVelocity = -2;
            settings.MaxHorizontalVelocity = 2;
            settings.MinVerticalVelocity = 3;
            settings.MaxVerticalVelocity = 6;
            settings.EndVelocity = 0;
            // Start colors are white with alpha between 128 and 64, and the end color is black at
            // alpha 32.
            settings.MinColor = new Color(255, 255, 255, 128);
            settings.MaxColor = new Color(255, 255, 255, 64);
            settings.EndColor = new Color(0, 0, 0, 32);
            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;
            settings.MinStartSize = 4;
            settings.MaxStartSize = 8;
            settings.MinEndSize = 10;
            settings.MaxEndSize = 20;
        }
        #endregion
    }
}
