using System;
using Microsoft.Xna.Framework;
using Legends.ParticleSystems;

namespace Legends
{
    /// <summary>
    /// Particle effect that achieves a fireball
    /// </summary>
    public class FireballTrail : SceneItem
    {
        /// <summary>
        /// This is shared by all fireballs so that instances created in the same tick do not repeat
        /// a seed.
        /// </summary>
        static Random random = new Random();

        private ParticleSystem _fireballTrailParticles;
        private ParticleSystem _explosionParticles;
        private ParticleEmitter _trailEmitter;

        /// <summary>
        /// This rate only reaches the emitter constructor. The constructor then sets the emitter to
        /// 0 particles per second.
        /// </summary>
        private const float trailParticlesPerSecond = 200;
        /// <summary>
        /// This is the number of explosion particles added each time Style is set to Explosion.
        /// </summary>
        private const int numExplosionParticles = 30;
        private const int numExplosionSmokeParticles = 50;
        private const float projectileLifespan = 1.5f;
        private const float sidewaysVelocityRange = 60;
        private const float verticalVelocityRange = 40;
        private const float gravity = 15;

        Vector3 position;
        Vector3 velocity;
        float age;

        private float _particlesPerSecond;
        private FireballParticleSystemStyle _style;

        //*********************************************************************
        /// <summary>
        /// Gets on sets the ParticlePerSecond value
        /// </summary>
        public float ParticlesPerSecond
        {
            get { return _particlesPerSecond; }
            set { _particlesPerSecond = value;
                    // The emitter is null until the constructor creates it, so a value set earlier
                    // is only stored.
                    if (_trailEmitter != null)
                        _trailEmitter.ParticlesPerSecond = _particlesPerSecond;
                 }
        }

        //*********************************************************************
        /// <summary>
        /// Gets or sets the fireball style
        /// </summary>
        public FireballParticleSystemStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        //*********************************************************************
        /// <summary>
        /// Constructor for the FireballTrail scene item
        /// </summary>
        /// <param name="game">The game that this will join</param>
        public FireballTrail(Game game) : base(game)
        {
            // Add all of the various particle systems 
            _fireballTrailParticles = new FireballTrailParticleSystem(GameInstance);
            // Both systems load their effect and buffers immediately, so the graphics device must
            // already exist.
            _explosionParticles = new ExplosionParticleSystem(GameInstance);

            // The particle systems read their tint from the environment when drawing, so they must
            // follow every environment change.
            EnvironmentChange += new EventHandler<EventArgs>(OnEnvironmentChange);

            position = Vector3.Zero;
            velocity.X = (float)(random.NextDouble() - 0.5) * sidewaysVelocityRange;
            velocity.Y = (float)(random.NextDouble() + 0.5) * verticalVelocityRange;
            velocity.Z = (float)(random.NextDouble() - 0.5) * sidewaysVelocityRange;

            // The trail starts silent. Setting ParticlesPerSecond above zero starts emitting.
            _particlesPerSecond = 0;
            _trailEmitter = new ParticleEmitter(_fireballTrailParticles, trailParticlesPerSecond, position);
            _trailEmitter.ParticlesPerSecond = _particlesPerSecond; 
        }

        /// <summary>
        /// Event handler for changing the environment
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">Event args</param>
        private void OnEnvironmentChange(object sender, EventArgs e)
        {
            if (_fireballTrailParticles != null)
                _fireballTrailParticles.Environment = this.Environment;

            if (_explosionParticles != null)
                _explosionParticles.Environment = this.Environment;
        }

        /// <summary>
        /// Update the scene item
        /// </summary>
        /// <param name="time">Current time</param>
        /// <param name="elapsedTime">Elapsed time</param>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Parent must be set. The trail and the explosion follow the parent's position on
            // every update.
            position = Parent.Position; 
            _trailEmitter.Update(time, elapsedTime, position);

            // Explosion is a one-shot trigger: 30 particles are added once, then the trail stops
            // and the style resets. Setting Explosion again causes another burst.
            if (Style == FireballParticleSystemStyle.Explosion)
            {
                // Explode!
                for (int i = 0; i < numExplosionParticles; i++)
                    _explosionParticles.AddParticle(position, Vector3.Zero);

                // Stop trail
                _trailEmitter.ParticlesPerSecond = 0;

                // This reset prevents a new burst on every update.
                Style = FireballParticleSystemStyle.Fireball;
            }

            UpdateParticleSystems(time, elapsedTime);
        }

        //*********************************************************************
        /// <summary>
        /// Update the particle systems
        /// </summary>
        /// <param name="time">Current time</param>
        /// <param name="elapsedTime">Elapsed time</param>
        public void UpdateParticleSystems(TimeSpan time, TimeSpan elapsedTime)
        {
            // Both systems are updated every frame, so explosion particles keep aging after the
            // trail stops.
            _fireballTrailParticles.Update(time, elapsedTime);
            _explosionParticles.Update(time, elapsedTime);
        }

        /// <summary>
        /// Render the particle sets
        /// </summary>
        public override void Render()
        {
            base.Render();

            DrawParticleSystems();
        }

        //*********************************************************************
        /// <summary>
        /// Render the particle systems
        /// </summary>
        public void DrawParticleSystems()
        {
            // The explosion is drawn after the trail, so it blends on top of it.
            _fireballTrailParticles.Draw();
            _explosionParticles.Draw();
        }

        //*********************************************************************
        /// <summary>
        /// OnCreate load the contents of the particle systems
        /// </summary>
        public override void OnCreateDevice()
        {
            // A recreated device needs fresh effect clones and vertex buffers for both systems.
            _fireballTrailParticles.LoadContent();
            _explosionParticles.LoadContent();

            base.OnCreateDevice();
        }
    }
}
