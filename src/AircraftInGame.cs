/*
 * Simulates one aircraft in play: its flight, evasive maneuvers, guns and rockets, damage,
 * crashing, exploding, respawning and looping sounds. Each unpaused Update clears the control
 * outputs, refreshes Threats, updates the pilot against this aircraft and then reads its turn,
 * shoot, throttle and maneuver requests. The frame then branches on AircraftState: normal flight
 * steers toward a target heading or runs the active maneuver object, Crashing rolls into a fixed
 * attitude and then wobbles while health drains, and Exploding waits a fixed time before Kill.
 * TakeDamage, BeginCrashing and BeginExplode move the aircraft between these states, and Respawn
 * returns it to normal flight. Gun heat, rocket firing, invulnerability flashing and the distance
 * variable on every cue are refreshed after the state logic.
 */
using Legends.Common;
using Legends.Characteristics;
using Legends.ControlModels;
using Legends.ParticleSystems;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System;

namespace Legends {
    /// <summary>
    /// Creates a new AircraftInGame type, allowing the class to inherit from
    /// the base Aircraft class.
    /// </summary>
    public class AircraftInGame : Aircraft, IAircraftEntity {
        #region Constants
        /// <summary>
        /// These six values only configure the ThreatsList built in the constructor. Each of the
        /// four cone angles is 3π/8 radians, which is 67.5 degrees.
        /// </summary>
        public const float PROXIMITY_RANGE = 25f;
        public const float TARGET_RANGE = 300f;
        public const float FORWARD_CONE_ANGLE = MathHelper.Pi * 3f / 8f;
        public const float REAR_CONE_ANGLE = MathHelper.Pi * 3f / 8f;
        public const float ABOVE_CONE_ANGLE = MathHelper.Pi * 3f / 8f;
        public const float BELOW_CONE_ANGLE = MathHelper.Pi * 3f / 8f;
        /// <summary>
        /// Crash damage scales with frame time, so a 0.5 s frame gives 0.0375 × 0.5 = 0.01875.
        /// </summary>
        public const float AircraftCrashingDamagePerSecond = 0.0375f;
        private const float EVADE_AGE_PER_SECOND = 1f;
        /// <summary>
        /// This is used as a rate of 180 degrees per second for crash roll and wobble.
        /// </summary>
        private const float EVADE_ROTATION_PER_SECOND = 180f;
        /// <summary>
        /// Seconds spent in the Exploding state, counted in explodingTimeCounter, before Update
        /// calls Kill.
        /// </summary>
        protected const float EXPLODING_TIME = 3f;
        /// <summary>
        /// Assigned to Radius in the constructor.
        /// </summary>
        protected const float PLAYER_RADIUS = 4f;
        /// <summary>
        /// This is the dead band, ±0.01, around the cruising depth Z = 16. Inside the band the
        /// aircraft snaps to 16 instead of oscillating.
        /// </summary>
        protected const float RECENTRE_POS_Z_HYSTERESIS = 0.01f;
        /// <summary>
        /// Multiplies the camera distance from the player manager to get the "Distance" cue
        /// variable, so a raw distance of 0.25 becomes 500.
        /// </summary>
        protected const float SOUND_DISTANCE_MAPPING_SCALAR = 2000f;
        protected const float SOUND_SILENCE_DISTANCE = 500f;
        /// <summary>
        /// Upper clamp for the "Distance" cue variable. A raw distance of 600 maps to 1,200,000 and
        /// is cut to 1,000,000.
        /// </summary>
        protected const float XACT_VARIABLE_DISTANCE_MAX = 1000000.0f;
        #endregion

        #region Fields
        /// <summary>
        /// Set to 1 by Respawn when invulnerability is requested, then reduced toward 0 in Update
        /// over Constants.RespawnInvulnerabilitySeconds. IsInvulnerable reads it.
        /// </summary>
        private float _invulnerability = 0f;
        private IAircraftCharacteristics _aircraftCharacteristics;
        /// <summary>
        /// The maneuver kind. While it is not None, normal-flight steering is replaced by the
        /// _maneuver object.
        /// </summary>
        private AircraftManeuver _aircraftManeuver;
        /// <summary>
        /// Copied from _maneuver.Phase every frame that a maneuver runs. BeginManeuver, the phase
        /// methods and EndManeuver also set it.
        /// </summary>
        private AircraftManeuverPhase _aircraftManeuverPhase;
        /// <summary>
        /// Attacker recorded by BeginCrashing or BeginExplode and passed on to the crash damage,
        /// BeginExplode and Kill. Respawn clears it.
        /// </summary>
        private IEntity _killer;
        private AircraftState _aircraftState;
        /// <summary>
        /// Heading in degrees. Rotation is derived from it as (540 − Angle) % 360, so the default
        /// 180 maps to 0 radians.
        /// </summary>
        private float _angle = 180f;
        private Cue _burningLoopCue;
        /// <summary>
        /// False during the crash roll-in lerp. It turns true once the lerp reaches its target, and
        /// from then on the crash switches to the sinusoidal wobble.
        /// </summary>
        private bool _crashWobbleEngaged;
        private float _crashWobbleTime;
        private Cue _engineLoopCue;
        private float _evadeStartPositionZ;
        private float _evadeStartRotation;
        /// <summary>
        /// Engine boost from the control model, fed into GetSpeed and into the "EngineRevs" cue
        /// variable (×100). Respawn resets it to 0.
        /// </summary>
        private float _extraRevs;
        private Cue _gunOverheatingSoundCue;
        /// <summary>
        /// Kept in the range 0 to 1 by Update. Primary guns stop firing above 0.9.
        /// </summary>
        private float _gunTemperature;
        /// <summary>
        /// Plays one-shot hit, crunch and rocket sounds. Update pumps it each frame and refreshes
        /// its "Distance" variable.
        /// </summary>
        private CueManager _hitCues;
        /// <summary>
        /// The active evade maneuver. It is created together with BeginManeuver and set back to
        /// null when its phase becomes None, Crash or Explode.
        /// </summary>
        private IManeuver _maneuver;
        private IPilot _pilot;
        /// <summary>
        /// The mapped and clamped camera distance computed near the end of Update. The cues read it
        /// on the following frame.
        /// </summary>
        private float _playerSoundDistanceFromCamera;
        /// <summary>
        /// These four fields drive the crash roll-in. Start and target are rotation vectors in
        /// radians, distance is the length of their difference, and position advances toward
        /// distance. The ratio position/distance is the lerp fraction.
        /// </summary>
        private float _rotationLerpDistance = 0f;
        private float _rotationLerpPosition = 0f;
        private Vector3 _rotationLerpStart = Vector3.Zero;
        private Vector3 _rotationLerpTarget = Vector3.Zero;
        /// <summary>
        /// These flags are cleared at the start of every unpaused Update and set only from the
        /// pilot during normal flight. Without a pilot, the guns and rockets stay off.
        /// </summary>
        private bool _shooting;
        private bool _shootingSecondary;
        private Cue _shootingLoopCue;
        private Teams _team;
        private IEntity _owner = null;
        private float _throttle = 0f;
        /// <summary>
        /// Target heading in degrees that TryDirectionAngle steers Angle toward. Each frame starts
        /// it at the current Angle, which means hold course.
        /// </summary>
        private float _turnToAngle = 180f;
        private World _world;
        /// <summary>
        /// Only Z is used. It is the speed at which normal flight pulls Position.Z back toward the
        /// cruising depth of 16.
        /// </summary>
        protected Vector3 RECENTRE_SPEED_PER_SECOND = new Vector3(0f, 0f, 3.75f);

