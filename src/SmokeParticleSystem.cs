/*
 * Emits smoke puffs from the position of its parent item, using the pooled particles of
 * BaseParticleSystem with MaxParticles set to 3 by the constructor. The emission interval comes
 * from MaxSmokeEmittedPerSecond times EmissionRate. Each Update first runs the particle and scene
 * update; then, when not paused, it snaps the emitter to its parent and spawns a puff once enough
 * time has passed. SetupParticle resets each new or recycled Smoke particle with a random drift
 * direction, speed, spin and ageing rate drawn from the configured ranges, plus the emitter's own
 * velocity.
 */
namespace Legends
{
    using System;

    using Legends.Common;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    #region Using Directives

    #endregion

    public class SmokeParticleSystem : BaseParticleSystem
    {
        #region Fields

        private const float SMOKE_SCALE = 0.0025f;

        private float _angle = 180;

        private float _emissionRate;

        private bool _fadeIn;

        private float _maxOpacity = 0.33f;

        private float _maxScale = 10.0f;

        private float _maxSmokeAgePerSecond = 0.25f;

        private float _maxSmokeEmittedPerSecond = 60.0f;

        private float _maxSmokeSpeedPerSecond = 0.5f;

        private float _minScale;

        private float _minSmokeRotationPerSecond = 10.0f;

        private float _maxSmokeRotationPerSecond = 45.0f;

        private float _minSmokeAgePerSecond = 0.1f;

        private float _minSmokeSpeedPerSecond = 0.01f;

        private float _scalePerSecond = 0.5f;

        private Color _smokeColor = Color.White;

        private bool _shoot;

        private double _timeOfLastSmoke;

        #endregion

        public SmokeParticleSystem(Game game)
                : base(game)
        {
            // This caps only the creation of new particles; killed ones return to the pool and are
            // handed out again.
            this.MaxParticles = 3;
        }

        public Color SmokeColor
        {
            get
            {
                return this._smokeColor;
            }

            set
            {
                this._smokeColor = value;
            }
        }

        public bool Shoot
        {
            get
            {
                return this._shoot;
            }

            set
            {
                this._shoot = value;
            }
        }

        public float Angle
        {
            get
            {
                return this._angle;
            }
            set
            {
                this._angle = value;
            }
        }

        public float MaxSmokeSpeedPerSecond
        {
            get
            {
                return this._maxSmokeSpeedPerSecond;
            }
            set
            {
                this._maxSmokeSpeedPerSecond = value;
            }
        }

        public float MinSmokeSpeedPerSecond
        {
            get
            {
                return this._minSmokeSpeedPerSecond;
            }
            set
            {
                this._minSmokeSpeedPerSecond = value;
            }
        }

        public float MaxSmokeEmittedPerSecond
        {
            get
            {
                return this._maxSmokeEmittedPerSecond;
            }

            set
            {
                this._maxSmokeEmittedPerSecond = value;
            }
        }

        public float MinScale
        {
            get
            {
                return this._minScale;
            }

            set
            {
                this._minScale = value;
            }
        }

        public float MaxScale
        {
            get
            {
                return this._maxScale;
            }

            set
            {
                this._maxScale = value;
            }
        }

        public float ScalePerSecond
        {
            get
            {
                return this._scalePerSecond;
            }
            set
            {
                this._scalePerSecond = value;
            }
        }

        public float MinSmokeAgePerSecond
        {
            get
            {
                return this._minSmokeAgePerSecond;
            }

            set
            {
                this._minSmokeAgePerSecond = value;
            }
        }

        public float MaxSmokeAgePerSecond
        {
            get
            {
                return this._maxSmokeAgePerSecond;
            }

            set
            {
                this._maxSmokeAgePerSecond = value;
            }
        }

        public float EmissionRate
        {
            get
            {
                return this._emissionRate;
            }
            set
            {
                this._emissionRate = value;
            }
        }

        public float MaxOpacity
        {
            get
            {
                return this._maxOpacity;
            }
            set
            {
                this._maxOpacity = value;
            }
        }

        public bool FadeIn
        {
            get
            {
                return this._fadeIn;
            }

            set
            {
                this._fadeIn = value;
            }
        }

        #region Public Methods

        /// <summary>
        /// Parent.Position and Parent.Stopped are read without a null check, so this system must
        /// already have been added under another item.
        /// </summary>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);

