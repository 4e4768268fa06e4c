/*
 * Models a rocket projectile as a particle that owns a smoke trail child. Each Update mirrors the
 * rocket's pause state onto the trail and switches emission on only while the rocket is in use,
 * not retiring and younger than 1.0. Retirement ends only when the trail has no active particles
 * left, so the smoke outlives the visible rocket. Render attaches the rocket shape just for the
 * duration of base.Render and then clears it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Legends.ParticleSystems;
using Legends.Shapes;

namespace Legends
{
    public class Rocket : Particle, IProjectile
    {
        #region Fields

        public const float ROCKET_DAMAGE_MAX = 1.0f;
        public const float ROCKET_DAMAGE_MIN = 1.0f;
        private SmokeTrail _smokeTrail;
        private float _damageMax = ROCKET_DAMAGE_MAX;
        private float _damageMin = ROCKET_DAMAGE_MIN;
        private const float ROCKET_RADIUS = 0f;
        /// <summary>
        /// Static and read only in the constructors, so changing it affects only rockets created
        /// afterwards.
        /// </summary>
        public static float ROCKET_SCALE = 0.12f;

        #endregion

        #region Constructors

        public Rocket(Game game)
            : base(game)
        {
            Scale = new Vector3(ROCKET_SCALE, ROCKET_SCALE, ROCKET_SCALE);
            Radius = Rocket.ROCKET_RADIUS;
            this.DamageMin = Rocket.ROCKET_DAMAGE_MIN;
            this.DamageMax = Rocket.ROCKET_DAMAGE_MAX;

            // The trail name is built from the rocket's Name as it stands at construction,
            // prefixed with "Rocket".
            SmokeTrail = new SmokeTrail(GameInstance);
            SmokeTrail.Name = string.Format("Rocket{0}", Name);
            Add(SmokeTrail);
        }

        /// <summary>
        /// Same setup as the other constructor; any change to trail or damage setup must be made in
        /// both.
        /// </summary>
        public Rocket(Game game, Vector3 initialPosition)
            : base(game, null, initialPosition)
        {
            Scale = new Vector3(ROCKET_SCALE, ROCKET_SCALE, ROCKET_SCALE);
            Radius = Rocket.ROCKET_RADIUS;
            this.DamageMin = Rocket.ROCKET_DAMAGE_MIN;
            this.DamageMax = Rocket.ROCKET_DAMAGE_MAX;

            SmokeTrail = new SmokeTrail(GameInstance);
            SmokeTrail.Name = string.Format("Rocket{0}", Name);
            Add(SmokeTrail);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the smoke trail emitted behind the rocket
        /// </summary>
        public SmokeTrail SmokeTrail
        {
            get
            {
                return _smokeTrail;
            }
            set
            {
                _smokeTrail = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum amount of damage a Rocket inflicts for a hit
        /// </summary>
        public float DamageMax
        {
            get
            {
                return _damageMax;
            }
            set
            {
                _damageMax = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum amount of damage a Rocket inflicts for a hit
        /// </summary>
        public float DamageMin
        {
            get
            {
                return _damageMin;
            }
            set
            {
                _damageMin = value;
            }
        }

        public World World
        {
            get;
            set;
        }
        public Teams Team
        {
            get;
            set;
        }

        public IEntity Owner
        {
            get;
            set;
        }

        public Vector3 WorldPosition
        {
            get
            {
                return Position;
            }
            set
            {
                Position = value;
            }
        }

        /// <summary>
        /// Gets the forward facing direction of the rocket
        /// </summary>
        public Vector3 ViewForward
        {
            get
            {
                // XNA's Matrix.Backward is the +Z axis, so the rocket's nose points along its
                // model +Z; ViewBehind uses Forward (-Z) for the same reason.
                return Vector3.Normalize(OrientationMatrix.Backward);
            }
        }

        /// <summary>
        /// Gets the backward facing direction of the rocket
        /// </summary>
        public Vector3 ViewBehind
        {
            get
            {
                return Vector3.Normalize(OrientationMatrix.Forward);
            }
        }

        public Vector3 ViewAbove
        {
            get
            {
                return Vector3.Normalize(OrientationMatrix.Up);

            }
        }

        public Vector3 ViewBelow
        {
            get
            {
                return Vector3.Normalize(OrientationMatrix.Down);
            }
        }
        #endregion

        #region Methods

        public virtual bool Collide(IEntity entity)
        {
            // Abstract members are on the argument type; the shared collision test on SceneItem
            // decides the hit.
            return SceneItem.IsEntityCollision(this, entity);
        }

        public bool IsInvulnerable { get { return false; } }

        public override Shape GetShape()
        {
            return LegendsGame.ShapeFactory.GetRocketShape();
        }

        /// <summary>
        /// Returns the amount of damage the rocket should inflict on an object.  Linearly interpolates
        /// between DamageMin and DamageMax: rockets fired by an aircraft with a human pilot inflict
        /// DamageMax, all others inflict DamageMin.
        /// </summary>
        public float Damage
        {
            get
            {
                float factor = 0;
                // The factor is either 0 or 1, so there is no partial blend. Example: with
                // DamageMin 0.5 and DamageMax 2, a human-piloted aircraft owner gives 2.0 and any
                // other owner, including null, gives 0.5. With the default constants both are 1.0,
                // so damage is 1.0 either way.
                if (Owner as AircraftInGame != null)
                {
                    if ((Owner as AircraftInGame).HasHumanPilot)
                        factor = 1;
                }

                return MathHelper.Lerp(_damageMin, _damageMax, factor);
            }
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Both the pause state and the emission rate are set before base.Update runs, so they
            // take effect this frame. Setting the rate to zero stops new smoke without removing
            // particles already emitted.
            SmokeTrail.Paused = Paused;
            if (Used && !this.IsRetiring && this.Age < 1.0f)
            {
                SmokeTrail.ParticlesPerSecond = SmokeTrailParticleSystem.MaxParticlesPerSecond;
            }
            else
            {
                SmokeTrail.ParticlesPerSecond = 0;
            }

            base.Update(time, elapsedTime);
        }

        public override bool IsRetirementOver()
        {
            // Keeps the rocket alive in retirement until every trail particle has faded.
            return !SmokeTrail.AreActiveParticles;
        }

        public override void OnCreateDevice()
        {
            base.OnCreateDevice();

            // The trail is recreated for the new device only when present.
            if (SmokeTrail != null)
                SmokeTrail.OnCreateDevice();
        }

        public override void Render()
        {
            if (Used && this.Age < 1.0f)
            {
                // The cast throws if the factory returns anything other than a RocketShape. The
                // world matrix and environment are copied on every frame because the shape is
                // fetched fresh from the factory each call.
                RocketShape shape = (RocketShape)GetShape();
                if (shape != null)
                {
                    shape.WorldMatrix = WorldMatrix;
                    shape.Environment = Environment;
                    Shape = shape;

                }
            }
            else
            {
                Shape = null;
            }

            base.Render();

            // Clearing the shape after drawing means the rocket holds it only while base.Render
            // uses it.
            Shape = null;
        }


        #endregion
    }

}
