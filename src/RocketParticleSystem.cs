/*
 * Fires pairs of rockets from a parent scene item at a set rate while Shoot is true, taking
 * rockets from a particle pool capped at 32. Each Update copies the parent's position, rotation
 * and unit travel direction. When enough time has passed since the last volley, it launches one
 * rocket on each side of the parent. Each launched rocket is added to the World's entity list, and
 * DeadParticleCleanUp takes it out again. ProjectileSpeedModifier scales both rocket speed and
 * aging rate, and the maximum range is recomputed from the two. ParticleEventArgs wraps one
 * particle for events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.Common;


namespace Legends
{
    public class RocketParticleSystem : BaseParticleSystem, IShootSystem
    {
        /// <summary>
        /// The fraction of a rocket's life used up per second, so a rocket lives 1 / this seconds.
        /// </summary>
        float _rocketAgePerSecond = Base_RocketAgePerSecond;
        int _rocketsFiredPerSecond = 4;
        float _rocketSpeedPerSecond = 80f;
        float _maxRocketRange;
        float _projectileSpeedModifier = 1f;
        private bool _shoot;
        private ParticipantIndex? _player = null;
        private Teams _team;
        private IEntity _owner;
        private double _timeOfLastRocket;

        private static float ROCKET_OFFSET_X = 2.8f / Rocket.ROCKET_SCALE;
        private static float ROCKET_OFFSET_Y = 0.49f / Rocket.ROCKET_SCALE;
        private static float ROCKET_OFFSET_Z = 1.3f / Rocket.ROCKET_SCALE;
        private const float Base_RocketAgePerSecond = 0.75f;
        private World _world;

        /// <summary>
        /// The age rate has to be computed before the range, because the range divides by it. With
        /// a modifier of 1 the age rate is 0.75, giving a life of 1.333 seconds and a range of
        /// 1.333 × 80 ≈ 106.7.
        /// </summary>
        public RocketParticleSystem(Game game, World world) : base(game)
        {
            _world = world;
            MaxParticles = 32;
            RecalcAgePerSecond();
            RecalcMaxRocketRange();
        }

        public float RocketAgePerSecond
        {
            get { return _rocketAgePerSecond; }
            // This setter recomputes the range only. A later ProjectileSpeedModifier change
            // overwrites the value with base × modifier.
            set
            {
                _rocketAgePerSecond = value;
                RecalcMaxRocketRange();
            }
        }

        private void RecalcAgePerSecond()
        {
            _rocketAgePerSecond = Base_RocketAgePerSecond * _projectileSpeedModifier;
        }

        private void RecalcMaxRocketRange()
        {
            // The modifier scales the speed and the age rate alike, so it cancels out. A modifier
            // of 2 gives an age rate of 1.5, a life of 0.667 seconds and a speed of 160, so the
            // range is still about 106.7. A modifier of 0 gives infinity times zero, which is NaN
            // in float arithmetic.
            float rocketDuration = 1f / _rocketAgePerSecond;
            _maxRocketRange = rocketDuration *
                (_rocketSpeedPerSecond * _projectileSpeedModifier);
        }
        public int RocketsFiredPerSecond
        {
            get { return _rocketsFiredPerSecond; }
            set 
            { 
                _rocketsFiredPerSecond = value; 
            }
        }

        public float MaxRocketRange
        {
            get { return _maxRocketRange; }
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);

            // While paused, neither the parent's pose is copied nor any rocket fired.
            if (Paused ==false)
            {
                #region Cache position
                //
                // Before altering the rocket world parameters, due to rocket acceleration, we cache the
                // position, rotation and velocities, as altered by the particle
                //
                this.Position = this.Parent.Position;
                this.Rotation = this.Parent.Rotation;
                // The velocity is taken at magnitude 1 and normalised, so only the direction is
                // kept. SetupParticle applies the rocket speed.
                this.Velocity = this.CalcOrientedVelocity(this.Parent.OrientationMatrix, 1f);
                this.Velocity.Normalize(); // Normalize, because we need the direction of travel. 
                // Magnitude is lost.
                #endregion

                #region Shoot
                if (_shoot)
                {
                    double timeSinceLastRocket = time.TotalMilliseconds - this._timeOfLastRocket;
                    // Integer division: 4 per second gives 250 ms and 3 per second gives 333 ms. A
                    // rate of 0 throws DivideByZeroException, and rates above 1000 give a 0 ms
                    // gap.
                    double timeBetweenRockets = 1000 / this._rocketsFiredPerSecond;
                    // The last-fire time starts at 0, so the first volley comes only once the
                    // total game time exceeds one interval.
                    if (timeSinceLastRocket > timeBetweenRockets)
                    {
                        // The second rocket is tried only if the first was made. OnFired is raised
                        // once per volley even when the pool runs out before the second rocket.
                        // The timestamp updates even when no rocket was made, so an exhausted pool
                        // waits a full interval before trying again.
                        if (this.MakeOffsetRocket(new Vector3(RocketParticleSystem.ROCKET_OFFSET_X, RocketParticleSystem.ROCKET_OFFSET_Y, -RocketParticleSystem.ROCKET_OFFSET_Z)))
                        {
                            this.MakeOffsetRocket(new Vector3(RocketParticleSystem.ROCKET_OFFSET_X, RocketParticleSystem.ROCKET_OFFSET_Y, + RocketParticleSystem.ROCKET_OFFSET_Z));                            
                            if (OnFired != null)
                            {
                                OnFired(this, EventArgs.Empty);
                            }
                        }
                        this._timeOfLastRocket = time.TotalMilliseconds;
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Returns false when the pool has no free particle, leaving stats unchanged.
        /// </summary>
        private bool MakeOffsetRocket(Vector3 offset)
        {
            bool result = false;

            Particle particle = base.GetParticle();
            if (particle != null)
            {
                this.SetupParticle((Rocket)particle);
                particle.RotationalCenter = offset;

                // Stats count each rocket, so a full volley adds two to both the player's and the
                // team's totals.
                if (_player.HasValue)
                {
                    LegendsGame.PlayerManager[_player.Value].Stats.AddRocketsFired();
                    _world.TeamsList[LegendsGame.PlayerManager[_player.Value].Team].Stats.AddRocketsFired();
                }
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Resets a pooled rocket to the system's current pose and launch speed. The Contains check
        /// keeps a reused rocket from being added to the world twice. Team and owner are not set
        /// here.
        /// </summary>
        public void SetupParticle(Rocket particle)
        {
            particle.Rotation = this.Rotation;
            particle.Velocity = this.Velocity * _rocketSpeedPerSecond * _projectileSpeedModifier;
            particle.Position = this.Position;                    
            particle.Age = 0f;
            particle.AgePerSecond = RocketAgePerSecond;
            particle.Used = true;
            particle.RenderUpdateBehavior = Legends.SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll;
            particle.Environment = this.Environment;

            if (_world != null)
            {
                if (_world.Entities.Contains(particle) == false)
                {
                    _world.Entities.Add(particle);
                }
            }

        }
        #region Protected Methods

        /// <summary>
        /// Team and owner are copied only when a rocket is first created. Changing Team or Owner
        /// later does not reach rockets already in the pool.
        /// </summary>
        public override Particle CreateParticle()
        {
            Rocket result = null;
            result = new Rocket(GameInstance, Position);
            result.Team = _team;
            result.Owner = _owner;
            result.AgePerSecond = RocketAgePerSecond;
            result.InitialCenter = new Vector3(0f, 0f, 0f);
            // The model is turned a quarter turn negatively about Y.
            result.InitialRotation = new Vector3(0f, MathHelper.PiOver2 * -1f, 0f);
            result.IsAffectedByGravity = false;

            result.Scale = new Vector3(Rocket.ROCKET_SCALE, Rocket.ROCKET_SCALE, Rocket.ROCKET_SCALE);
            return result;
        }


        /// <summary>
        /// The base cleanup runs first, and then the rocket leaves the world's entity list so the
        /// world stops processing it. The cast assumes every particle here is an IEntity, as each
        /// Rocket created above is.
        /// </summary>
        public override void DeadParticleCleanUp(Particle particle)
        {
            base.DeadParticleCleanUp(particle);
            IEntity entity = (IEntity)particle;

            if (_world != null)
            {
                if (_world.Entities.Contains(entity))
                {
                    _world.Entities.Remove(entity);
                }
            }
        }
        #endregion
        #region IShootSystem

        public SceneItem SceneItem
        {
            get { return this; }
        }

        /// <summary>
        /// Routed through RocketAgePerSecond, so setting it also recomputes the range.
        /// </summary>
        public float AgePerSecond
        {
            get
            {
                return this.RocketAgePerSecond;
            }
            set
            {
                this.RocketAgePerSecond = value;
            }
        }

        public bool Shoot
        {
            get
            {
                return _shoot;
            }
            set
            {
                _shoot = value;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised once per volley, after the first rocket of the pair is made.
        /// </summary>
        public event EventHandler OnFired;
        #endregion

        public float ProjectileSpeedModifier
        {
            get { return _projectileSpeedModifier; }
            set
            {
                // Setting the modifier resets the age rate to base × modifier, which discards any
                // value set directly through RocketAgePerSecond.
                _projectileSpeedModifier = value;
                RecalcAgePerSecond();
                RecalcMaxRocketRange();
            }
        }

        public ParticipantIndex? Player
        {
            get { return _player; }
            set { _player = value; }
        }

        public World World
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
        /// Same value as MaxRocketRange, exposed under the IShootSystem name.
        /// </summary>
        public float MaxRange
        {
            get{return MaxRocketRange;}
        }
    }

    #region EventArgs 
        /// <summary>
        /// Carries a single particle to event handlers. It is read-only after construction.
        /// </summary>
        public class ParticleEventArgs : EventArgs
        {
            private Particle _particle;
            public ParticleEventArgs(Particle particle)
            {
                _particle = particle;
            }
            public Particle Particle
            {
                get
                {
                    return _particle;
                }
            }
        }

        #endregion
}
