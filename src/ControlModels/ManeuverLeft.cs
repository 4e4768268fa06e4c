/*
 * Runs an aircraft maneuver as a phase machine. LeadIn turns the heading to 0, Perform adds four
 * timed rotation steps, LeadOut returns a heading of 180, and End clears the phase to None. The
 * constructor calls Begin, so a new instance starts in LeadIn, and the owner advances it by
 * calling Update each frame. LeadIn derives the X and Z rotation from the heading that the control
 * model returns. Perform then adds its steps onto whatever rotation LeadIn left.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Legends.Common;

namespace Legends.ControlModels
{
    public class ManeuverLeft : IManeuver
    {
        public ManeuverLeft(AircraftInGame aircraft, float angle, Vector3 rotation)
        {
            _aircraft = aircraft;
            _angle = angle;
            _rotation = rotation;

            Begin();
        }
        private AircraftInGame _aircraft;
        private AircraftManeuverPhase _aircraftManeuverPhase;
        private float _angle = 180;
        private float _performDurationSeconds = 4.0f; 
        private float _performLeadOutSeconds = 0.5f;
        /// <summary>
        /// Each phase vector, in radians for X, Y and Z, is added in full over its share of the
        /// perform time. Together the four add 180 degrees on X, 0 on Y and 180 on Z.
        /// </summary>
        private Vector3 _performRotationPhase1 =
                    new Vector3(MathHelper.ToRadians(-90.0f),
                                MathHelper.ToRadians(0.0f), 
                                MathHelper.ToRadians(0.0f));
        /// <summary>
        /// The four shares, 0.2, 0.3, 0.3 and 0.2, add up to 1, the full range of _performPosition.
        /// </summary>
        private float _performRotationPhase1DurationPercent = 0.20f;
        private Vector3 _performRotationPhase2 = 
                    new Vector3(MathHelper.ToRadians(90.0f),
                                MathHelper.ToRadians(-45.0f),
                                MathHelper.ToRadians(90.0f));
        private float _performRotationPhase2DurationPercent = 0.30f;
        private Vector3 _performRotationPhase3 =
                    new Vector3(MathHelper.ToRadians(90.0f),
                                MathHelper.ToRadians(45.0f), 
                                MathHelper.ToRadians(90.0f));
        private float _performRotationPhase3DurationPercent = 0.30f;
        private Vector3 _performRotationPhase4 =
                    new Vector3(MathHelper.ToRadians(90.0f),
                                MathHelper.ToRadians(0.0f),                                 
                                MathHelper.ToRadians(0.0f));
        private float _performRotationPhase4DurationPercent = 0.20f;
        private float _performPosition = 0; // 0 to 1 - percent of perform complete
        private Vector3 _rotation;
        private float _turnToAngle = 180.0f;
        private Vector3 _leadOutStartRotation;
        private Vector3 _leadOutTargetRotation;

        public float PerformDurationSeconds
        {
            get { return _performDurationSeconds; }
            set { _performDurationSeconds = value; }
        }
        public float TurnToAngle
        {
            get { return _turnToAngle; }
            set { _turnToAngle = value; }
        }
        public float Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        public Vector3 Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }
        public AircraftManeuverPhase Phase
        {
            get { return _aircraftManeuverPhase; }
            set { _aircraftManeuverPhase = value; }
        }
        public AircraftInGame Aircraft
        {
            get { return _aircraft; }
            set { _aircraft = value; }
        }
        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            float rotationZDesired = _rotation.Z;
            float rotationYDesired = _rotation.Y;
            float rotationXDesired = _rotation.X;
            float performPositionDelta = 0;

            switch (_aircraftManeuverPhase)
            {
                case AircraftManeuverPhase.LeadIn:
                    _turnToAngle = 0;

                    // The turn ends once the heading is exactly 0; Perform starts, and this frame
                    // leaves the rotation unchanged.
                    if (_angle == 0)
                    {
                        Perform();
                        break;
                    }

                    // The aircraft's control model returns the new heading from the current one,
                    // the target 0 and the rotation modifier.
                    _angle = _aircraft.AircraftCharacteristics.ControlModel.TryDirectionAngle(
                        _aircraft.AircraftCharacteristics.ModifierRotation, time, elapsedTime, _angle, _turnToAngle);

                    rotationYDesired = 0;
                    // Heading to rotation: (540 - angle) % 360 maps 180 to 0, 90 to 90 and 0 to
                    // 180 degrees, so X and Z both reach pi when the turn completes.
                    rotationXDesired = MathHelper.ToRadians((540.0f - _angle) % 360.0f);
                    rotationZDesired = MathHelper.ToRadians((540.0f - _angle) % 360.0f);

                    _rotation.Y = rotationYDesired;
                    _rotation.X = rotationXDesired;
                    _rotation.Z = rotationZDesired;
                    break;
                case AircraftManeuverPhase.Perform:
                case AircraftManeuverPhase.Abort:
                    // Abort runs the same timed sequence as Perform; it differs only in the phase
                    // value.
                    float performDurationSecondsAdjusted = _performDurationSeconds;

                    // Only a modifier above 1 shortens the sequence. Example: 4 s with a modifier
                    // of 2 becomes 2 s; a modifier of 1 or below keeps 4 s.
                    if (_aircraft.AircraftCharacteristics.ModifierRotation > 1.0f)
                        performDurationSecondsAdjusted = performDurationSecondsAdjusted / 
                            _aircraft.AircraftCharacteristics.ModifierRotation;

                    // Example: a 1/60 s frame over 4 s advances progress by about 0.0042.
                    performPositionDelta = (float)elapsedTime.TotalSeconds / performDurationSecondsAdjusted;
                    _performPosition = _performPosition + performPositionDelta;
                    _turnToAngle = 0;

                    // The completing frame adds no rotation. It builds a lead-out target from
                    // heading 180, which is 0 on every axis, and moves to LeadOut.
                    if (_performPosition >= 1.0f)
                    {
                        _performPosition = 0;

                        _leadOutStartRotation = _rotation;
                        _angle = 180;

                        rotationZDesired = MathHelper.ToRadians((540.0f - _angle) % 360.0f);
                        rotationXDesired = MathHelper.ToRadians((540.0f - _angle) % 360.0f);
                        rotationYDesired = 0;
                        _leadOutTargetRotation = new Vector3(rotationXDesired, rotationYDesired, rotationZDesired);

                        // Keeps each target axis within pi above the current value. Example: a
                        // current X of 5.5 rad against a target of 0 differs by -5.5, so the
                        // target becomes 2pi, about 6.28.
                        if (_leadOutTargetRotation.X - _rotation.X < -MathHelper.Pi)
                            _leadOutTargetRotation.X = _leadOutTargetRotation.X + MathHelper.TwoPi;
                        if (_leadOutTargetRotation.Y - _rotation.Y < -MathHelper.Pi)
                            _leadOutTargetRotation.Y = _leadOutTargetRotation.Y + MathHelper.TwoPi;
                        if (_leadOutTargetRotation.Z - _rotation.Z < -MathHelper.Pi)
                            _leadOutTargetRotation.Z = _leadOutTargetRotation.Z + MathHelper.TwoPi;

                        LeadOut();
                    }
                    else
                    {
                        // A frame's whole delta goes to the share in which progress ends, so a
                        // frame that crosses a boundary is scaled by the later share.
                        if (_performPosition <= _performRotationPhase1DurationPercent)
                        {
                            _rotation = _rotation + 
                                        _performRotationPhase1 * (performPositionDelta / _performRotationPhase1DurationPercent);
                        }
                        else if (_performPosition <= _performRotationPhase1DurationPercent + 
                                 _performRotationPhase2DurationPercent)
                        {
                            _rotation = _rotation + 
                                        _performRotationPhase2 * (performPositionDelta / _performRotationPhase2DurationPercent);
                        }
                        else if (_performPosition <= _performRotationPhase1DurationPercent + 
                                 _performRotationPhase2DurationPercent + 
                                 _performRotationPhase3DurationPercent)
                        {
                            _rotation = _rotation + 
                                        _performRotationPhase3 * (performPositionDelta / _performRotationPhase3DurationPercent);
                        }
                        else
                        {
                            _rotation = _rotation + 
                                        _performRotationPhase4 * (performPositionDelta / _performRotationPhase4DurationPercent);
                        }

                        _rotation = MathHelperExtended.FixRotationVector3(_rotation);
                    }
                    break;
                case AircraftManeuverPhase.LeadOut:
                    // LeadOut lasts one Update: heading and turn target are set to 180, and End
                    // clears the phase.
                    _turnToAngle = 180.0f;
                    _angle = 180.0f;
                    End();
                    break;
            }
        }
        /// <summary>
        /// Resets progress and enters LeadIn. The constructor calls this, so an override runs
        /// before a subclass's own constructor body.
        /// </summary>
        public virtual void Begin()
        {
            _performPosition = 0;
            LeadIn();
        }
        public virtual void LeadIn()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.LeadIn;
        }
        /// <summary>
        /// Resets progress so the four shares always start from the first.
        /// </summary>
        public virtual void Perform()
        {
            _performPosition = 0;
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
        /// <summary>
        /// No case in Update matches phase None, so later Updates leave heading and rotation alone;
        /// TurnToAngle takes the current angle.
        /// </summary>
        public virtual void End()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.None;
            _turnToAngle = Angle;
        }
    }
}
