/*
 * Runs a staged maneuver that steers an aircraft's heading angle toward fixed targets and writes
 * the matching yaw, pitch and roll into a rotation vector. The constructor starts it in LeadIn.
 * During LeadIn each Update moves the angle toward 270 through the aircraft control model's
 * TryDirectionAngle. Once the angle equals 270 exactly, the phase changes to Perform, which turns
 * toward 90 with pitch held at 90 degrees. Abort behaves like Perform. Reaching 90 moves to
 * LeadOut, and the next Update ends the maneuver in phase None. Callers read Rotation after each
 * Update; it holds radians as X = yaw, Y = pitch, Z = roll.
 */
using System;
using Microsoft.Xna.Framework;
using Legends.Common;

namespace Legends.ControlModels
{
    public class ManeuverUp : IManeuver
    {
        AircraftInGame _aircraft;
        AircraftManeuverPhase _aircraftManeuverPhase;

        /// <summary>
        /// This 180 is only a default, because the constructor overwrites _angle; _turnToAngle
        /// keeps 180 until the first Update.
        /// </summary>
        float _angle = 180f;
        float _turnToAngle = 180f;
        Vector3 _rotation;

        public ManeuverUp(AircraftInGame aircraft, float angle, Vector3 rotation)
        {
            _aircraft = aircraft;
            _angle = angle;
            _rotation = rotation;
            Begin();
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
            // The rotation vector is unpacked as Z roll, Y pitch and X yaw, and it is written back
            // with the same layout.
            float roll = _rotation.Z;
            float pitch = _rotation.Y;
            float yaw = _rotation.X;
            

            switch(_aircraftManeuverPhase)
            {                
                case AircraftManeuverPhase.LeadIn:
                    _turnToAngle = 270f;
            
                    // The test needs exact float equality with 270. On the Update that passes it,
                    // only the phase changes and no rotation is written.
                    if (_angle == 270f)
                        Perform();
                    else
                    {
                        // After each step, roll and yaw both become (540 - angle) mod 360 degrees,
                        // converted to radians, and pitch stays 0. For example, an angle of 180
                        // gives 0 and an angle of 225 gives 315 degrees.
                        _angle = _aircraft.AircraftCharacteristics.ControlModel.TryDirectionAngle(
                            _aircraft.AircraftCharacteristics.ModifierRotation, time, elapsedTime, _angle, _turnToAngle);                                                

                        // Evaluate Roll
                        roll = MathHelper.ToRadians((540f - _angle) % 360f);

                        // Modify Yaw
                        yaw = MathHelper.ToRadians((540f - _angle) % 360f);

                        // Modify Pitch
                        pitch = 0;

                        _rotation.Y = pitch;
                        _rotation.X = yaw;
                        _rotation.Z = roll;                      
                    }
                    break;

                case AircraftManeuverPhase.Perform:
                case AircraftManeuverPhase.Abort:
                    _turnToAngle = 90f;

                    // This test uses the angle mod 360, so 450 also counts as reaching 90, unlike
                    // the exact 270 test in LeadIn.
                    if (_angle%360 == 90f)
                        LeadOut();
                    else
                    {
                        _angle = _aircraft.AircraftCharacteristics.ControlModel.TryDirectionAngle(
                            _aircraft.AircraftCharacteristics.ModifierRotation, time, elapsedTime, _angle, _turnToAngle);

                        // In this phase roll is zero and pitch is fixed at 90 degrees, while yaw
                        // uses the same (540 - angle) mod 360 mapping; an angle of 90 gives 90
                        // degrees.
                        roll = MathHelper.ToRadians(0);
                        yaw = MathHelper.ToRadians((540f - _angle) % 360f);
                        pitch = MathHelper.ToRadians(90);

                        _rotation.Y = pitch;
                        _rotation.X = yaw;
                        _rotation.Z = roll;
                    }
                    break;

                case AircraftManeuverPhase.LeadOut:
                    _turnToAngle = 90f;
                    // LeadOut sets the angle to exactly 90 and ends the maneuver without writing
                    // the rotation.
                    _angle = 90f;
                    End();                    
                    break;
            }
        }

        public virtual void Begin()
        {
            LeadIn();
        }

        public virtual void LeadIn()
        {
            _aircraftManeuverPhase = AircraftManeuverPhase.LeadIn;
        }

        public virtual void Perform()
        {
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
            // After End, the target angle equals the current angle, with the phase at None.
            _turnToAngle = _angle;
        }
    }
}
