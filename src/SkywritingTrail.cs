/*
 * Leaves a coloured smoke trail behind its parent scene item, and acts as a shoot system so that
 * firing turns the trail on and off. The constructor builds the particle system for the given
 * colour and one emitter whose rate starts at zero. Update moves the emitter to the parent's
 * position and advances the particles, Render draws them, and OnCreateDevice loads their content.
 * Setting Shoot switches the emitter between the particle system's maximum rate and zero through
 * ParticlesPerSecond.
 */
using System;

using Xna = Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Legends.Environments;

namespace Legends
{
    public class SkywritingTrail : SceneItem, IShootSystem
    {
        ParticleSystem _skywritingTrailParticles;
        ParticleEmitter _trailEmitter;

        private bool _shoot;
        
        const float trailParticlesPerSecond = 200f;
        const int numExplosionParticles = 30;
        const int numExplosionSmokeParticles = 50;

        const float projectileLifespan = 1.5f;

        const float sidewaysVelocityRange = 60;
        const float verticalVelocityRange = 40;

        const float gravity = 15;

        static Random random = new Random();

        private World _world;

        private Teams _team;

        private IEntity _owner;

        private Xna.Vector3 position;
        private Xna.Vector3 velocity;

        private float age;

        private float _particlesPerSecond;

        private ParticipantIndex? _player = null;

        public event EventHandler OnFired;

        public float ParticlesPerSecond
        {
            get { return _particlesPerSecond; }
            // Stores the rate even before the emitter exists, and pushes it to the emitter when
            // there is one.
            set
            {
                
                _particlesPerSecond = value;

                
                if (_trailEmitter != null) 
                    _trailEmitter.ParticlesPerSecond = _particlesPerSecond;

                
            }
        }

        public SkywritingTrail(Xna.Game game, Xna.Graphics.Color smokeColor)
            : base(game)
        {
            _skywritingTrailParticles = new Legends.ParticleSystems.SkywritingTrailParticleSystem(GameInstance, smokeColor);

            // Keeps the particle system's environment in step with this item's through
            // OnEnvironmentChange.
            EnvironmentChange += new EventHandler<EventArgs>(OnEnvironmentChange);

            position = Xna.Vector3.Zero;
            // X and Z fall in -30 to 30 (NextDouble minus 0.5, times 60), and Y falls in 20 to 60
            // (NextDouble plus 0.5, times 40).
            velocity.X = (float)(random.NextDouble() - 0.5) * sidewaysVelocityRange;
            velocity.Y = (float)(random.NextDouble() + 0.5) * verticalVelocityRange;
            velocity.Z = (float)(random.NextDouble() - 0.5) * sidewaysVelocityRange;

            _particlesPerSecond = 0f;

            _trailEmitter = new ParticleEmitter(_skywritingTrailParticles,
                trailParticlesPerSecond, position);

            // Overrides the 200-per-second rate given to the emitter's constructor, so no smoke is
            // emitted until Shoot is set.
            _trailEmitter.ParticlesPerSecond = _particlesPerSecond;
        }

        private void OnEnvironmentChange(object sender, EventArgs e)
        {
            if (_skywritingTrailParticles != null)
            {
                _skywritingTrailParticles.Environment = Environment;
            }
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Requires a parent: the emitter takes the parent's current position on each update
            // before the particles advance.
            position = Parent.Position;

            _trailEmitter.Update(time, elapsedTime, position);

            UpdateParticleSystems(time, elapsedTime);

        }

        public void UpdateParticleSystems(TimeSpan time, TimeSpan elapsedTime)
        {
            _skywritingTrailParticles.Update(time, elapsedTime);
        }

        public override void Render()
        {
            base.Render();

            DrawParticleSystems();
        }

        public void DrawParticleSystems()
        {
            _skywritingTrailParticles.Draw();
        }

        public override void OnCreateDevice()
        {
            _skywritingTrailParticles.LoadContent();

            base.OnCreateDevice();
        }

        #region IShootSystem Members

        public SceneItem SceneItem
        {
            get { return this; }
        }

        public float AgePerSecond
        {
            get
            {
                // Both accessors throw, so callers must not read or write AgePerSecond on this
                // type.
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool Shoot
        {
            get { return _shoot; }
            set 
            {
                _shoot = value;
                if (_shoot)
                {
                    // The maximum rate comes from the particle system type, not from the 200
                    // constant.
                    ParticlesPerSecond = Legends.ParticleSystems.SkywritingTrailParticleSystem.MaxParticlesPerSecond;
                }
                else
                {
                    ParticlesPerSecond = 0;
                }
            }
        }

        public float ProjectileSpeedModifier
        {
            // Always 0, and assignments are ignored; MaxRange below reports 0 in the same way.
            get { return 0; }
            set { }
        }

        public ParticipantIndex? Player
        {
            get{ return _player;}
            set{_player = value;}
        }

        public Legends.World World
        {
            get { return _world; }
            set { _world = value; }
        }

 
        public Teams Team
        {
            get { return _team; }
            set { _team = value; }
        }

        public IEntity Owner 
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Empty here; a derived type can override it.
        /// </summary>
        public virtual void KillParticles()
        {
        }


        #endregion

        #region IShootSystem Members


        public float MaxRange
        {
            get { return 0; }
        }

        #endregion
    }
}
