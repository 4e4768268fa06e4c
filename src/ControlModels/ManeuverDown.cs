/*
 * Drives an aircraft through a pitch maneuver as a phase machine. The constructor enters LeadIn,
 * and each Update steps _angle toward a target through the aircraft control model's
 * TryDirectionAngle, then rebuilds _rotation from it. LeadIn aims for 90, Perform and Abort aim
 * for 270, and LeadOut snaps the angle to 270 and calls End, which returns the phase to None. A
 * phase advances only on the Update after the angle equals its target exactly.
 */
using Microsoft.Xna.Framework;
using System;

#region File Description
//-----------------------------------------------------------------------------
// A maneuver for a nose down, and nose up motion.
#endregion

namespace Legends.ControlModels
{
    public class ManeuverDown : IManeuver
    {
        private AircraftInGame _aircraft;
        private AircraftManeuverPhase _aircraftManeuverPhase;
        /// <summary>
        /// Current maneuver angle in degrees. The constructor's angle argument replaces this
        /// default.
        /// </summary>
        private float _angle = 180f;
        private Vector3 _rotation;
        /// <summary>
        /// Target that TryDirectionAngle steers toward. Each phase sets it before stepping.
        /// </summary>
        private float _turnToAngle = 180f;

        public ManeuverDown(AircraftInGame aircraft, float angle, Vector3 rotation)
        {
            this._aircraft = aircraft;
            this._angle = angle;
            this._rotation = rotation;
            this.Begin();
        }

        public float TurnToAngle { get { return this._turnToAngle; } set { this._turnToAngle = value; } }
        public float Angle { get { return this._angle; } set { this._angle = value; } }
        public Vector3 Rotation { get { return this._rotation; } set { this._rotation = value; } }
        public AircraftManeuverPhase Phase { get { return this._aircraftManeuverPhase; } set { this._aircraftManeuverPhase = value; } }
        public AircraftInGame Aircraft { get { return this._aircraft; } set { this._aircraft = value; } }

        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // Seeded from the current rotation, but every active branch overwrites all three
            // components.
            float rz = this._rotation.Z;
            float ry = this._rotation.Y;
            float rx = this._rotation.X;



            switch (this._aircraftManeuverPhase)
            {
                case AircraftManeuverPhase.None:
                    break;
                case AircraftManeuverPhase.LeadIn:
                    {
                        this._turnToAngle = 90;
                        if (this._angle == 90)
                        {
                            this.Perform();
                        }
                        else
                        {
                            this._angle =
                                this._aircraft.AircraftCharacteristics.ControlModel.TryDirectionAngle(
                                    this._aircraft.AircraftCharacteristics.ModifierRotation, time, elapsedTime,
                                    this._angle, this._turnToAngle);

                            // Roll and pitch both follow the angle, in radians. At 180 degrees,
                            // (540 - 180) % 360 gives 0; at 90 it gives 450 % 360 = 90.
                            rz = MathHelper.ToRadians((540 - this._angle) % 360);
                            rx = MathHelper.ToRadians((540 - this._angle) % 360);
                            ry = MathHelper.ToRadians(0);

                            this._rotation.Y = ry;
                            this._rotation.X = rx;
                            this._rotation.Z = rz;
                        }

                    }

                    break;
                case AircraftManeuverPhase.Perform:
                // Abort shares this branch, so an aborted maneuver still turns on toward 270
                // before leading out.
                case AircraftManeuverPhase.Abort:
                    {
                        this._turnToAngle = 270;
                        // The modulo means an angle of 630 also counts as reaching 270.
                        if (this._angle % 360 == 270)
                        {
                            this.LeadOut();
                        }
                        else
                        {
                            this._angle =
                                this._aircraft.AircraftCharacteristics.ControlModel.TryDirectionAngle(
                                    this._aircraft.AircraftCharacteristics.ModifierRotation, time, elapsedTime,
                                    this._angle, this._turnToAngle);

                            rz = MathHelper.ToRadians(0);
                            // Only pitch follows the angle here, with yaw fixed at 90 degrees. At
                            // 270, (540 - 270) % 360 gives 270.
                            rx = MathHelper.ToRadians((540 - this._angle) % 360);
                            ry = MathHelper.ToRadians(90);


                            this._rotation.Y = ry;
                            this._rotation.X = rx;
                            this._rotation.Z = rz;
                        }
                    }
                    break;
                case AircraftManeuverPhase.LeadOut:
                    {
                        this._turnToAngle = 270;
                        // Snaps the angle exactly onto the target before ending.
                        this._angle = 270;
                        this.End();
                    }
                    break;
            }


        }


        /// <summary>
        /// Begin and the other phase methods only set the phase; the turning happens in Update.
        /// Subclasses may override them.
        /// </summary>
        public virtual void Begin()
        {
            this.LeadIn();
        }
        public virtual void LeadIn()
        {
            this._aircraftManeuverPhase = AircraftManeuverPhase.LeadIn;
        }
        public virtual void Perform()
        {
            this._aircraftManeuverPhase = AircraftManeuverPhase.Perform;
        }

        public virtual void LeadOut()
        {
            this._aircraftManeuverPhase = AircraftManeuverPhase.LeadOut;
        }

        public virtual void Abort()
        {
            this._aircraftManeuverPhase = AircraftManeuverPhase.Abort;
        }


        public virtual void End()
        {
            this._aircraftManeuverPhase = AircraftManeuverPhase.None;
            // Leaving the target equal to the final angle means later steering has nothing left to
            // turn toward.
            this._turnToAngle = this._angle;
        }


    }
}
