/*
 * Emits fireball particles that follow a parent item and drift away with a random angle, speed,
 * spin and lifetime. Each Update places the emitter at the parent's position plus an offset. While
 * EmissionRate is above zero, it works out how many fireballs the time since the last emission
 * allows. When more than one is due, they are spread along the straight line from the previous
 * emission point to the current one, which gives an even trail instead of a clump. MakeFireball
 * takes a particle from GetParticle, casts it to Fireball to match what CreateParticle builds, and
 * fills it through SetupParticle.
 */
using System;
using Legends.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    public class FireballParticleSystem : BaseParticleSystem
    {
        private const float FIREBALL_SCALE = 0.0025f;
        private float _angle = 180;
        private Color _fireballColor = Color.White;
        private float _emissionRate;
        private bool _fadeIn;
        private float _minScale;
        private bool _shoot;
        private Vector3 _lastPosition = Vector3.Zero;
        private double _timeOfLastFireball;

        private float _maxFireballAgePerSecond = 0.4f;
        private float _maxFireballEmittedPerSecond = 60;
        private float _maxFireballSpeedPerSecond = 0.5f;
        private float _maxOpacity = 0.33f;
        private float _maxScale = 10;
        private float _minFireballAgePerSecond = 0.1f;
        private float _minFireballSpeedPerSecond = 0.01f;
        private float _minFireballRotationPerSecond = 10;
        private float _maxFireballRotationPerSecond = 45;
        private float _scalePerSecond = 0.5f;

        public FireballParticleSystem(Game game)
            : base(game)
        {
            // MaxParticles is set to 3 here. MakeFireball handles GetParticle returning null.
            MaxParticles = 3;
        }

        public Color FireballColor
        {
            get { return _fireballColor; }
            set { _fireballColor = value; }
        }

        public bool Shoot
        {
            get { return _shoot; }
            set { _shoot = value; }
        }

        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }

        public float MaxFireballSpeedPerSecond
        {
            get { return _maxFireballSpeedPerSecond; }
            set { _maxFireballSpeedPerSecond = value; }
        }

        public float MinFireballSpeedPerSecond
        {
            get { return _minFireballSpeedPerSecond; }
            set { _minFireballSpeedPerSecond = value; }
        }

        public float MaxFireballEmittedPerSecond
        {
            get { return _maxFireballEmittedPerSecond; }
            set { _maxFireballEmittedPerSecond = value; }
        }

        public float MinScale
        {
            get { return _minScale; }
            set { _minScale = value; }
        }

        public float MaxScale
        {
            get { return _maxScale; }
            set { _maxScale = value; }
        }

        public float ScalePerSecond
        {
            get { return _scalePerSecond; }
            set { _scalePerSecond = value; }
        }

        public float MinFireballAgePerSecond
        {
            get { return _minFireballAgePerSecond; }
            set { _minFireballAgePerSecond = value; }
        }

        public float MaxFireballAgePerSecond
        {
            get { return _maxFireballAgePerSecond; }
            set { _maxFireballAgePerSecond = value; }
        }

        public float EmissionRate
        {
            get { return _emissionRate; }
            set
            {
                _emissionRate = value;
                // A rate of zero resets the timing. The next positive rate then emits one fireball
                // at once, and no later emission interpolates from the old position.
                if (_emissionRate == 0f)
                {
                    _timeOfLastFireball = 0d;
                    _lastPosition = Vector3.Zero;
                }
            }
        }

        public float MaxOpacity
        {
            get { return _maxOpacity; }
            set { _maxOpacity = value; }
        }

        public bool FadeIn
        {
            get { return _fadeIn; }
            set { _fadeIn = value; }
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);

            if (!Paused)
            {
                // Position is recomputed from Parent on every unpaused Update, so Parent must be
                // set before the first one.
                Position = Parent.Position + PositionOffset;

                // While the parent is stopped, the emitter's velocity is the opposite of the
                // parent's. New fireballs add their own drift to this velocity in SetupParticle.
                if (Parent.Stopped)
                    Velocity = -Parent.Velocity;
                else
                    Velocity = Vector3.Zero;

                if (_emissionRate > 0f)
                {
                    int fireballCount = 0;

                    // A zero timestamp means nothing has been emitted since start or since
                    // EmissionRate was set to zero, so one fireball is emitted immediately.
                    if (_timeOfLastFireball == 0)
                    {
                        fireballCount = 1;
                    }
                    else
                    {
                        var timeSinceLastFireballMs = time.TotalMilliseconds - _timeOfLastFireball;
                        // Elapsed time is capped at 30 ms before it is divided by the interval. At
                        // 60 per second and rate 1 the interval is about 16.7 ms, and 30 / 16.7 ≈
                        // 1.8 rounds to 2 fireballs. If the count rounds to 0, nothing is emitted
                        // and the timestamp is kept, so time keeps building up until the next
                        // Update.
                        var fireballIntervalMs = 1000f / (_maxFireballEmittedPerSecond * _emissionRate);
                        fireballCount = Convert.ToInt32( Math.Round( Math.Min(timeSinceLastFireballMs, 30) / fireballIntervalMs ) );
                    }

                    // A single fireball is placed at the current position, and the random jitter
                    // from SetupParticle stays on it.
                    if (fireballCount == 1)
                    {
                        MakeFireball(Position);
                        _timeOfLastFireball = time.TotalMilliseconds;
                        _lastPosition = Position;
                    }
                    else if (fireballCount > 1)
                    {
                        Vector3 current;
                        float fraction = 0f;
                        float part = 1f / fireballCount;
                        SceneItem currentFireball;

                        // The fraction is 1/fireballCount, 2/fireballCount, and so on up to 1: with
                        // fireballCount = 2 it goes 0.5 then 1, so the fireballs are spaced evenly
                        // up to the current position.
                        for (int fireballIndex = 1; fireballIndex <= fireballCount; fireballIndex++)
                        {
                            fraction = fireballIndex * part;
                            current = MathHelperExtended.LerpVector3(_lastPosition, Position, fraction);
                            currentFireball = MakeFireball(current);
                            // The position is set again after setup to remove SetupParticle's
                            // random jitter, so interpolated fireballs sit exactly on the line.
                            if (currentFireball != null)
                                currentFireball.Position = current;
                        }
                        _timeOfLastFireball = time.TotalMilliseconds;
                        _lastPosition = Position;
                    }
                }
            }
        }

        private Particle MakeFireball(Vector3 position)
        {
            // A null from GetParticle is returned to the caller without any setup.
            var fireball = GetParticle();
            if (fireball != null)
            {
                // The cast requires every pooled particle to be a Fireball, which is what
                // CreateParticle builds.
                SetupParticle((Fireball)fireball, position);
                fireball.RotationalCenter = Vector3.Zero;
            }
            return fireball;
        }

        public void SetupParticle(Fireball particle, Vector3 position)
        {
            // Each fireball starts at zero scale with a centre of (-0.5, -0.5, 0) and takes its
            // scale range from the system.
            var initialCenter = new Vector3(-0.5f, -0.5f, 0f);
            var initialRotation = Vector3.Zero;
            var scale = Vector3.Zero;

            // Setup our Fireball Parameters
            particle.InitialCenter = initialCenter;
            particle.InitialRotation = initialRotation;
            particle.Scale = scale;
            particle.MinScale = _minScale;
            particle.MaxScale = _maxScale;

            // One random angle between 0 and 360 sets both the particle's Angle and its drift
            // direction. Vector3FromDegrees turns it into a vector in the XY plane with Y negated.
            particle.Angle = RandomHelper.GetRandomFloat(0f, 360f);
            particle.RotationPerSecond = RandomHelper.GetNegate() * RandomHelper.GetRandomFloat(_minFireballRotationPerSecond, _maxFireballRotationPerSecond);
            particle.MoveSpeedPerSecond = RandomHelper.GetRandomFloat(_minFireballSpeedPerSecond, _maxFireballSpeedPerSecond);
            // The drift is the direction times the random speed. For example, an angle of 90 and a
            // speed of 0.3 add (0, -0.3, 0) to the emitter's velocity.
            particle.Velocity = Velocity +
                MathHelperExtended.Vector3FromDegrees(particle.Angle) * particle.MoveSpeedPerSecond;
            // The offset from GetRandomVector3 is doubled before it is added to the spawn point.
            particle.Position = position + RandomHelper.GetRandomVector3(new Vector3(-1f, -1f, -1f), new Vector3(1f,1f,1f)) * 2f;

            particle.Age = 0;
            particle.Used = true;
            particle.Environment = Environment;

            // The age rate is a random blend of the minimum and maximum. With a weight of 0.5 and
            // the defaults 0.1 and 0.4, it is 0.25 per second.
            float ageRateWeight = RandomHelper.GetRandomFloat(0f, 1f);
            particle.AgePerSecond = MathHelper.Lerp(_minFireballAgePerSecond, _maxFireballAgePerSecond,
                ageRateWeight);

            particle.MaxOpacity = _maxOpacity;
            particle.FadeIn = _fadeIn;

            // Setup default colors.
            particle.FireballColor = _fireballColor;
        }

        public override Particle CreateParticle()
        {
            Particle particle = null;

            // New particles start at the emitter's current position, in use and at age zero.
            // Particles handed out by MakeFireball are then reset in SetupParticle.
            particle = new Fireball(GameInstance, Position);
            particle.Age = 0f;
            particle.Used = true;

            return particle;
        }
    }
}
