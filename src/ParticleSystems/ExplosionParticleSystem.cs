/*
 * Configures the explosion particle system. The ParticleSystem constructor calls
 * InitializeSettings, and the base class then sizes its particle array and sets its shader
 * parameters from these values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.ParticleSystems
{
    /// <summary>
    /// A subclass of ParticleSystem, for lots of explosion particles
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        /// <summary>
        /// These statics are read inside InitializeSettings, so a change affects only systems
        /// constructed afterwards.
        /// </summary>
        public static float MinParticlesPerSecond = 60f;
        public static float MaxParticlesPerSecond = 60f;

        public ExplosionParticleSystem(Game game)
            : base(game)
        {
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Fireball";
            settings.Duration = System.TimeSpan.FromSeconds(3);
            // With 60 particles per second over 3 seconds, (int)(3 * 60) + 1 gives 181 slots.
            settings.MaxParticles = CalculateTotalParticles(MaxParticlesPerSecond, (float)settings.Duration.TotalSeconds);

            settings.MinHorizontalVelocity = -7.0f; 
            settings.MaxHorizontalVelocity = 7.0f;

            settings.MinVerticalVelocity = -7.0f;
            settings.MaxVerticalVelocity = 7.0f;

            settings.EndVelocity = 0f;

            settings.MinColor = new Color(255, 255, 255, 128);
            settings.MaxColor = new Color(255, 255, 255, 64);
            settings.EndColor = new Color(0, 0, 0, 64);

            // A nonzero rotation range makes the base class select the RotatingParticles
            // technique.
            settings.MinRotateSpeed = -2.0f;
            settings.MaxRotateSpeed = 2.0f;

            settings.MinStartSize = 10;
            settings.MaxStartSize = 10;

            settings.MinEndSize = 30;
            settings.MaxEndSize = 60;
        }
    }
}
