using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Legends.Common;

namespace Legends
{
    public class AIPilot : IPilot
    {
        #region Constants

        public const float PROXIMITY_RANGE = 30f;
        public const float TARGET_RANGE = 300f;

        public const float FORWARD_CONE_ANGLE = AircraftInGame.FORWARD_CONE_ANGLE;
        public const float REAR_CONE_ANGLE = AircraftInGame.REAR_CONE_ANGLE;
        public const float ABOVE_CONE_ANGLE = AircraftInGame.ABOVE_CONE_ANGLE;
        public const float BELOW_CONE_ANGLE = AircraftInGame.BELOW_CONE_ANGLE;
        #endregion

        #region Fields

        private float _secondaryShotChance = 0.993f;
        private float _throttleEvade = 0.75f;

        private bool _changeView;
        private bool _zoomOutFull;
        private Vector2 _freeLookDirection;

        private bool _maneuver;
        private bool _shoot;
        private bool _shootSecondary;
        private float _throttle;
        private int _timeToNextDirectionChange = RandomHelper.GetRandomInt(100, 500);
        private double _timeOfLastDirectionChange;
        private float _turnToAngle;

        #endregion
        #region Initialisation
        /// <summary>
        /// skill is the lerp weight: 0 gives the novice values and 1 gives the skilled values from
        /// World.
        /// </summary>
        public void ConfigureSkill(World world, float skill)
        {
            _secondaryShotChance = MathHelper.Lerp(world.AISecondaryShotChanceNovice, world.AISecondaryShotChanceSkilled, skill);
            _throttleEvade = MathHelper.Lerp(world.AIThrottleEvadeNovice, world.AIThrottleEvadeSkilled, skill);
        }
        #endregion
        #region Properties

        /// <summary>
        /// Shared by every AI pilot; changing it affects all of them at once.
        /// </summary>
        public static float AvoidAircraftCollisionDontManeuverChance = 0.5f;

        public static float AvoidBulletHitDontManeuverChance = 0.5f;

        public static float EvadeThrottleMaxRangeScaleThreatBehind = 1.25f;

        public static float FullThrottleMaxRangeScaleThreatFront = 0.95f;

        public float TurnToAngle
        {
            get { return _turnToAngle; }
            set { _turnToAngle = value; }
        }
        
        public bool Shoot
        {
            get { return _shoot; }
            set { _shoot = value; }
        }
        
        public bool ShootSecondary
        {
            get { return _shootSecondary; }
            set { _shootSecondary = value; }
        }

        public bool Maneuver
        {
            get { return _maneuver; }
            set { _maneuver = value; }
        }

        public bool ChangeView
        {
            get { return _changeView; }
            set { _changeView = value; }
        }

        public bool ZoomOutFull
        {
            get { return _zoomOutFull; }
            set { _zoomOutFull = value; }
        }

        public Vector2 FreeLookDirection
        {
            get { return _freeLookDirection; }
            set { _freeLookDirection = value; }
        }

