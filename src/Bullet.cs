/*
 * A damaging projectile particle: both constructors set a fixed scale, a zero radius and the
 * damage bounds, and the projectile members (team, owner, world, position and view directions) map
 * onto the particle's own state. Damage is chosen each time it is read, based on the owner. An
 * aircraft owner with a human pilot deals DamageMax, and any other owner, or no owner, deals
 * DamageMin. Render draws only while the bullet is in use and younger than one age unit. It takes
 * the shape factory's bullet shape for a single base render call and then sets Shape back to null.
 */
using System;
using Microsoft.Xna.Framework;

namespace Legends
{
    public class Bullet : Particle, IProjectile
    {
        public Bullet(Game game)
            : base(game)
        {
            // Both constructors assign the same four values, so a change to one must be made in
            // the other too.
            Scale = new Vector3(Constants.BulletScale);
            Radius = BULLET_RADIUS;
            DamageMin = BULLET_DAMAGE_MIN;
            DamageMax = BULLET_DAMAGE_MAX;
        }

        public Bullet(Game game, Vector3 initialPosition)
            : base(game, null, initialPosition)
        {
            Scale = new Vector3(Constants.BulletScale);
            Radius = BULLET_RADIUS;
            DamageMin = BULLET_DAMAGE_MIN;
            DamageMax = BULLET_DAMAGE_MAX;
        }

        public const float BULLET_DAMAGE_MAX = 0.020f;
        public const float BULLET_DAMAGE_MIN = 0.013f;
        private const float BULLET_RADIUS = 0f;

        /// <summary>
        /// These initialisers equal the constants the constructors assign, so the bounds hold the
        /// same values before and after construction.
        /// </summary>
        float _damageMax = BULLET_DAMAGE_MAX;
        float _damageMin = BULLET_DAMAGE_MIN;

        Teams _team;
        IEntity _owner;
        World _world;

        public float DamageMax
        {
            get { return _damageMax; }
            set { _damageMax = value; }
        }

        public float DamageMin
        {
            get { return _damageMin; }
            set { _damageMin = value; }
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

        public Vector3 WorldPosition
        {
            get { return Position; }
            set { Position = value; }
        }

        /// <summary>
        /// The normalized vector that points forward in the view.
        /// </summary>
        public Vector3 ViewForward
        {
            get
            {
                // ViewForward reads the orientation matrix's Backward axis, and ViewBehind reads
                // its Forward axis.
                return Vector3.Normalize(this.OrientationMatrix.Backward);                             
            }
        }

        /// <summary>
        /// The normalized vector that points backwards in the view.
        /// </summary>
        public Vector3 ViewBehind
        {
            get
            {
                return Vector3.Normalize(this.OrientationMatrix.Forward);                             
            }
        }

        /// <summary>
        /// The normalized vector that points up in the view.
        /// </summary>
        public Vector3 ViewAbove
        {
            get
            {
                return Vector3.Normalize(this.OrientationMatrix.Up);                             
            }
        }

        /// <summary>
        /// The normalized vector that points down in the view.
        /// </summary>
        public Vector3 ViewBelow
        {
            get
            {
                return Vector3.Normalize(this.OrientationMatrix.Down);                             
            }
        }

        public virtual bool Collide(IEntity entity)
        {
            // Collision is handed to the shared SceneItem test; the method is virtual, so
            // subclasses can replace it.
            return SceneItem.IsEntityCollision(this, entity);
        }

        public bool IsInvulnerable
        {
            // A bullet is never invulnerable.
            get { return false; }
        }

        public override Legends.Shapes.Shape GetShape()
        {
            return LegendsGame.ShapeFactory.GetBulletShape();
        }

        public override void Render()
        {
            // Bullets that are not in use, or whose age has reached 1, are skipped entirely, and
            // Shape is left as it was.
            if (Used && Age < 1)
            {
                // The cast throws if the factory returns a shape of another type. A null result
                // skips the setup, but base.Render still runs.
                Legends.Shapes.BulletShape bs = (Legends.Shapes.BulletShape)GetShape();
                
                if (bs != null)
                {
                    bs.WorldMatrix = this.WorldMatrix;
                    bs.Environment = this.Environment;
                    this.Shape = bs;
                }

                base.Render();               

                // Shape is cleared after drawing, so the bullet holds the factory's shape only for
                // the length of this call.
                Shape = null;
            }
        }

        public float Damage
        {
            get 
            {
                // gunnerFactor is only ever 0 or 1, so Lerp returns one of the two ends and never
                // a value between them. With the defaults that is 0.013 for a bullet without a
                // human pilot and 0.020 for one fired by a human pilot.
                float gunnerFactor  = 0;
                AircraftInGame aircraft = Owner as AircraftInGame;
                if (aircraft != null && aircraft.HasHumanPilot)
                    gunnerFactor = 1f;
        
                return MathHelper.Lerp(DamageMin, DamageMax, gunnerFactor);
            }
        }
    }
}
