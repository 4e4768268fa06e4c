/*
 * Drives a timed right-turn maneuver through a phase state machine: LeadIn, then Perform or Abort,
 * then LeadOut, then None. The constructor calls Begin, so the maneuver is already in LeadIn, and
 * Update must then be called every frame with the game time. LeadIn steers the heading angle
 * toward 180 through the aircraft's control model. Perform moves a 0 to 1 position over a duration
 * scaled by the aircraft's rotation modifier and adds four rotation deltas in turn. When the
 * position reaches 1 the phase switches to LeadOut, and the next Update resets the angle to 0 and
 * ends the maneuver.
 */
using System;
using Microsoft.Xna.Framework;
using Legends.Common;

namespace Legends.ControlModels
{
    public class ManeuverRight : IManeuver
    {
        AircraftInGame _aircraft;
        /// <summary>
        /// Heading angle in degrees. LeadIn moves it toward 180, and LeadOut sets it to 0.
        /// </summary>
        float _angle = 180f;
        Vector3 _rotation;
        AircraftManeuverPhase _aircraftManeuverPhase;
        float _turnToAngle = 180f;

        /// <summary>
        /// Base length of the Perform phase. Rotation modifiers above 1 shorten it.
        /// </summary>
        float _performDurationSeconds = 4f;
        float _performLeadOutSeconds = 0.5f;

        /// <summary>
        /// Each phase vector is the total X, Y, Z rotation in radians added over its share of
        /// Perform. The four shares are 0.2, 0.3, 0.3 and 0.2, which sum to 1, so together they
        /// cover the whole 0 to 1 position.
        /// </summary>
        Vector3 _performRotationPhase1 = new Vector3
        (
            MathHelper.ToRadians(-90), 
            MathHelper.ToRadians(0),
            MathHelper.ToRadians(0)
        );
        float _performRotationPhase1DurationPercent = 0.2f;

        Vector3 _performRotationPhase2 = new Vector3
        (
            MathHelper.ToRadians(-90),
            MathHelper.ToRadians(45),
            MathHelper.ToRadians(90)
        );
        float _performRotationPhase2DurationPercent = 0.3f;

        Vector3 _performRotationPhase3 = new Vector3
        (
            MathHelper.ToRadians(-90),
            MathHelper.ToRadians(-45),
            MathHelper.ToRadians(90)
        );
        float _performRotationPhase3DurationPercent = 0.3f;

        Vector3 _performRotationPhase4 = new Vector3
        (
            MathHelper.ToRadians(90),
            MathHelper.ToRadians(0),
            MathHelper.ToRadians(0)
        );
        float _performRotationPhase4DurationPercent = 0.2f;


        Vector3 _leadOutStartRotation;
        Vector3 _leadOutTargetRotation;
        /// <summary>
        /// Progress through Perform as a fraction from 0 to 1. Begin, Perform and the end of
        /// Perform reset it to 0.
        /// </summary>
        float _performPosition;

        /// <summary>
        /// Begin runs here, so a new maneuver already stands in LeadIn and needs no separate start
        /// call.
        /// </summary>
        public ManeuverRight(AircraftInGame aircraft, float angle, Vector3 rotation)
        {
            _aircraft = aircraft;
            _angle = angle;
            _rotation = rotation;
            this.Begin();
        }

        public float PerformDurationSeconds
        {
            get
            {
                return _performDurationSeconds;
            }
            set
            {
                _performDurationSeconds = value;
            }
        }

        public float TurnToAngle
        {
            get
            {
                return _turnToAngle;
            }
            set
            {
                _turnToAngle = value;
            }
        }

        public float Angle
        {
            get
            {
                return _angle;
            }
            set
            {
                _angle = value;
            }
        }