        // Provides threat information for use in aircraft control systems, etc.
        private ThreatsList _threats;

        /// <summary>
        /// Seconds since BeginExplode. Reset by BeginExplode and by Respawn.
        /// </summary>
        float explodingTimeCounter = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// The base class is constructed first, so ShootSystem, ShootSecondarySystem, Shape and
        /// Sound are used here afterwards. When playerIndex is null, _playerIndex stays null.
        /// </summary>
        public AircraftInGame(Game game, World world, PlayerVehicle playerVehicle, Vector3 initialPosition, ParticipantIndex? playerIndex, bool gunsEnabled)
            : base(game, world, playerVehicle, initialPosition, gunsEnabled) {
            // Optional data
            if (playerIndex != null) {
                _playerIndex = playerIndex;
            }
            _world = world;
            // Player-related data
            _threats = new ThreatsList(PROXIMITY_RANGE, TARGET_RANGE, FORWARD_CONE_ANGLE, REAR_CONE_ANGLE, ABOVE_CONE_ANGLE, BELOW_CONE_ANGLE);

            // The vehicle picks the flight characteristics and the team. Any value other than the
            // three listed falls through to Spitfire on the Allies side.
            switch (playerVehicle) {
                case PlayerVehicle.BF109:
                    _aircraftCharacteristics = new BF109Characteristics();
                    _team = Teams.Axis;
                    break;

                case PlayerVehicle.FW190:
                    _aircraftCharacteristics = new FW190Characteristics();
                    _team = Teams.Axis;
                    break;

                case PlayerVehicle.Tempest:
                    _aircraftCharacteristics = new TempestCharacteristics();
                    _team = Teams.Allies;
                    break;

                default: // PlayerVehicle.Spitfire
                    _aircraftCharacteristics = new SpitfireCharacteristics();
                    _team = Teams.Allies;
                    break;
            }
            // The world modifiers are copied once onto the characteristics. Every later speed,
            // rotation and revs query passes them back into the control model.
            _aircraftCharacteristics.ModifierSpeed = _world.ModifierSpeed;
            _aircraftCharacteristics.ModifierRotation = _world.ModifierRotation;
            _aircraftCharacteristics.ModifierExtraRevs = _world.ModifierExtraRevs;
            // Both shoot systems get the same team, owner, player and world.
            this.ShootSystem.Team = _team;
            this.ShootSystem.Owner = this;
            this.ShootSystem.Player = _playerIndex;
            this.ShootSystem.World = _world;

            this.ShootSecondarySystem.Team = _team;
            this.ShootSecondarySystem.Owner = this;
            this.ShootSecondarySystem.Player = _playerIndex;
            this.ShootSecondarySystem.World = _world;
            // Each rocket firing raises OnFired, which makes the handler play the sound and spend
            // one rocket.
            this.ShootSecondarySystem.OnFired += new EventHandler(ShootSecondarySystem_OnFired);

            _owner = null;
            this._aircraftState = AircraftState.NormalFlight;
            this.AircraftManeuver = AircraftManeuver.None;
            this._aircraftManeuverPhase = AircraftManeuverPhase.None;

            // The scale is the Spitfire constant times the shape's own modifier, whatever the
            // vehicle.
            this.Scale = new Vector3(Constants.SpitfireScale * this.Shape.ScaleModifier);
            this.InitialCenter = new Vector3(0f, 0f, 0f);
            this.InitialRotation = new Vector3(0f, -MathHelper.PiOver2, 0f);
            this.RotationalCenter = new Vector3(0f, 0f, 0f);
            this.Rotation = new Vector3(0f, 0f, 0f);
            this.Radius = PLAYER_RADIUS;

            _hitCues = new CueManager();

            // Health runs from 1 down. TakeDamage starts crashing below 0.33, and TryTakeDamage
            // decides lethality.
            this.Health = 1f;

            // Start engine noise
            TryStartEngineSoundCue();
        }

        /// <summary>
        /// The rocket sound uses the distance computed on the previous Update. The handler itself
        /// does not check ammo, because Update only sets the secondary Shoot flag while
        /// SecondaryAmmo is above 0.
        /// </summary>
        void ShootSecondarySystem_OnFired(object sender, EventArgs e) {
            this._hitCues.Play(SoundCues.Rocket, "Distance", this._playerSoundDistanceFromCamera);
            SecondaryAmmo--;
        }
        #endregion

        #region Properties
        public IPilot Pilot {
            get { return _pilot; }
            set { _pilot = value; }
        }

        public bool HasHumanPilot {
            // True only when a pilot is attached and it is a HumanPilot.
            get { return (_pilot != null) && _pilot is HumanPilot; }
        }

        /// <summary>
        /// Heading in degrees. Normal flight wraps it through the (540 − Angle) % 360 mapping.
        /// </summary>
        public float Angle {
            get { return _angle; }
            set { _angle = value; }
        }

        public IAircraftCharacteristics AircraftCharacteristics {
            get { return _aircraftCharacteristics; }
            set { _aircraftCharacteristics = value; }
        }

        public AircraftState AircraftState {
            get { return _aircraftState; }
            set { _aircraftState = value; }
        }

        public AircraftManeuver AircraftManeuver {
            get { return _aircraftManeuver; }
            set { _aircraftManeuver = value; }
        }

        public AircraftManeuverPhase AircraftManeuverPhase {
            get { return _aircraftManeuverPhase; }
            set { _aircraftManeuverPhase = value; }
        }

        public float TurnToAngle {
            get { return _turnToAngle; }
            set { _turnToAngle = value; }
        }

        /// <summary>
        /// Cleared each frame and then taken from the pilot. It feeds GetExtraRevs.
        /// </summary>
        public float Throttle {
            get { return _throttle; }
            set { _throttle = value; }
        }

        public bool Shooting {
            get { return _shooting; }
            set { _shooting = value; }
        }

        public float GunTemperature {
            get { return _gunTemperature; }
            set { _gunTemperature = value; }
        }

        public World World {
            get { return _world; }
            set { _world = value; }
        }

