/*
 * Fires pairs of bullets from fixed offsets around its parent aircraft while Shoot is set, and
 * serves as an IShootSystem for that aircraft. Each Update copies the parent's position and
 * rotation, takes a unit direction from the parent's orientation, and once enough time has passed
 * takes two pooled particles and sets them up as bullets. Bullets join World.Entities when they
 * are set up and leave it when they die. The speed modifier scales both bullet speed and aging
 * rate, and the maximum range is cached from those values, so every setter that changes an input
 * recalculates it.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Legends.Effects;
using Color = Microsoft.Xna.Framework.Graphics.Color;
#endregion
namespace Legends
{
    public class BulletParticleSystem : BaseParticleSystem, IShootSystem
    {

        /// <summary>
        /// Bullets are stretched to twice their size along X, as the Scale in CreateParticle shows.
        /// </summary>
        static float BULLET_SCALE_FACTOR_X = 2f;
        static float BULLET_SCALE = Constants.BulletScale;
        /// <summary>
        /// Offsets are divided by the scale because they are applied in the bullet's scaled space;
        /// after scaling, the X offset comes back to 2.8 units.
        /// </summary>
        static float BULLET_OFFSET_X = 2.8f / (BULLET_SCALE * BULLET_SCALE_FACTOR_X); // this value is in "bullet space" so scale will affect it
        static float BULLET_OFFSET_Y = .49f / BULLET_SCALE;
        static float BULLET_OFFSET_Z = 1.3f / BULLET_SCALE;

        float _maxBulletRange;
        bool _shoot;

        /// <summary>
        /// At modifier 1 a bullet ages 0.75 per second, so it lives 1 / 0.75, about 1.33 seconds.
        /// </summary>
        private const float Base_AgePerSecond = .75f;

        float _bulletAgePerSecond = Base_AgePerSecond;
        int _bulletsFiredPerSecond = 15;
        float _bulletSpeedPerSecond = 50;
        float _projectileSpeedModifier = 1.0f;
        ParticipantIndex? _player = null;
        World _world;
        Teams _team;
        IEntity _owner;
        public BulletParticleSystem(Game game, World world)
            : base(game)
        {
            _world = world;
            MaxParticles = 100;
            // Age is worked out first because the range calculation reads it.
            RecalcAgePerSecond();
            RecalcMaxBulletRange();
        }
        /// <summary>
        /// Setting this directly only updates the range; the next change to ProjectileSpeedModifier
        /// overwrites it with the base age times the modifier.
        /// </summary>
        public float BulletAgePerSecond
        {
            get { return _bulletAgePerSecond; }
            set
            {
                _bulletAgePerSecond = value;
                RecalcMaxBulletRange();
            }
        }

        private void RecalcAgePerSecond()
        {
            _bulletAgePerSecond = Base_AgePerSecond * _projectileSpeedModifier;
        }

        /// <summary>
        /// Range is lifetime times speed times modifier; the defaults give (1 / 0.75) * 50 * 1,
        /// about 66.7. With modifier 2 the age becomes 1.5 and the lifetime 0.667, so 0.667 * 50 *
        /// 2 still gives about 66.7. An age of zero gives an infinite float lifetime and range.
        /// </summary>
        private void RecalcMaxBulletRange()
        {
            float timeToLive = 1.0f / _bulletAgePerSecond;
            _maxBulletRange = timeToLive * _bulletSpeedPerSecond * _projectileSpeedModifier;
        }
        public int BulletsFiredPerSecond
        {
            get { return _bulletsFiredPerSecond; }
            set
            {
                _bulletsFiredPerSecond = value;
            }
        }
        public float MaxBulletRange
        {
            get { return _maxBulletRange; }
        }
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            base.Update(time, elapsedTime);
            if (!Paused)
            {

                // Requires Parent to be set, since the system follows its parent's transform every
                // frame.
                Position = Parent.Position;
                Rotation = Parent.Rotation;

                // The direction is derived at speed 1; SetupParticle later multiplies it by bullet
                // speed and the modifier.
                Velocity = CalcOrientedVelocity(Parent.OrientationMatrix, 1f);
                this.Velocity.Normalize();
                if (_shoot)
                {
                    // Both operands are int, so the interval uses integer division: at 15 per
                    // second it is 1000 / 15 = 66 ms, and a pair fires once more than 66 ms have
                    // passed. BulletsFiredPerSecond must not be zero.
                    double timeSinceShot = time.TotalMilliseconds - _timeOfLastBullet;
                    double timeBetweenShots = (1000 / _bulletsFiredPerSecond);
                    if (timeSinceShot > timeBetweenShots)
                    {
                        // The bullet at -Z is made first and the one at +Z only if that succeeded,
                        // so OnFired is raised only when the first bullet exists. The timestamp
                        // moves on even when the pool is empty, so the next try waits a full
                        // interval.
                        bool wasMade = MakeOffsetBullet(new Vector3(BULLET_OFFSET_X, BULLET_OFFSET_Y, -BULLET_OFFSET_Z));
                        if (wasMade)
                        {
                            MakeOffsetBullet(new Vector3(BULLET_OFFSET_X, BULLET_OFFSET_Y, BULLET_OFFSET_Z));
                            if (OnFired != null)
                            {
                                OnFired(this, EventArgs.Empty);
                            }
                        }
                        _timeOfLastBullet = time.TotalMilliseconds;
                    }
                }
            }
        }

        /// <summary>
        /// A null particle from GetParticle means none is available and false is returned. The
        /// offset becomes the bullet's RotationalCenter, so it turns with the bullet's rotation.
        /// For a player-owned system each bullet is counted separately in both the player's stats
        /// and the team's, so a pair adds two.
        /// </summary>
        private bool MakeOffsetBullet(Vector3 offset)
        {
            bool wasMade = false;
            Particle particle = GetParticle();
            if (particle != null)
            {
                SetupParticle((Bullet)particle);
                particle.RotationalCenter = offset;
                if (_player.HasValue)
                {
                    LegendsGame.PlayerManager[_player.Value].Stats.AddBulletsFired();
                    _world.TeamsList[LegendsGame.PlayerManager[_player.Value].Team].Stats.AddBulletsFired();
                
                }

                wasMade = true;
            }
            return wasMade;
        }

        public event EventHandler OnFired;

        /// <summary>
        /// Time of the last shot in milliseconds of game time; starting at 0 lets the first shot
        /// fire as soon as the interval has passed.
        /// </summary>
        double _timeOfLastBullet;

        /// <summary>
        /// Position, Rotation, and Velocity are initialized here
        /// </summary>
        /// <param name="particle"></param>
        public void SetupParticle(Bullet particle)
        {
            particle.Rotation = this.Rotation;
            // At the defaults this gives the unit direction times 50 * 1 = 50 units per second.
            particle.Velocity = this.Velocity * _bulletSpeedPerSecond * _projectileSpeedModifier;
            particle.Position = Position;
            particle.Age = 0;
            particle.AgePerSecond = BulletAgePerSecond;
            particle.Used = true;
            particle.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll;
            particle.Environment = Environment;
            if (_world != null)
            {
                // Pooled particles are reused, so the Contains check keeps a bullet from being
                // added to the world twice.
                if (!_world.Entities.Contains(particle))
                {
                    _world.Entities.Add(particle);
                }
            }
        }

        /// <summary>
        /// Team and Owner are copied only when a bullet is first created; SetupParticle does not
        /// reset them, so later changes to this system's Team or Owner reach only bullets created
        /// afterwards.
        /// </summary>
        public override Particle CreateParticle()
        {
            Bullet bullet = null;
            bullet = new Bullet(GameInstance, this.Position);
            bullet.Team = _team;
            bullet.Owner = _owner;
            bullet.AgePerSecond = this.BulletAgePerSecond;
            bullet.InitialCenter = new Vector3(0, 0, 0);
            // The mesh is turned 45 degrees about Y and 90 degrees about Z.
            bullet.InitialRotation = new Vector3(0, MathHelper.ToRadians(45), MathHelper.ToRadians(90));
            bullet.IsAffectedByGravity = false;
            bullet.Scale = new Vector3(BULLET_SCALE * BULLET_SCALE_FACTOR_X, BULLET_SCALE, BULLET_SCALE);
            return bullet;
        }
        /// <summary>
        /// Takes a dead bullet out of the world's entity list so it is no longer treated as a live
        /// entity.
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

        #region IShootSystem
        /// <summary>
        /// Returns the system itself, which is what Aircraft hands to base.Add.
        /// </summary>
        public SceneItem SceneItem
        {
            get { return this; }
        }

        /// <summary>
        /// Interface name for BulletAgePerSecond, with the same range recalculation on set.
        /// </summary>
        public float AgePerSecond
        {
            get
            {
                return this.BulletAgePerSecond;
            }
            set
            {
                this.BulletAgePerSecond = value;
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
        /// <summary>
        /// Meters per second in velocity calculation = meterspersecond * _projectileSpeedModifier
        /// </summary>
        public float ProjectileSpeedModifier
        {
            get
            {
                return _projectileSpeedModifier;
            }
            set
            {
                // The age has to be recalculated before the range, because the range reads the new
                // age.
                _projectileSpeedModifier = value;
                RecalcAgePerSecond();
                RecalcMaxBulletRange();
            }
        }
        public ParticipantIndex? Player
        {
            get { return _player; }
            set { _player = value; }
        }
        public World World
        {
            get
            {
                return _world;
            }
            set
            {
                _world = value;
            }
        }

        public Teams Team
        {
            get
            {
                return _team;
            }
            set
            {
                _team = value;
            }
        }

        public IEntity Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// Interface name for the cached MaxBulletRange.
        /// </summary>
        public float MaxRange
        {
            get { return this.MaxBulletRange; }
        }
    }
}
