using Microsoft.Xna.Framework;
using System;
using Legends.ControlModels;
using Legends.ParticleSystems;
using Microsoft.Xna.Framework.Graphics;
using Legends.Common;

namespace Legends
{
    /// <summary>
    /// A smoke trail that follows its parent's position and emits nothing until ParticlesPerSecond
    /// is set above zero.
    /// </summary>
    public class SmokeTrail : SceneItem
    {
        /// <summary>
        /// The remaining constants and the random velocity are not used for emission.
        /// </summary>
        const float trailParticlesPerSecond = 200f;
        const int numExplosionParticles = 30;
        const int numExplosionSmokeParticles = 50;
        const float projectileLifespan = 1.5f;
        const float sidewaysVelocityRange = 60;
        const float verticalVelocityRange = 40;
        const float gravity = 15;

        ParticleSystem _smokeTrailParticles;
        ParticleEmitter _trailEmitter;
        float _particlesPerSecond;
        public float ParticlesPerSecond
        {
            get { return _particlesPerSecond; }
            set
            {
                _particlesPerSecond = value;
                // The emitter can be adjusted live, so setting a rate here turns emission on or
                // off immediately.
                if (_trailEmitter != null)
                {
                    _trailEmitter.ParticlesPerSecond = _particlesPerSecond;
                }
            }
        }

        /// <summary>
        /// Gets whether there are active particles in the particles system
        /// </summary>
        public bool AreActiveParticles
        {
            get
            {
                return _smokeTrailParticles != null && _smokeTrailParticles.AreActiveParticles;
            }
        }

        Vector3 position;
        Vector3 velocity;
        float age;
        static Random random = new Random();

        /// <summary>
        /// Constructor / Initializer
        /// </summary>
        /// <param name="game"></param>
        public SmokeTrail(Game game)
            : base(game)
        {
            // construct the particle system
            _smokeTrailParticles = new SmokeTrailParticleSystem(GameInstance);

            // Keeps the particle system's environment in sync with this item's environment.
            EnvironmentChange += new EventHandler<EventArgs>(OnEnvironmentChange);

            // set up the position details
            position = Vector3.Zero;

            // define the velocity details
            velocity.X = (float)(random.NextDouble() - 0.5) * sidewaysVelocityRange;
            // Adding 0.5 keeps the vertical component between 20 and 60, so the random velocity
            // always points upward.
            velocity.Y = (float)(random.NextDouble() + 0.5) * verticalVelocityRange;
            velocity.Z = (float)(random.NextDouble() - 0.5) * sidewaysVelocityRange;

            _particlesPerSecond = 0f;
            // The constructor rate is overwritten by the next line, so the trail starts with no
            // emission.
            _trailEmitter = new ParticleEmitter(_smokeTrailParticles, trailParticlesPerSecond, position);
            _trailEmitter.ParticlesPerSecond = _particlesPerSecond;
        }

        /// <summary>
        /// Super method to set the particle system state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnEnvironmentChange(object sender, EventArgs e)
        {
            if (_smokeTrailParticles != null)
            {
                _smokeTrailParticles.Environment = Environment;
            }
        }

        /// <summary>
        /// Update the particle emitter
        /// </summary>
        /// <param name="time">Total time</param>
        /// <param name="elapsedTime">Elapsed time</param>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Parent must be set before the first Update, or this line throws.
            position = Parent.Position;

            _trailEmitter.Update(time, elapsedTime, position);

            // Particles are still updated after emission stops, so existing smoke keeps ageing and
            // fading out.
            UpdateParticleSystems(time, elapsedTime);
        }

        /// <summary>
        /// Rendering of the particles
        /// </summary>
        public override void Render()
        {
            base.Render();

            DrawParticleSystems();
        }

        public void UpdateParticleSystems(TimeSpan time, TimeSpan elapsedTime)
        {
            // upate the particle system
            _smokeTrailParticles.Update(time, elapsedTime);
        }

        public void DrawParticleSystems()
        {
            _smokeTrailParticles.Draw();
        }

        public override void OnCreateDevice()
        {
            // Particle textures and effects are reloaded whenever the graphics device is
            // recreated.
            _smokeTrailParticles.LoadContent();
            base.OnCreateDevice();
        }
    }
}