        public Vector3 Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                _rotation = value;
            }
        }

        public AircraftManeuverPhase Phase
        {
            get
            {
                return _aircraftManeuverPhase;
            }
            set
            {
                _aircraftManeuverPhase = value;
            }
        }

        public AircraftInGame Aircraft
        {
            get
            {
                return _aircraft;
            }
            set
            {
                _aircraft = value;
            }
        }

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            //
            // Phase specific operatings
            //
            const float twoPi = MathHelper.Pi * 2f;
            float performPositionDelta;
            // Local copies of the rotation components: s is Z, h is Y and p is X.
            float s = _rotation.Z;
            float h = _rotation.Y;
            float p = _rotation.X;
            switch (_aircraftManeuverPhase)
            {
                case AircraftManeuverPhase.None:
                    // Once End has run, Update does nothing until Begin is called again.
                    return;

                case AircraftManeuverPhase.LeadIn:
                    _turnToAngle = 180f;
                    // The switch to Perform needs an exact match with 180. The frame in which the
                    // control model reaches 180 only stores the angle, and Perform starts on the
                    // following Update.
                    if (_angle == 180f)
                    {
                        this.Perform();
                    }
                    else
                    {
                        _angle = _aircraft.AircraftCharacteristics.ControlModel.TryDirectionAngle
                                (
                                    _aircraft.AircraftCharacteristics.ModifierRotation,
                                    time, 
                                    elapsedTime,
                                    _angle, 
                                    _turnToAngle
                                );

                        // Maps the heading to a rotation. An angle of 90 gives (540 - 90) % 360 =
                        // 90 degrees, an angle of 180 gives 0, and an angle of 0 gives 180. X and
                        // Z get the same value, and Y is zeroed.
                        s = MathHelper.ToRadians((540f - _angle) % 360f);
                        p = MathHelper.ToRadians((540f - _angle) % 360f);
                        h = 0f;

                        _rotation.Y = h;
                        _rotation.X = p;
                        _rotation.Z = s;
                    }
                    break;

                case AircraftManeuverPhase.Perform:
                // Abort shares this branch, so an aborted maneuver still runs the remaining turn
                // and lead-out in the same way as Perform.
                case AircraftManeuverPhase.Abort:
                    //
                    // Increment and truncate
                    //
                    float modifiedDuration = _performDurationSeconds;
                    // Only modifiers above 1 change the duration. For example, a modifier of 2
                    // makes it 2 seconds, so a 1/60 second frame advances the position by 1/120.
                    if (_aircraft.AircraftCharacteristics.ModifierRotation > 1f)
                    {
                        modifiedDuration = modifiedDuration / _aircraft.AircraftCharacteristics.ModifierRotation;
                    }
                    performPositionDelta = (float)elapsedTime.TotalSeconds / modifiedDuration;

                    _performPosition += performPositionDelta;
                    _turnToAngle = 0f;

                    // At the end of Perform the angle drops to 0. By the formula above, that makes
                    // the lead-out target X and Z equal to pi, with Y at 0.
                    if (_performPosition >= 1f)
                    {
                        _performPosition = 0f;
                        _leadOutStartRotation = _rotation;
                        _angle = 0f;
                        s = MathHelper.ToRadians((540f - _angle) % 360f);
                        p = MathHelper.ToRadians((540f - _angle) % 360f);
                        h = 0f;
                        _leadOutTargetRotation = new Vector3(p, h, s);

                        // If the target is more than pi above the current value, subtracting 2 pi
                        // makes the difference the shorter way round. For example, a current X of
                        // -0.5 against a target of pi differs by about 3.64, so the target becomes
                        // -pi.
                        if ((_leadOutTargetRotation.X - _rotation.X) > MathHelper.Pi)
                        {
                            _leadOutTargetRotation.X = _leadOutTargetRotation.X - twoPi;
                        }
                        if ((_leadOutTargetRotation.Y - _rotation.Y) > MathHelper.Pi)
                        {
                            _leadOutTargetRotation.Y = _leadOutTargetRotation.Y - twoPi;
                        }
                        if ((_leadOutTargetRotation.Z - _rotation.Z) > MathHelper.Pi)
                        {
                            _leadOutTargetRotation.Z = _leadOutTargetRotation.Z - twoPi;
                        }
                        this.LeadOut();
                    }
                    else
                    {
                        //
                        // Perform turn actions here
                        //
                        if (_performPosition <= _performRotationPhase1DurationPercent)
                        {
                            _rotation = _rotation + (_performRotationPhase1 * performPositionDelta / _performRotationPhase1DurationPercent);
                        }
                        else if (_performPosition <= _performRotationPhase1DurationPercent + _performRotationPhase2DurationPercent)
                        {
                            _rotation = _rotation + (_performRotationPhase2 * performPositionDelta / _performRotationPhase2DurationPercent);
                        }
                        else if (_performPosition <= _performRotationPhase1DurationPercent + _performRotationPhase2DurationPercent + _performRotationPhase3DurationPercent)
                        {
                            _rotation = _rotation + (_performRotationPhase3 * performPositionDelta / _performRotationPhase3DurationPercent);
                        }
                        else
                        {
                            _rotation = _rotation + (_performRotationPhase4 * performPositionDelta / _performRotationPhase4DurationPercent);
                        }

                        _rotation = MathHelperExtended.FixRotationVector3(_rotation);
                    }

                    break;

                case AircraftManeuverPhase.LeadOut:
                    // LeadOut lasts a single Update, after which End returns the maneuver to None.
                    _turnToAngle = 0f;
                    _angle = 0f;
                    this.End();
                    break;
            }

        }

        public virtual void Begin()
        {
            _performPosition = 0f;
            this.LeadIn();
        }

        public virtual void LeadIn()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.LeadIn;
        }

        public virtual void Perform()
        {
            // Resetting the position here makes every entry into Perform start from 0.
            _performPosition = 0f;
            _aircraftManeuverPhase = AircraftManeuverPhase.Perform;
        }

        public virtual void LeadOut()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.LeadOut;
        }

        public virtual void Abort()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.Abort;
        }

        public virtual void End()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.None;
            // After LeadOut this copies an Angle of 0 into TurnToAngle.
            _turnToAngle = this.Angle;
        }
    }
}