        public float Throttle
        {
            get { return _throttle; }
            set { _throttle = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Runs once per frame. Every output is cleared first, so a frame with no threat leaves the
        /// pilot not shooting, not maneuvering and at zero throttle, with the previous turn angle
        /// kept.
        /// </summary>
        public void Update(TimeSpan time, TimeSpan elapsedTime, AircraftInGame aircraft)
        {
            // Reset instructions
            _changeView = false;
            _zoomOutFull = false;
            _freeLookDirection = Vector2.Zero;

            // Measured from the last heading change; compared against
            // _timeToNextDirectionChange in milliseconds to decide whether a new heading may be
            // chosen this frame.
            double millisecondsSinceDirectionChange = time.TotalMilliseconds - _timeOfLastDirectionChange;

            _shoot = false;
            _shootSecondary = false;
            _maneuver = false;
            _throttle = 0f;

            ThreatInfo highestThreat = aircraft.Threats.GetHighestThreat();
            // With no threat nothing below runs, including the 0 to 360 wrap, so _turnToAngle
            // stays as it was.
            if (highestThreat == null) return;

            float threatRange = highestThreat.Range;

            AircraftInGame enemyAircraft = null;
            if (highestThreat.Entity is AircraftInGame)
            {
                enemyAircraft = highestThreat.Entity as AircraftInGame;
            }

            // Offset in degrees added to the current heading. It stays 0 for zones a switch does
            // not list, so those zones keep the current heading.
            float turnOffset = 0f;
            switch (highestThreat.Type)
            {
                #region Proximity
                case ThreatTypes.Proximity:

                    // Threat is about to collide with me...

                    if (highestThreat.ProximityDamage < 0.5f)
                    {
                        #region Damaging

                        // ...and the proximity threat curently doesn't frighten me.

                        if (millisecondsSinceDirectionChange > _timeToNextDirectionChange)
                        {
                            // It is time to change directions.

                            switch (highestThreat.Zone)
                            {
                                case ThreatZones.BehindAndAbove:
                                    turnOffset = RandomHelper.GetRandomFloat(30f, 45f);
                                    break;

                                case ThreatZones.Behind:
                                    // Turn to one side, at random.

                                    turnOffset = RandomHelper.GetRandomFloat(45f, 90f);

                                    if (RandomHelper.GetRandomFloat(0f, 1f) > 0.5f)
                                    {
                                        turnOffset = -turnOffset;
                                    }
                                    break;

                                case ThreatZones.BehindAndBelow:
                                    turnOffset = -RandomHelper.GetRandomFloat(30f, 45f);
                                    break;

                                case ThreatZones.FrontAndAbove:
                                    turnOffset = RandomHelper.GetRandomFloat(10f, 45f);
                                    break;

                                case ThreatZones.Front:
                                    // Turn to one side, at random.

                                    turnOffset = RandomHelper.GetRandomFloat(90f, 135f);

                                    if (RandomHelper.GetRandomFloat(0f, 1f) > 0.5f)
                                    {
                                        turnOffset = -turnOffset;
                                    }
                                    break;

                                case ThreatZones.FrontAndBelow:
                                    turnOffset = -RandomHelper.GetRandomFloat(10f, 45f);
                                    break;
                            }

                            // Aircraft that are damaged fly more erratically.

                            turnOffset = turnOffset * MathHelper.Clamp(aircraft.Health, 0.5f, 1f);

                            this._turnToAngle = aircraft.Angle + turnOffset;

                            _timeOfLastDirectionChange = time.TotalMilliseconds;

                            this._timeToNextDirectionChange = GetTimeToNextDirectionChange(500, 1000, aircraft.AircraftCharacteristics.ModifierSpeed);
                        }

                        #endregion
                    }
                    else
                    {
                        #region Deadly

                        if (millisecondsSinceDirectionChange > _timeToNextDirectionChange)
                        {
                            // Brave only when the threat is an aircraft from another team.
                            // Proximity to a teammate or a non-aircraft always gives the flee or
                            // maneuver branch.
                            bool currentlyFeelingBrave = (enemyAircraft != null && enemyAircraft.Team != aircraft.Team);

                            if (currentlyFeelingBrave == false)
                            {
                                // Turn directly away from the threat (180 degrees differential).

                                // Aircraft are not always evasive...sometimes they maneuver instead.
                                if (RandomHelper.GetRandomFloat(0f,1f) > AvoidAircraftCollisionDontManeuverChance)
                                {
                                    this._turnToAngle = aircraft.Angle + 180f;

                                    _timeOfLastDirectionChange = time.TotalMilliseconds;

                                    // One second until next direction change.
                                    this._timeToNextDirectionChange = 1000;
                                }
                                else
                                {
                                    this._maneuver = true;
                                    _timeToNextDirectionChange = 0;
                                }
                            }
                            else
                            {
                                // Calculate the angle between...

                                // the aircraft from the view of the threat.
                                Vector3 threatPositionFuture = highestThreat.Entity.WorldPosition + highestThreat.Entity.Velocity;
                                // Aims at where the threat will be after one step of its velocity.
                                // Z is zeroed so the bearing is taken in the horizontal plane
                                // only.
                                Vector3 differenceVector = threatPositionFuture - aircraft.WorldPosition;
                                differenceVector.Z = 0f;
                                float threatdeg = MathHelperExtended.DegreesFromVector(differenceVector);

                                // and the current heading of the aircraft.

                                switch (highestThreat.Zone)
                                {
                                    case ThreatZones.FrontAndAbove:

                                        // The threat is front and above me.

                                        turnOffset = threatdeg - aircraft.Angle;
                                        this._turnToAngle = aircraft.Angle + turnOffset;

                                        // A wait of 0 lets the heading be re-aimed on every frame
                                        // while the threat stays in front.
                                        _timeToNextDirectionChange = 0;

                                        // Throttle goes to full only beyond 95% of this aircraft's
                                        // own gun range. Inside that distance throttle stays at 0,
                                        // letting the target close.
                                        if (threatRange > aircraft.ShootSystem.MaxRange * FullThrottleMaxRangeScaleThreatFront)
                                        {
                                            // The threat is beyond range...full throttle.

                                            _throttle = 1f;
                                        }
                                        break;

                                    case ThreatZones.Front:

                                        // Collision at the current heading is imminent.

                                        turnOffset = threatdeg - aircraft.Angle;
                                        this._turnToAngle = aircraft.Angle + turnOffset;

                                        // Start turning away from the threat, right away.

                                        _timeToNextDirectionChange = 0;

                                        if (threatRange > aircraft.ShootSystem.MaxRange * FullThrottleMaxRangeScaleThreatFront)
                                        {
                                            // The threat is beyond range...full throttle.

                                            _shoot = false;
                                            _maneuver = false;
                                            _throttle = 1f;
                                        }
                                        else
                                        {
                                            _throttle = 0f;

                                            // Shoot unless the gun is running hot.
                                             _shoot = aircraft.GunTemperature < 0.9f || RandomHelper.GetRandomFloat(0f, 1f) >= aircraft.GunTemperature;

                                            // If the enemy aircraft is not doing loops, I might as well shoot them down.
                                            if (enemyAircraft != null && enemyAircraft.AircraftState == AircraftState.NormalFlight && aircraft.SecondaryAmmo > 0)
                                            {
                                                // Chance to use the secondary weapon.
                                                _shootSecondary = RandomHelper.GetRandomFloat(0f, 1f) >= _secondaryShotChance;

                                                if (_shootSecondary)
                                                {
                                                    // To make sure a single shot goes out at a time.
                                                    _shoot = false;
                                                }
                                            }
                                        }
                                        break;

                                    case ThreatZones.FrontAndBelow:

                                        // The threat is front and below me.

                                        turnOffset = threatdeg - aircraft.Angle;
                                        this._turnToAngle = aircraft.Angle + turnOffset;

                                        _timeToNextDirectionChange = 0;

                                        if (threatRange > aircraft.ShootSystem.MaxRange * FullThrottleMaxRangeScaleThreatFront)
                                        {
                                            // The threat is beyond range...full throttle.

                                            _throttle = 1f;
                                        }
                                        break;

                                    default:

                                        // Collision at the current heading is NOT imminent.
                                        // The threat is outside of my direct forward cone.

                                        if (RandomHelper.GetRandomFloat(0f, 1f) > AvoidAircraftCollisionDontManeuverChance)
                                        {
                                            this._turnToAngle = aircraft.Angle + 180f;

                                            _timeOfLastDirectionChange = time.TotalMilliseconds;

                                            // One second until next direction change.
                                            this._timeToNextDirectionChange = 1000;
                                        }
                                        else
                                        {
                                            this._maneuver = true;
                                            _timeToNextDirectionChange = 0;
                                        }
                                        break;
                                }
                            }
                        }
                        #endregion
                    }
                    break;
                #endregion
                #region Enemy
                case ThreatTypes.Enemy:

                    // Threat is a real, live enemy who is attempting to get on our tail.

                    if (millisecondsSinceDirectionChange > this._timeToNextDirectionChange)
                    {
                        // Calculate the angle between...

                        // the aircraft from the view of the threat.
                        Vector3 threatPositionFuture = highestThreat.Entity.WorldPosition + highestThreat.Entity.Velocity;
                        Vector3 differenceVector = threatPositionFuture - aircraft.WorldPosition;
                        differenceVector.Z = 0f;
                        float threatdeg = MathHelperExtended.DegreesFromVector(differenceVector);

                        // and the current heading of the aircraft.

                        switch (highestThreat.Zone)
                        {
                            case ThreatZones.BehindAndAbove:

                                // The threat is behind me and above, let's turn away from it.

                                turnOffset = -RandomHelper.GetRandomFloat(30f, 45f);
                                this._timeToNextDirectionChange = GetTimeToNextDirectionChange(500, 1000, aircraft.AircraftCharacteristics.ModifierSpeed);

                                // If I am within the enemy's range, it's best to run fast.

                                if (enemyAircraft != null && threatRange < enemyAircraft.ShootSystem.MaxRange * EvadeThrottleMaxRangeScaleThreatBehind)
                                {
                                    // _throttleEvade is used only for threats above or below
                                    // behind. A threat directly behind gets full throttle instead.
                                    _throttle = _throttleEvade;
                                }
                                break;

                            case ThreatZones.Behind:

                                // The threat is behind me, let's turn away from it.

                                turnOffset = RandomHelper.GetRandomFloat(135f, 180f);
                                if (RandomHelper.GetRandomFloat(0f, 1f) > 0.5f)
                                {
                                    turnOffset = -turnOffset;
                                }

                                _throttle = 0f;

                                if (enemyAircraft != null && threatRange < enemyAircraft.ShootSystem.MaxRange * EvadeThrottleMaxRangeScaleThreatBehind)
                                {
                                    // The threat is in range, full throttle.
                                    _throttle = 1f;
                                }

                                this._timeToNextDirectionChange = GetTimeToNextDirectionChange(500, 1250, aircraft.AircraftCharacteristics.ModifierSpeed);
                                break;

                            case ThreatZones.BehindAndBelow:

                                // The threat is behind and below, head up away from it, randomly.

                                turnOffset = RandomHelper.GetRandomFloat(30f, 45f);
                                this._timeToNextDirectionChange = GetTimeToNextDirectionChange(500, 1000, aircraft.AircraftCharacteristics.ModifierSpeed);

                                // If I am within the enemy's range, it's best to run fast.

                                if (enemyAircraft != null && threatRange < enemyAircraft.ShootSystem.MaxRange * EvadeThrottleMaxRangeScaleThreatBehind)
                                {
                                    _throttle = _throttleEvade;
                                }
                                break;

                            case ThreatZones.FrontAndAbove:

                                // The threat is front and above me, turn directly at it.

                                turnOffset = threatdeg - aircraft.Angle;

                                this._timeToNextDirectionChange = 0;

                                if (threatRange > aircraft.ShootSystem.MaxRange * FullThrottleMaxRangeScaleThreatFront)
                                {
                                    // The threat is beyond range...full throttle.

                                    _throttle = 1f;
                                }
                                break;

                            case ThreatZones.Front:

                                // The threat is front, shoot at it.
                                turnOffset = threatdeg - aircraft.Angle;

                                this._timeToNextDirectionChange = 0;

                                if (threatRange > aircraft.ShootSystem.MaxRange * FullThrottleMaxRangeScaleThreatFront)
                                {
                                    // The threat is beyond range...full throttle.

                                    _shoot = false;
                                    _maneuver = false;
                                    _throttle = 1f;
                                }
                                else
                                {
                                    _throttle = 0f;
                                    this._shoot = aircraft.GunTemperature < 0.9f || RandomHelper.GetRandomFloat(0f, 1f) >= aircraft.GunTemperature;

                                    // If the enemy aircraft is not doing loops, I might as well shoot them down.
                                    if (enemyAircraft != null && enemyAircraft.AircraftState == AircraftState.NormalFlight && aircraft.SecondaryAmmo > 0)
                                    {
                                        // Chance to use the secondary weapon.
                                        _shootSecondary = RandomHelper.GetRandomFloat(0f, 1f) >= _secondaryShotChance;

                                        if (_shootSecondary)
                                        {
                                            // To make sure a single shot goes out at a time.
                                            _shoot = false;
                                        }
                                    }
                                }
                                break;

                            case ThreatZones.FrontAndBelow:

                                // The threat is front below me, turn directly at it.

                                turnOffset = threatdeg - aircraft.Angle;

                                this._timeToNextDirectionChange = 0;

                                if (threatRange > aircraft.ShootSystem.MaxRange * FullThrottleMaxRangeScaleThreatFront)
                                {
                                    // The threat is beyond range...full throttle.

                                    _throttle = 1f;
                                }
                                break;

                            case ThreatZones.Above:

                                // The threat is above, fly away.

                                turnOffset = RandomHelper.GetRandomFloat(45f, 90f);
                                this._timeToNextDirectionChange = GetTimeToNextDirectionChange(500, 1000, aircraft.AircraftCharacteristics.ModifierSpeed);

                                _throttle = 0f;
                                break;

                            case ThreatZones.Below:

                                // The threat is below, fly away.

                                turnOffset = -RandomHelper.GetRandomFloat(45f, 90f);
                                this._timeToNextDirectionChange = GetTimeToNextDirectionChange(500, 1000, aircraft.AircraftCharacteristics.ModifierSpeed);

                                _throttle = 0f;
                                break;
                        }

                        // Applied to every enemy zone, including those with an offset of 0, which
                        // resets the heading and the timer.
                        this._turnToAngle = aircraft.Angle + turnOffset;

                        _timeOfLastDirectionChange = time.TotalMilliseconds;
                    }
                    break;
                #endregion
            }

            // One wrap step is enough because the offsets stay within ±180 degrees of an angle
            // already in 0 to 360. For example, 350 + 45 gives 395, which becomes 35.
            if (this._turnToAngle >= 360f)
            {
                this._turnToAngle -= 360f;
            }
            else if (this._turnToAngle < 0f)
            {
                this._turnToAngle = 360f + this._turnToAngle;
            }
        }

        /// <summary>
        /// To increase movement velocity of AIs, a faster time is assigned based upon the speed multiplier.
        /// This "changes directions sooner" making the AIs appear more dynamic.
        /// </summary>
        /// <see cref="GetTimeToNextDirectionChange(int, int, float)"/>
        private int GetTimeToNextDirectionChange(int minTime, int maxTime)
        {
            return GetTimeToNextDirectionChange(minTime, maxTime, 1.0f);
        }
        private int GetTimeToNextDirectionChange(int minTime, int maxTime, float modifier)
        {
            int randomChoice = RandomHelper.GetRandomInt(minTime, maxTime);

            // A higher speed modifier gives a shorter wait. For example, a roll of 800 ms with
            // modifier 2 gives 400 ms. A modifier of 0 would divide by zero.
            int faster = (int)(randomChoice / (modifier));

            return faster;
        }
        #endregion
    }
}