        public Teams Team {
            get { return _team; }
            set { _team = value; }
        }

        // Owner for point-values on kills/aircraft kills
        public IEntity Owner {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Another name for Position. Both directions of access go straight through to it.
        /// </summary>
        public Vector3 WorldPosition {
            set { this.Position = value; }
            get { return this.Position; }
        }

        public Vector3 ViewForward {
            // The Backward row of the orientation matrix is used as the nose direction,
            // normalised.
            get { return Vector3.Normalize(this.OrientationMatrix.Backward); }
        }

        public Vector3 ViewBehind {
            get {
                // The reverse of the nose direction, flattened into the XY plane (Z = 0) and
                // renormalised.
                Vector3 viewBehind = -this.ViewForward;
                viewBehind.Z = 0f;
                return Vector3.Normalize(viewBehind);
            }
        }

        public Vector3 ViewAbove {
            get {
                Vector3 viewAbove = this.ViewForward;
                viewAbove.Z = 0f;
                // The flattened nose direction rotated −90° about Z. A nose along (1,0,0) gives
                // (0,−1,0).
                Vector3 viewAboveTransformed = Vector3.Transform(viewAbove, Matrix.CreateRotationZ(-MathHelperExtended.RADIANS_FOR_90DEGREES));

                return Vector3.Normalize(viewAboveTransformed);
            }
        }

        public Vector3 ViewBelow {
            get {
                Vector3 viewBelow = this.ViewForward;
                viewBelow.Z = 0f;
                // The flattened nose direction rotated +90° about Z. A nose along (1,0,0) gives
                // (0,1,0).
                Vector3 viewBelowTransformed = Vector3.Transform(viewBelow, Matrix.CreateRotationZ(MathHelperExtended.RADIANS_FOR_90DEGREES));

                return Vector3.Normalize(viewBelowTransformed);
            }
        }

        // Provides threat information for use in aircraft control systems, etc.
        public ThreatsList Threats {
            // Rebuilt each unpaused Update from this aircraft before the pilot is updated.
            get { return _threats; }
        }

        // Player-dependant stuff goes here
        ParticipantIndex? _playerIndex;
        /// <summary>
        /// Non-null only if a player index was passed to the constructor.
        /// </summary>
        public ParticipantIndex? PlayerIndex {
            get { return _playerIndex; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Collision is decided entirely by SceneItem.IsEntityCollision on this aircraft and the
        /// other entity.
        /// </summary>
        public virtual bool Collide(IEntity entity) {
            return SceneItem.IsEntityCollision(this, entity);
        }

        public bool IsInvulnerable {
            // Any value above 0.01 counts, so the last sliver of the countdown already reads as
            // vulnerable.
            get { return (_invulnerability > 0.01f); }
        }

        /// <summary>
        /// Returns the previous pilot, possibly null, so the caller can restore it later.
        /// </summary>
        public IPilot SwapPilot(IPilot newPilot) {
            IPilot oldPilot = _pilot;
            _pilot = newPilot;
            return oldPilot;
        }

        /// <summary>
        /// Runs in order: pilot input, then state logic, then guns and rockets, then the base
        /// update, invulnerability flashing, cue distances and debug lines. Everything before
        /// base.Update, and the cue distances, is skipped while Paused. Base update, desaturation
        /// and debug output still run.
        /// </summary>
        public override void Update(TimeSpan time, TimeSpan elapsedTime) {
            // Only continue if the game is not paused
            if (!this.Paused) {
                // Outputs are reset before the pilot runs. A frame with no pilot, or in the
                // Crashing or Exploding state, therefore neither shoots nor throttles.
                _shooting = false;
                _shootingSecondary = false;
                _throttle = 0f;
                ShootSystem.Shoot = false;
                ShootSecondarySystem.Shoot = false;
                this.TurnToAngle = this.Angle;
                // Threats are refreshed before the pilot is updated.
                Threats.Update(this);

                if (_pilot != null) {
                    _pilot.Update(time, elapsedTime, this);
                }

                // Pumps the one-shot cue manager once per frame.
                _hitCues.Update();

                // Let the particle system know how fast to fly at
                if (ShootSystem != null) {
                    // Projectiles pick up the aircraft's speed modifier every frame.
                    ShootSystem.ProjectileSpeedModifier = _aircraftCharacteristics.ModifierSpeed;
                }
                if (ShootSecondarySystem != null) {
                    ShootSecondarySystem.ProjectileSpeedModifier = _aircraftCharacteristics.ModifierSpeed;
                }

                // Landed and NormalFlight both fall into the default branch.
                switch (_aircraftState) {
                    case AircraftState.Crashing:
                        {
                            // Damage aircraft
                            float damage = AircraftCrashingDamagePerSecond * (float)elapsedTime.TotalSeconds;
                            // TryTakeDamage reports whether this damage would be lethal. If so,
                            // the aircraft explodes at once and keeps the recorded killer.
                            bool deadEnough = this.TryTakeDamage(damage, _killer);
                            if (deadEnough) {
                                BeginExplode(_killer);
                            } else {
                                // The non-lethal crash damage goes through TakeDamage with
                                // allowSound false. Because the state is Crashing, that call
                                // neither restarts crashing nor changes smoke.
                                TakeDamage(damage, _killer, false);
                                float y = this.Rotation.Y;
                                float x = this.Rotation.X;
                                float z = this.Rotation.Z;

                                // The wobble phase, which starts only after the roll-in lerp has
                                // reached its target.
                                if (_crashWobbleEngaged) {
                                    _crashWobbleTime += (float)elapsedTime.TotalSeconds;
                                    // sin(t × 180°) repeats every 2 s. Its amplitude is 2π ×
                                    // ModifierRotation, and that value is treated as degrees. At t
                                    // = 0.5 s with modifier 1, wobble = 6.283, so Z is pulled
                                    // 18.85° below the target and Y is pushed 6.283° above it.
                                    float wobbleAmount = (float)Math.Sin(MathHelper.ToRadians(_crashWobbleTime * EVADE_ROTATION_PER_SECOND)) * MathHelper.TwoPi * _aircraftCharacteristics.ModifierRotation;
                                    z = _rotationLerpTarget.Z - MathHelper.ToRadians(wobbleAmount * 3);
                                    y = _rotationLerpTarget.Y + MathHelper.ToRadians(wobbleAmount);
                                    // X keeps rolling at 180°/s. In this branch it is not wrapped
                                    // back into 0 to 2π.
                                    x += -MathHelper.ToRadians((float)elapsedTime.TotalSeconds * EVADE_ROTATION_PER_SECOND);

                                    this.Rotation.Y = y;
                                    this.Rotation.X = x;
                                    this.Rotation.Z = z;
                                    this.OrientationMatrix = this.CalcOrientationMatrix();
                                    // Crash speed always uses zero extra revs.
                                    this.Velocity = this.CalcOrientedVelocity(this.OrientationMatrix, _aircraftCharacteristics.ControlModel.GetSpeed(_aircraftCharacteristics.ModifierSpeed, 0f));
                                } else {
                                    // Taken only while the lerp target is still Vector3.Zero, its
                                    // initial value. BeginCrashing always sets X to 90° or 450°,
                                    // so this applies when Crashing is entered some other way. The
                                    // aircraft then turns toward heading 90 while rolling.
                                    if (_rotationLerpTarget == Vector3.Zero) {
                                        _turnToAngle = 90;
                                        this.Angle = _aircraftCharacteristics.ControlModel.TryDirectionAngle(_aircraftCharacteristics.ModifierRotation, time, elapsedTime, this.Angle, _turnToAngle);

                                        // Heading 90 maps to (540 − 90) % 360 = 90°, which is π/2
                                        // radians.
                                        z = MathHelper.ToRadians((540f - this.Angle) % 360f);
                                        y = 0f;
                                        x -= MathHelper.ToRadians((float)elapsedTime.TotalSeconds * EVADE_ROTATION_PER_SECOND);
                                        // Subtracting the roll can go below zero, so one 2π is
                                        // added back. For example, −0.05 rad becomes 6.233 rad.
                                        if (x < 0) {
                                            x += MathHelper.TwoPi;
                                        }
                                        this.Rotation.Y = y;
                                        this.Rotation.X = x;
                                        this.Rotation.Z = z;
                                    } else {
                                        // Once the lerp position reaches the distance, the wobble
                                        // starts from time 0 and Angle is pinned to 90.
                                        if (_rotationLerpPosition >= _rotationLerpDistance) {
                                            _crashWobbleEngaged = true;
                                            _crashWobbleTime = 0f;
                                            this.Angle = 90;
                                        } else {
                                            // The lerp position advances in radians at 1.25 × the
                                            // model's rotation rate. At 90°/s, that is 112.5°/s ≈
                                            // 1.963 rad/s, so a π/2 distance takes about 0.8 s.
                                            // The lerp fraction is position/distance.
                                            _rotationLerpPosition += (float)elapsedTime.TotalSeconds * MathHelper.ToRadians(_aircraftCharacteristics.ControlModel.GetRotationDegreesPerSecond(_aircraftCharacteristics.ModifierRotation) * 1.25f);
                                            this.Rotation = MathHelperExtended.FixRotationVector3(Vector3.Lerp(_rotationLerpStart, _rotationLerpTarget, _rotationLerpPosition / _rotationLerpDistance));
                                        }
                                    }
                                    // Shared by both non-wobble branches. The orientation is
                                    // rebuilt from the new Rotation, and velocity is re-aimed
                                    // along it.
                                    this.OrientationMatrix = this.CalcOrientationMatrix();
                                    this.Velocity = this.CalcOrientedVelocity(this.OrientationMatrix, _aircraftCharacteristics.ControlModel.GetSpeed(_aircraftCharacteristics.ModifierSpeed, 0f));
                                }
                            }
                        }
                        break;

                    case AircraftState.Exploding:
                        {
                            // The aircraft stops in place, and Kill runs on the first frame after
                            // more than EXPLODING_TIME seconds.
                            Velocity = Vector3.Zero;
                            explodingTimeCounter += (float)elapsedTime.TotalSeconds;
                            if (explodingTimeCounter > EXPLODING_TIME) {
                                Kill(_killer);
                            }
                        }
                        break;

                    // Aircraft has not crashed, safely landed or is exploding
                    default:
                        {
                            if (_pilot != null) {
                                // The pilot's requests are copied in, and extra revs are stepped
                                // from the current revs toward the throttle by the control model.
                                _turnToAngle = _pilot.TurnToAngle;
                                _shooting = _pilot.Shoot;
                                _shootingSecondary = _pilot.ShootSecondary;
                                _throttle = _pilot.Throttle;
                                _extraRevs = _aircraftCharacteristics.ControlModel.GetExtraRevs(_aircraftCharacteristics.ModifierExtraRevs, _extraRevs, _throttle);


                                // Evading manoeuvres
                                if ((_aircraftManeuver == AircraftManeuver.None) &&
                                     _pilot.Maneuver &&
                                     // Not too high or low
                                    (this.Position.Y <= _world.CeilingAltitudeY) && (this.Position.Y >= _world.FloorAltitudeY)) {
                                    // Quadrant 1 - 45 to 135 degrees
                                    if (this.Angle > 45f && this.Angle < 135f && this.Position.Z <= 19f) {
                                        // An evade starts only when no maneuver is active, the
                                        // pilot asks for one, and the altitude is within the
                                        // ceiling and floor. The heading quadrant picks the
                                        // direction, and Z bounds of 13 to 19 around the cruising
                                        // depth 16 gate it. At exactly 45, 135, 225 or 315 degrees
                                        // no quadrant matches, so no maneuver starts. Angle 90 at
                                        // Z 16 gives EvadeDown.
                                        this.BeginManeuver(AircraftManeuver.EvadeDown);
                                        _maneuver = new ManeuverDown(this, this.Angle, this.Rotation);
                                    }
                                    // Quadrant 2 - 135 to 225 degrees
                                    else if (this.Angle > 135f && this.Angle < 225f && this.Position.Z >= 13f && this.Position.Y >= _world.FloorAltitudeY) {
                                        // Heading between 135 and 225 degrees with Z at least 13.
                                        this.BeginManeuver(AircraftManeuver.EvadeRight);
                                        _maneuver = new ManeuverRight(this, this.Angle, this.Rotation);
                                    }
                                    // Quadrant 3 - 225 to 315 degrees
                                    else if (this.Angle > 225f && this.Angle < 315f && this.Position.Z >= 13f) {
                                        // Heading between 225 and 315 degrees with Z at least 13.
                                        this.BeginManeuver(AircraftManeuver.EvadeUp);
                                        _maneuver = new ManeuverUp(this, this.Angle, this.Rotation);
                                    }
                                    // Quadrant 4 - 315 to 45 degrees
                                    else if ((this.Angle > 315f || this.Angle < 45f) && this.Position.Z <= 19f && this.Position.Y <= _world.CeilingAltitudeY) {
                                        // Heading above 315 or below 45 degrees with Z at most 19.
                                        this.BeginManeuver(AircraftManeuver.EvadeLeft);
                                        _maneuver = new ManeuverLeft(this, this.Angle, this.Rotation);
                                    }
                                }
                            }

                            // The maneuver branch replaces heading steering entirely until the
                            // maneuver object reports a terminal phase.
                            switch (_aircraftManeuver) {
                                case AircraftManeuver.None:
                                    // Height limits
                                    if (this.Position.Y > _world.CeilingAltitudeY) {
                                        // Above the ceiling, the aircraft is forced to turn toward
                                        // 90. Below the floor, it turns toward 270. These override
                                        // the pilot's target for this frame.
                                        _turnToAngle = 90f;
                                    } else if (this.Position.Y < _world.FloorAltitudeY) {
                                        this.TurnToAngle = 270f;
                                    }

                                    // Angle is stepped toward _turnToAngle at the model's turn
                                    // rate.
                                    this.Angle = _aircraftCharacteristics.ControlModel.TryDirectionAngle(_aircraftCharacteristics.ModifierRotation, time, elapsedTime, this.Angle, _turnToAngle);

                                    // X and Z get the same mapped angle. Heading 270 gives (540 −
                                    // 270) % 360 = 270°, about 4.712 rad, and heading 0 gives
                                    // 180°.
                                    float zInRadians = MathHelper.ToRadians((540f - this.Angle) % 360f);
                                    float xInRadians = MathHelper.ToRadians((540f - this.Angle) % 360f);
                                    float yInRadians = 0f;

                                    this.Rotation.Y = yInRadians;
                                    this.Rotation.X = xInRadians;
                                    this.Rotation.Z = zInRadians;
                                    this.OrientationMatrix = this.CalcOrientationMatrix();
                                    this.Velocity = this.CalcOrientedVelocity(this.OrientationMatrix, _aircraftCharacteristics.ControlModel.GetSpeed(_aircraftCharacteristics.ModifierSpeed, _extraRevs));
                                    // Z is steered back to the cruising depth. At Z = 16.5, Z
                                    // velocity becomes −3.75. At Z = 15.9, it becomes +3.75. At Z
                                    // = 16.005, inside the ±0.01 band, velocity Z is zeroed and
                                    // Position.Z is snapped to 16.
                                    if (this.Position.Z > RECENTRE_POS_Z_HYSTERESIS + 16f) {
                                        this.Velocity = new Vector3(this.Velocity.X, this.Velocity.Y, -RECENTRE_SPEED_PER_SECOND.Z);
                                    } else if (this.Position.Z < 16f - RECENTRE_POS_Z_HYSTERESIS) {
                                        this.Velocity = new Vector3(this.Velocity.X, this.Velocity.Y, RECENTRE_SPEED_PER_SECOND.Z);
                                    } else {
                                        this.Velocity = new Vector3(this.Velocity.X, this.Velocity.Y, 0f);
                                        this.Position.Z = 16f;
                                    }

                                    break;

                                default:
                                    // The maneuver object owns rotation, heading and target
                                    // heading while it runs. The aircraft only rebuilds
                                    // orientation and velocity from them.
                                    _maneuver.Update(time, elapsedTime);
                                    this.Rotation = _maneuver.Rotation;
                                    this.Angle = _maneuver.Angle;
                                    _turnToAngle = _maneuver.TurnToAngle;
                                    this.OrientationMatrix = this.CalcOrientationMatrix();
                                    this.Velocity = this.CalcOrientedVelocity(this.OrientationMatrix, _aircraftCharacteristics.ControlModel.GetSpeed(_aircraftCharacteristics.ModifierSpeed, _extraRevs));

                                    // Phase None ends the maneuver and restores heading steering.
                                    // Crash or Explode drops the object and explodes the aircraft.
                                    // Any other phase keeps it running.
                                    _aircraftManeuverPhase = _maneuver.Phase;
                                    switch (_maneuver.Phase) {
                                        case AircraftManeuverPhase.None:
                                            EndManeuver();
                                            _maneuver = null;
                                            break;

                                        case AircraftManeuverPhase.Crash:
                                        case AircraftManeuverPhase.Explode:
                                            _maneuver = null;
                                            BeginExplode(_killer);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        }
                }

                // Update engine sound revs
                if (_engineLoopCue != null) {
                    // The cue receives revs scaled by 100.
                    _engineLoopCue.SetVariable("EngineRevs", _extraRevs * 100f);
                }

                // Update guns
                if (GunsEnabled) {
                    if (_shooting) {
                        // Heat rises at GunHeatRatePerSec and is capped at 1. At 0.5/s, a 0.1 s
                        // frame adds 0.05.
                        if (_gunTemperature < 1.0f) {
                            _gunTemperature += _aircraftCharacteristics.GunHeatRatePerSec * (float)elapsedTime.TotalSeconds;
                            if (_gunTemperature > 1.0f) {
                                _gunTemperature = 1.0f;
                            }
                        }
                        // Above 0.9 the guns stop and the overheating cue is tried. While the
                        // trigger stays held, heat can only rise, so firing resumes only after
                        // release lets it cool to 0.9 or below.
                        if (_gunTemperature > 0.9f) // So buggered, it's overheating and flaming
                        {
                            ShootSystem.Shoot = false;
                            StopShootingSoundCue(AudioStopOptions.AsAuthored);
                            TryStartGunOverheatingSoundCue();
                        } else {
                            // Start up guns again once they've cooled a little!
                            ShootSystem.Shoot = true;
                            // Firing starts the looping gun cue if it is not already playing and
                            // stops any overheating cue.
                            TryStartShootingSoundCue();
                            StopGunOverheatingSoundCue(AudioStopOptions.AsAuthored);
                        }
                    }
                    else {
                        // With the trigger released, heat falls at GunCooldownRatePerSec, is
                        // floored at 0, and both gun cues stop.
                        if (_gunTemperature > 0.0f) {
                            _gunTemperature -= _aircraftCharacteristics.GunCooldownRatePerSec * (float)elapsedTime.TotalSeconds;
                            if (_gunTemperature < 0.0f) {
                                _gunTemperature = 0.0f;
                            }
                        }
                        ShootSystem.Shoot = false;
                        StopShootingSoundCue(AudioStopOptions.AsAuthored);
                        StopGunOverheatingSoundCue(AudioStopOptions.AsAuthored);
                    }

                    // Update rockets
                    if (_shootingSecondary) {
                        // Rockets fire only while the pilot requests them and ammo remains. The
                        // OnFired handler spends the ammo.
                        if (SecondaryAmmo <= 0) {
                            ShootSecondarySystem.Shoot = false;
                        } else {
                            ShootSecondarySystem.Shoot = true;
                        }
                    }
                    else {
                        ShootSecondarySystem.Shoot = false;
                    }
                } else {
                    // With guns disabled, the primary system follows the shoot flag directly, with
                    // no heat or gun sound. Rockets stay off.
                    ShootSystem.Shoot = _shooting;
                    ShootSecondarySystem.Shoot = false;
                }
            }

            // Runs even while paused.
            base.Update(time, elapsedTime);

            float desat = 0f;
            if (_invulnerability > 0f) {
                // Math.Min keeps the countdown from going below 0. Desaturation is (1 − cos(inv ×
                // 20π)) / 2, which gives 10 flashes over the countdown. At inv 0.975 the result is
                // 0.5, and at inv 0.95 it is 1.
                _invulnerability -= Math.Min(_invulnerability, (float)elapsedTime.TotalSeconds / Constants.RespawnInvulnerabilitySeconds);
                desat = (float)Math.Cos(_invulnerability * Math.PI * 2 * 10);
                desat = -(desat - 1f) / 2f;
            }
            Desaturation = desat;

            // Ensure that Update never triggers changes in audio - only dynamics!
            if (!this.Paused) {
                // The distance is scaled, made non-negative and clamped. The cues read it through
                // the "Distance" variable.
                _playerSoundDistanceFromCamera = LegendsGame.PlayerManager.GetDistanceFromCameraForPlayers(this.Position);
                _playerSoundDistanceFromCamera = Math.Abs(SOUND_DISTANCE_MAPPING_SCALAR * _playerSoundDistanceFromCamera);
                _playerSoundDistanceFromCamera = Math.Min(_playerSoundDistanceFromCamera, XACT_VARIABLE_DISTANCE_MAX);

                // Every live cue gets the new distance. Cues stopped and nulled earlier in the
                // frame are skipped.
                if (_hitCues != null) {
                    _hitCues.SetVariable("Distance", _playerSoundDistanceFromCamera);
                }
                
                if (_gunOverheatingSoundCue != null) {
                    _gunOverheatingSoundCue.SetVariable("Distance", _playerSoundDistanceFromCamera);
                }
                
                if (_engineLoopCue != null) {
                    _engineLoopCue.SetVariable("Distance", _playerSoundDistanceFromCamera);
                }
                
                if (_shootingLoopCue != null) {
                    _shootingLoopCue.SetVariable("Distance", _playerSoundDistanceFromCamera);
                }
                
                if (_burningLoopCue != null) {
                    _burningLoopCue.SetVariable("Distance", _playerSoundDistanceFromCamera);
                }
            }

            // Seven debug lines, slots 1 to 7, show position, rotation in degrees, the four
            // world-matrix rows and the orientation axes.
            string str = String.Format("Aircraft \"{0}\"", Name);
            Debug.AppendAircraftMessage(this, 1, 10f, str + String.Format(" Position: {0}", Position));
            Debug.AppendAircraftMessage(this, 2, 10f, str + String.Format(" Rotation: ({0}, {1}, {2})", MathHelper.ToDegrees(Rotation.X), MathHelper.ToDegrees(Rotation.Y), MathHelper.ToDegrees(Rotation.Z)));
            Debug.AppendAircraftMessage(this, 3, 10f, str + String.Format(" WorldMatrix: ({0},{1},{2},{3})", WorldMatrix.M11, WorldMatrix.M12, WorldMatrix.M13, WorldMatrix.M14));
            Debug.AppendAircraftMessage(this, 4, 10f, str + String.Format(" WorldMatrix: ({0},{1},{2},{3})", WorldMatrix.M21, WorldMatrix.M22, WorldMatrix.M23, WorldMatrix.M24));
            Debug.AppendAircraftMessage(this, 5, 10f, str + String.Format(" WorldMatrix: ({0},{1},{2},{3})", WorldMatrix.M31, WorldMatrix.M32, WorldMatrix.M33, WorldMatrix.M34));
            Debug.AppendAircraftMessage(this, 6, 10f, str + String.Format(" WorldMatrix: ({0},{1},{2},{3})", WorldMatrix.M41, WorldMatrix.M42, WorldMatrix.M43, WorldMatrix.M44));
            Debug.AppendAircraftMessage(this, 7, 10f, str + String.Format(" OrientationMatrix: ({0},{1},{2})", OrientationMatrix.Right, OrientationMatrix.Up, OrientationMatrix.Backward));
        }

        // Reposition aircraft and make it slightly invulnerable
        public virtual void Respawn(Vector3 position, float heading, bool enableInvulnerability) {
            // Keeps particles and the current rocket count, apart from the top-up rule in the full
            // overload.
            this.Respawn(position, heading, false, false, enableInvulnerability);
        }

        // Reposition aircraft and make it slightly invulnerable
        public virtual void Respawn(Vector3 position, float heading, bool clearParticles, bool resetSecondaryAmmo, bool enableInvulnerability) {
            // Invulnerability either restarts from 1 or is cleared, so an earlier countdown never
            // carries over.
            if (enableInvulnerability) {
                _invulnerability = 1f;
            } else {
                _invulnerability = 0f;
            }
            _killer = null;
            Health = 1f;
            // The aircraft is made fully rendered and updated again, since BeginExplode hides the
            // shape.
            this.RenderUpdateBehavior = SceneItemRenderUpdateBehavior.RenderAllAndUpdateAll;
            this.Position = position;
            this.Angle = heading;
            _extraRevs = 0f;
            _gunTemperature = 0f;
            AircraftState = AircraftState.NormalFlight;
            AircraftManeuver = AircraftManeuver.None;
            IsAffectedByGravity = false;
            SmokeTrail.ParticlesPerSecond = 0f;
            this.ShootSystem.Shoot = false;
            this.ShootSecondarySystem.Shoot = false;

            // AI pilots get an award lerped between RocketAwardAmmo and RocketCapAI by team skill
            // and rounded by Convert.ToInt32. Skill 0.5 gives the midpoint, with ties rounded to
            // even. The AI is also reconfigured for that skill.
            int rocketAwardAmmo = Constants.RocketAwardAmmo;
            if (_pilot is AIPilot) {
                rocketAwardAmmo = Convert.ToInt32(MathHelper.Lerp((float)Constants.RocketAwardAmmo, (float)Constants.RocketCapAI, _world.TeamsList[this._team].AISkill));
                ((AIPilot)_pilot).ConfigureSkill(_world, _world.TeamsList[this._team].AISkill);
            }
            // Ammo is overwritten when a reset is requested or when ammo is below the award.
            // Otherwise a larger stock is kept.
            if (resetSecondaryAmmo || Constants.ResetRocketAmmoOnDeath || SecondaryAmmo < rocketAwardAmmo) {
                this.SecondaryAmmo = rocketAwardAmmo;
            }

            // The fireball emitter is turned off and the model shown, undoing the crash and
            // explosion settings.
            this.SetFireballParticlesStyle(FireballParticleSystemStyle.Fireball, 0f);
            this.Shape.Visible = true;

            explodingTimeCounter = 0f;
            TryStartEngineSoundCue();
            this.StopShootingSoundCue(AudioStopOptions.AsAuthored);
            this.StopBurningSoundCue(AudioStopOptions.AsAuthored);

            // Removes every Bullet from the world list. The index advances only when nothing was
            // removed, so adjacent bullets are not skipped.
            if (clearParticles) {
                this.ShootSystem.KillParticles();
                this.ShootSecondarySystem.KillParticles();
                for (int entityIndex = 0; entityIndex < _world.Entities.Count; ) {
                    Bullet bullet = _world.Entities[entityIndex] as Bullet;
                    if (bullet != null) {
                        _world.Entities.RemoveAt(entityIndex);
                    } else {
                        entityIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while Exploding. Lethal damage explodes the aircraft. Otherwise base damage is
        /// applied, an optional sound plays, and health chooses between crashing and smoke.
        /// </summary>
        public override void TakeDamage(float damage, IEntity attacker, bool allowSound) {
            if (this.AircraftState != AircraftState.Exploding) {
                bool lethal = this.TryTakeDamage(damage, attacker);
                if (lethal) {
                    if (this.AircraftState != AircraftState.Exploding) {
                        BeginExplode(attacker);
                    }
                }
                else {
                    base.TakeDamage(damage, attacker, allowSound);
                    if (allowSound) {
                        // With no attacker the crunch sound plays, and with an attacker the hit
                        // sound plays. Both play at the last computed distance.
                        if (attacker == null) {
                            this._hitCues.Play(SoundCues.Crunch, "Distance", this._playerSoundDistanceFromCamera);
                        } else {
                            this._hitCues.Play(SoundCues.Hit, "Distance", this._playerSoundDistanceFromCamera);
                        }
                    }
                    // Health below 0.33 starts crashing unless the aircraft is landed, already
                    // crashing or exploding.
                    if (Health < 0.33f) {
                        switch (this.AircraftState) {
                            // Don't start up smoke emissions on damage if I'm landed or done for already
                            case AircraftState.Landed:
                            case AircraftState.Crashing:
                            case AircraftState.Exploding:
                                break;

                            default:
                                BeginCrashing(false, attacker);
                                break;
                        }
                    } else {
                        switch (this.AircraftState) {
                            // Don't start up smoke emissions on damage if I'm done for already
                            case AircraftState.Crashing:
                            case AircraftState.Exploding:
                                break;

                            default:
                                // Smoke grows as health falls. At Health 0.66, the rate is Max +
                                // (Min − Max) × 0.66.
                                this.SmokeTrail.ParticlesPerSecond = MathHelper.Lerp(SmokeTrailParticleSystem.MaxParticlesPerSecond, SmokeTrailParticleSystem.MinParticlesPerSecond, Health);
                                break;
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Records the starting X rotation and Z position and puts the phase into LeadIn. The
        /// caller creates the matching maneuver object alongside it.
        /// </summary>
        public virtual void BeginManeuver(AircraftManeuver aircraftManeuver) {
            _aircraftManeuver = aircraftManeuver;
            _evadeStartRotation = this.Rotation.X;
            _evadeStartPositionZ = this.Position.Z;
            LeadInManeuver();
        }

        /// <summary>
        /// Each phase method below only sets the phase field.
        /// </summary>
        public virtual void LeadInManeuver() {
            _aircraftManeuverPhase = AircraftManeuverPhase.LeadIn;
        }

        public virtual void PerformManeuver() {
            _aircraftManeuverPhase = AircraftManeuverPhase.Perform;
        }

        public virtual void LeadOutManeuver() {
            _aircraftManeuverPhase = AircraftManeuverPhase.LeadOut;
        }

        public virtual void AbortManeuver() {
            _aircraftManeuverPhase = AircraftManeuverPhase.Abort;
        }

        /// <summary>
        /// Returns to heading steering. The target heading becomes the current heading, so the
        /// aircraft holds course.
        /// </summary>
        public virtual void EndManeuver() {
            _aircraftManeuver = AircraftManeuver.None;
            _aircraftManeuverPhase = AircraftManeuverPhase.None;
            _turnToAngle = Angle;
        }

        /// <summary>
        /// Picks a target attitude for each axis and starts the roll-in lerp from the current
        /// rotation.
        /// </summary>
        public virtual void BeginCrashing(bool isCollision, IEntity attacker) {
            _killer = attacker;

            this._aircraftState = AircraftState.Crashing;

            float x;
            // An X above 270° targets 450° instead of 90°, so the lerp moves forward. From 300°,
            // the move is 150° forward rather than 210° back. Z follows the same rule, and Y goes
            // to 360° or 0° depending on which half it is in.
            if (this.Rotation.X > MathHelper.ToRadians(270.0f)) {
                x = MathHelper.ToRadians(450f);
            }
            else {
                x = MathHelper.ToRadians(90f);
            }
            float y;
            if (this.Rotation.Y > MathHelper.ToRadians(180f)) {
                y = MathHelper.ToRadians(360f);
            }
            else {
                y = MathHelper.ToRadians(0f);
            }
            float z;
            if (this.Rotation.Z > MathHelper.ToRadians(270.0f)) {
                z = MathHelper.ToRadians(450f);
            }
            else {
                z = MathHelper.ToRadians(90f);
            }

            this._rotationLerpTarget = new Vector3(x, y, z);
            this._rotationLerpStart = this.Rotation;
            this._rotationLerpPosition = 0f;
            // The straight-line distance in radians between start and target rotation vectors is
            // what the Update lerp advances against.
            this._rotationLerpDistance = (this._rotationLerpTarget - this.Rotation).Length();
            this.AircraftManeuver = AircraftManeuver.None;
            this._aircraftManeuverPhase = AircraftManeuverPhase.None;

            // Resets the wobble so Update starts with the roll-in lerp.
            this._crashWobbleEngaged = false;
            this._crashWobbleTime = 0f;

            this.SmokeTrail.ParticlesPerSecond = 0f;
            this.ShootSystem.Shoot = false;
            this.ShootSecondarySystem.Shoot = false;
            // The smoke trail switches off, the fireball trail switches on at its maximum rate,
            // and weapons cease.
            this.SetFireballParticlesStyle(FireballParticleSystemStyle.Fireball, FireballTrailParticleSystem.MaxParticlesPerSecond);
            this.Shape.Visible = true;

            StopEngineSoundCue(AudioStopOptions.AsAuthored);
            this.StopShootingSoundCue(AudioStopOptions.AsAuthored);
            if (isCollision) {
                // A collision plays the bang variant. Either cue becomes the burning loop, which
                // is stopped on explode or respawn.
                _burningLoopCue = Sound.Play(SoundCues.FireStartBangAndBurn);
            }
            else {
                _burningLoopCue = Sound.Play(SoundCues.FireStartAndBurn);
            }
        }

        /// <summary>
        /// The model is hidden, the explosion particles shown and the counter reset. Update then
        /// calls Kill once EXPLODING_TIME passes.
        /// </summary>
        public virtual void BeginExplode(IEntity killer) {
            _killer = killer;

            this._aircraftState = AircraftState.Exploding;
            this.AircraftManeuver = AircraftManeuver.None;
            this._aircraftManeuverPhase = AircraftManeuverPhase.None;
            this.SmokeTrail.ParticlesPerSecond = 0f;
            this.ShootSystem.Shoot = false;
            this.ShootSecondarySystem.Shoot = false;
            this.SetFireballParticlesStyle(FireballParticleSystemStyle.Explosion, 0f);
            this.Shape.Visible = false;
            explodingTimeCounter = 0f;

            // The engine and gun cues stop immediately, while burning fades as authored.
            StopEngineSoundCue(AudioStopOptions.Immediate);
            this.StopShootingSoundCue(AudioStopOptions.Immediate);
            this.StopBurningSoundCue(AudioStopOptions.AsAuthored);
            Sound.PlayCue(SoundCues.ExplosionHollow);
        }

        private static Random random = new Random();

        /// <summary>
        /// The null check prevents duplicate loops. The Stop methods null the field, so the next
        /// call starts a fresh cue.
        /// </summary>
        protected virtual void TryStartEngineSoundCue() {
            if (_engineLoopCue == null) {
                _engineLoopCue = Sound.Play(_aircraftCharacteristics.EngineSoundCue);
            }
        }

        protected virtual void TryStartShootingSoundCue() {
            if (_shootingLoopCue == null) {
                try { 
                    // Any exception while starting leaves the field null, so the next firing frame
                    // tries again.
                    _shootingLoopCue = Sound.Play(_aircraftCharacteristics.GunSoundCue);
                } catch (Exception) {
                }
            }
        }

        protected virtual void TryStartGunOverheatingSoundCue() {
            if (_gunOverheatingSoundCue == null) {
                try { 
                    // NOTE: No gun overheating sound for current aircraft!
                    _gunOverheatingSoundCue = null;
                } catch (Exception) {
                }
            }
        }

        protected virtual void StopEngineSoundCue(AudioStopOptions audioStopOption) {
            // Stops the engine loop with the given option and clears the field, so
            // TryStartEngineSoundCue can start it again.
            if (_engineLoopCue != null) {
                _engineLoopCue.Stop(audioStopOption);
                _engineLoopCue = null;
            }
        }

        protected virtual void BeginHitSoundCue() {
        }

        protected virtual void StopShootingSoundCue(AudioStopOptions audioStopOption) {
            if (_shootingLoopCue != null) {
                _shootingLoopCue.Stop(audioStopOption);
                _shootingLoopCue = null;
            }
        }

        protected virtual void StopGunOverheatingSoundCue(AudioStopOptions audioStopOption) {
            if (_gunOverheatingSoundCue != null) {
                _gunOverheatingSoundCue.Stop(audioStopOption);
                _gunOverheatingSoundCue = null;
            }
        }

        protected virtual void StopBurningSoundCue(AudioStopOptions audioStopOption) {
            if (_burningLoopCue != null) {
                _burningLoopCue.Stop(audioStopOption);
                _burningLoopCue = null;
            }
        }

        /// <summary>
        /// Pauses only the cues that are playing. Resume acts only on paused cues, and neither
        /// touches the hit cues.
        /// </summary>
        public virtual void PauseSounds() {
            if ((_burningLoopCue != null) && _burningLoopCue.IsPlaying) {
                _burningLoopCue.Pause();
            }
            if ((_shootingLoopCue != null) && _shootingLoopCue.IsPlaying) {
                _shootingLoopCue.Pause();
            }
            if ((_gunOverheatingSoundCue != null) && _gunOverheatingSoundCue.IsPlaying) {
                _gunOverheatingSoundCue.Pause();
            }
            if ((_engineLoopCue != null) && _engineLoopCue.IsPlaying) {
                _engineLoopCue.Pause();
            }
        }

        public virtual void ResumeSounds() {
            if ((_burningLoopCue != null) && _burningLoopCue.IsPaused) {
                _burningLoopCue.Resume();
            }
            if ((_shootingLoopCue != null) && _shootingLoopCue.IsPaused) {
                _shootingLoopCue.Resume();
            }
            if ((_gunOverheatingSoundCue != null) && _gunOverheatingSoundCue.IsPaused) {
                _gunOverheatingSoundCue.Resume();
            }
            if ((_engineLoopCue != null) && _engineLoopCue.IsPaused) {
                _engineLoopCue.Resume();
            }
        }

        /// <summary>
        /// Stops all four looping cues as authored and clears their fields.
        /// </summary>
        public override void Silence() {
            StopBurningSoundCue(AudioStopOptions.AsAuthored);
            StopGunOverheatingSoundCue(AudioStopOptions.AsAuthored);
            StopShootingSoundCue(AudioStopOptions.AsAuthored);
            StopEngineSoundCue(AudioStopOptions.AsAuthored);
        }

        public override void Render() {
            base.Render();
        }

        public override void OnCreateDevice() {
            base.OnCreateDevice();
        } 

        protected override void Dispose(bool all) {
            // Each looping cue gets an immediate stop only if it is still live, and its field is
            // then cleared.
            if (_burningLoopCue != null) {
                if (!_burningLoopCue.IsDisposed && !_burningLoopCue.IsStopped && !_burningLoopCue.IsStopping) {
                    _burningLoopCue.Stop(AudioStopOptions.Immediate);
                }
                _burningLoopCue = null;
            }
            if (_shootingLoopCue != null) {
                if (!_shootingLoopCue.IsDisposed && !_shootingLoopCue.IsStopped && !_shootingLoopCue.IsStopping) {
                    _shootingLoopCue.Stop(AudioStopOptions.Immediate);
                }
                _shootingLoopCue = null;
            }
            if (_engineLoopCue != null) {
                if (!_engineLoopCue.IsDisposed && !_engineLoopCue.IsStopped && !_engineLoopCue.IsStopping) {
                    _engineLoopCue.Stop(AudioStopOptions.Immediate);
                }
                _engineLoopCue = null;
            }
            // The hit cue manager is stopped immediately and disposed.
            if (_hitCues != null) {
                _hitCues.Stop(AudioStopOptions.Immediate);
                _hitCues.Dispose();
                _hitCues = null;
            }
            if (_gunOverheatingSoundCue != null) {
                if (!_gunOverheatingSoundCue.IsDisposed && !_gunOverheatingSoundCue.IsStopped && !_gunOverheatingSoundCue.IsStopping) {
                    _gunOverheatingSoundCue.Stop(AudioStopOptions.Immediate);
                }
                _gunOverheatingSoundCue = null;
            }

            // The characteristics are disposed only on a full dispose.
            if (all) {
                if (_aircraftCharacteristics != null) {
                    _aircraftCharacteristics.Dispose();
                    _aircraftCharacteristics = null;
                }
            }
            base.Dispose(all);
        }
        #endregion
    }
}
