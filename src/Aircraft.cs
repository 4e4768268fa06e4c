/*
 * Builds a player aircraft as a scene item whose model shape comes from the PlayerVehicle value,
 * then attaches the helpers that travel with it: a bullet and a rocket shoot system when guns are
 * enabled, or a skywriting trail plus a do-nothing secondary system when not, and always a smoke
 * trail and a fireball trail. Each Update copies the aircraft's paused state onto those helpers
 * and recomputes the orientation matrix before the base update runs. OnCreateDevice forwards
 * device creation to whichever helpers exist. In the constructor the fireball trail must be
 * created before SetFireballParticlesStyle, because that method writes straight into it.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Legends.Shapes;

using Color = Microsoft.Xna.Framework.Graphics.Color;
#endregion

namespace Legends
{
    public class Aircraft : SceneItem
    {
        IShootSystem _shootSystem;
        IShootSystem _shootSecondarySystem;
        FireballTrail _fireballTrail;
        FireballParticleSystemStyle _fireballParticlesStyle = FireballParticleSystemStyle.Fireball;
        const float EXPLODING_TIME = 3;   // plane will remain in a exploding state for X seconds
        bool _gunsEnabled = true;
        PlayerVehicle _playerVehicle;
        SmokeTrail _smokeTrail;
        /// <summary>
        /// Starts at 2; the constructor also assigns 2 through SecondaryAmmo.
        /// </summary>
        int _secondaryAmmo = 2;

        /// <summary>
        /// Angles are in radians; ninetyDegrees is used below for the model's starting yaw.
        /// </summary>
        protected const float ninetyDegrees = MathHelper.Pi / 2;
        protected const float oneEightyDegrees = MathHelper.Pi;
        const float PLAYER_RADIUS = 4f;
        private static Random random = new Random();

        /// <summary>
        /// The shape is built inside the base initializer, so Shape already exists when the body
        /// sets Visible and reads ScaleModifier.
        /// </summary>
        public Aircraft(Game game, World world, PlayerVehicle playerVehicle, Vector3 initialPosition, bool gunsEnabled)
            : base(game, ConstructPlayerShape(game, playerVehicle), initialPosition)
        {
            _playerVehicle = playerVehicle;
            base.Shape.Visible = true;

            this.GunsEnabled = gunsEnabled;
            this.SecondaryAmmo = 2;
            // With guns, the primary slot fires bullets and the secondary slot fires rockets; both
            // are added to this aircraft with base.Add.
            if (this.GunsEnabled)
            {
                _shootSystem = new BulletParticleSystem(game, world);


                base.Add(_shootSystem.SceneItem);

                _shootSecondarySystem = new RocketParticleSystem(game, world);


                base.Add(_shootSecondarySystem.SceneItem);
            }
            _smokeTrail = new SmokeTrail(GameInstance);
            _smokeTrail.Name = string.Format("Aircraft{0}", Name);
            base.Add(_smokeTrail);

            _fireballTrail = new FireballTrail(GameInstance);
            // An emission rate of 0 means the fireball trail starts out emitting nothing until a
            // later call raises the rate.
            SetFireballParticlesStyle(FireballParticleSystemStyle.Fireball, 0);
            base.Add(_fireballTrail);
                        
            // Without guns, the primary slot becomes a skywriting trail coloured by the vehicle's
            // enum value used as an index, and the secondary slot gets NULLShootSystem so Update
            // can set Paused on it without a null check.
            if (!this.GunsEnabled)
            {
                _shootSystem = new SkywritingTrail(GameInstance, Constants.VehicleSkywritingColors[(int)_playerVehicle]);
                base.Add(_shootSystem.SceneItem);
                _shootSecondarySystem = new NULLShootSystem();
            }
            // Uniform scale is the global aircraft scale times the shape's own ScaleModifier.
            Scale = new Vector3(Constants.SpitfireScale * Shape.ScaleModifier);

            InitialCenter = new Vector3(0, 0, 0);
            // The model starts turned -90 degrees about Y.
            InitialRotation = new Vector3(0, -ninetyDegrees, 0);
            RotationalCenter = new Vector3(0, 0, 0);
            Rotation = new Vector3(0, 0, 0);
            Radius = PLAYER_RADIUS;
            Health = 1;
        }

        /// <summary>
        /// Returns a newly built shape on every call rather than the one held by this item.
        /// </summary>
        public override Legends.Shapes.Shape GetShape()
        {
            return Aircraft.ConstructPlayerShape(GameInstance, _playerVehicle);
        }


        public PlayerVehicle PlayerVehicle
        {
            get
            {
                return _playerVehicle;
            }
            set
            {
                _playerVehicle = value;
            }
        }

        public IShootSystem ShootSystem
        {
            get
            {
                return _shootSystem;
            }
            set
            {
                _shootSystem = value;
            }
        }

        public IShootSystem ShootSecondarySystem
        {
            get
            {
                return _shootSecondarySystem;
            }
            set
            {
                _shootSecondarySystem = value;
            }
        }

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

        public FireballTrail FireballTrail
        {
            get
            {
                return _fireballTrail;
            }
            set
            {
                _fireballTrail = value;
            }
        }

        public FireballParticleSystemStyle FireballParticlesStyle
        {
            get
            {
                return _fireballParticlesStyle;
            }
            set
            {
                // Goes through the one-argument overload, so the trail keeps its current emission
                // rate.
                this.SetFireballParticlesStyle(value);
            }
        }

        public bool GunsEnabled
        {
            get
            {
                return _gunsEnabled;
            }
            set
            {
                _gunsEnabled = value;
            }
        }

        public int SecondaryAmmo
        {
            get
            {
                return _secondaryAmmo;
            }
            set
            {
                _secondaryAmmo = value;
            }
        }

        /// <summary>
        /// The style is stored both here and on the trail, so the getter and the trail stay in
        /// step.
        /// </summary>
        protected virtual void SetFireballParticlesStyle(FireballParticleSystemStyle style, float emissionRate)
        {
            _fireballParticlesStyle = style;
            _fireballTrail.Style = _fireballParticlesStyle;
            _fireballTrail.ParticlesPerSecond = emissionRate;
        }

        /// <summary>
        /// Reuses the trail's current ParticlesPerSecond so that only the style changes.
        /// </summary>
        protected virtual void SetFireballParticlesStyle(FireballParticleSystemStyle style)
        {
            SetFireballParticlesStyle(style, _fireballTrail.ParticlesPerSecond);
        }

        /// <summary>
        /// Any PlayerVehicle value outside these four cases leaves plane null, and null is what is
        /// returned.
        /// </summary>
        public static Shape ConstructPlayerShape(Game game, PlayerVehicle playerVehicle)
        {
            Shape plane = null;
            switch (playerVehicle)
            {
                case PlayerVehicle.Spitfire:
                    plane = new SpitfireShape(game);
                    break;
                case PlayerVehicle.Tempest:
                    plane = new TempestShape(game);
                    break;
                case PlayerVehicle.BF109:
                    plane = new BF109Shape(game);
                    break;
                case PlayerVehicle.FW190:
                    plane = new FW190Shape(game);
                    break;
            }
            return plane;
        }

        /// <summary>
        /// Paused is pushed onto all four helpers every frame with no null checks, which relies on
        /// the constructor assigning every one of them on both the guns and no-guns paths.
        /// </summary>
        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            _shootSystem.Paused = this.Paused;
            _shootSecondarySystem.Paused = this.Paused;

            _smokeTrail.Paused = this.Paused;
            _fireballTrail.Paused = this.Paused;

            // A paused aircraft keeps its last orientation matrix because it is only recomputed
            // while running.
            if (!Paused)
            {
                OrientationMatrix = CalcOrientationMatrix();
            }

            base.Update(time, elapsedTime);
        }


        /// <summary>
        /// Each helper is checked for null before it is forwarded to, since the public setters can
        /// replace them.
        /// </summary>
        public override void OnCreateDevice()
        {
            base.OnCreateDevice();
            if (_shootSystem != null)
            {
                _shootSystem.OnCreateDevice();
            }
            if (_shootSecondarySystem != null)
            {
                _shootSecondarySystem.OnCreateDevice();
            }
            if (_fireballTrail != null)
            {
                _fireballTrail.OnCreateDevice();
            }
            if (_smokeTrail != null)
            {
                _smokeTrail.OnCreateDevice();
            }
        }

        protected override void Dispose(bool all)
        {

            base.Dispose(all);
        }
    }
}