            if (!this.Paused)
            {
                // Assigned after base.Update, so the position integrated there is replaced, and
                // the world matrix built there still used the previous frame's position.
                this.Position = this.Parent.Position;
                if (this.Parent.Stopped)
                {
                    // When the parent is stopped, the emitter takes the opposite of the parent's
                    // velocity, and SetupParticle adds this to each new puff; otherwise puffs
                    // inherit no velocity.
                    this.Velocity = -this.Parent.Velocity;
                }
                else
                {
                    this.Velocity = Vector3.Zero;
                }
                // An EmissionRate of 0 or less turns emission off completely. Because
                // _timeOfLastSmoke starts at 0, the first puff comes once the game time passes one
                // interval.
                if (this._emissionRate > 0)
                {
                    // The values are compared in milliseconds. Example: 60 per second at rate 1
                    // gives an interval of about 16.7 ms. Raising the rate shortens the interval.
                    double smokeDelta = time.TotalMilliseconds - this._timeOfLastSmoke;
                    double timeBetweenSmoke = 1000 / (this._maxSmokeEmittedPerSecond * this._emissionRate);
                    if (smokeDelta > timeBetweenSmoke)
                    {
                        this.MakeSmoke();
                        // The timestamp moves forward even when GetParticle returns null at the
                        // cap, so a blocked frame still waits a full interval before the next try.
                        this._timeOfLastSmoke = time.TotalMilliseconds;
                    }
                }
            }
        }

        private void MakeSmoke()
        {
            Particle particle;

            particle = this.GetParticle();
            if (particle != null)
            {
                // The cast relies on every particle handed out here coming from CreateParticle,
                // which builds Smoke, either directly or through the pool.
                this.SetupParticle((Smoke)particle);
                particle.RotationalCenter = new Vector3(0, 0, 0);
            }
        }

        public void SetupParticle(Smoke particle)
        {
            // Every property is reset because pooled particles keep whatever state they had when
            // they were killed.
            particle.InitialCenter = new Vector3(-0.5f, -0.5f, 0);
            particle.InitialRotation = Vector3.Zero;
            particle.Scale = Vector3.Zero;

            particle.MinScale = this._minScale;
            particle.MaxScale = this._maxScale;

            // The angle in degrees, from 0 to 360, sets the drift direction through
            // Vector3FromDegrees. The spin magnitude lies between the min and max rotation rates,
            // 10 and 45 by default, and is scaled by RandomHelper.GetNegate().
            particle.Angle = RandomHelper.GetRandomFloat(0, 360);
            particle.RotationPerSecond = RandomHelper.GetNegate() *
                                         RandomHelper.GetRandomFloat(this._minSmokeRotationPerSecond, this._maxSmokeRotationPerSecond);
            particle.MoveSpeedPerSecond = RandomHelper.GetRandomFloat(this._minSmokeSpeedPerSecond,
                this._maxSmokeSpeedPerSecond);

            // Example: with emitter velocity zero and a speed of 0.2, the drift is 0.2 times the
            // angle's direction vector. A stopped parent moving at (1, 0, 0) adds (-1, 0, 0) to
            // that drift.
            particle.Velocity = this.Velocity + MathHelperExtended.Vector3FromDegrees(particle.Angle) *
                                particle.MoveSpeedPerSecond;
            particle.Position = this.Position;
            particle.Age = 0.0f;
            particle.Used = true;
            particle.Environment = this.Environment;

            // Example with the defaults 0.1 and 0.25: a random value of 0.4 gives AgePerSecond 0.1
            // + 0.4 times 0.15 = 0.16.
            float randomPercentage = RandomHelper.GetRandomFloat(0, 1);
            particle.AgePerSecond = MathHelper.Lerp(this._minSmokeAgePerSecond, this._maxSmokeAgePerSecond,
                    randomPercentage);

            particle.MaxOpacity = this._maxOpacity;
            particle.FadeIn = this._fadeIn;
            particle.SmokeColor = this._smokeColor;
        }

        #endregion

        /// <summary>
        /// GetParticle calls this only when the pool is empty and the active count is below
        /// MaxParticles. SetupParticle then overwrites these values.
        /// </summary>
        public override Particle CreateParticle()
        {
            Particle particle = null;
            particle = new Smoke(this.GameInstance, this.Position);
            particle.Age = 0.0f;
            particle.Used = true;

            return particle;
        }
    }
}
