/*
 * Internal maneuver contract that holds target and current angle, rotation, phase and aircraft,
 * and advances them through Update with game and elapsed time.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Legends.ControlModels
{
    internal interface IManeuver
    {
        float TurnToAngle { get; set; }
        float Angle { get; set; }
        Vector3 Rotation { get; set; }
        AircraftManeuverPhase Phase { get; set; }
        AircraftInGame Aircraft { get; set; }
        void Update(TimeSpan time, TimeSpan elapsedTime);
    }
}
