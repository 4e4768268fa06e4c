/*
 * Flight commands a pilot holds: turn angle, maneuver, primary and secondary fire, view change,
 * full zoom-out, free-look direction and throttle. Update receives the aircraft as a parameter
 * instead of storing it.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

namespace Legends
{
    public interface IPilot
    {
        #region Flight Control Properties

        float TurnToAngle { get; set; }

        bool Maneuver { get; set; }

        bool Shoot { get; set; }
        bool ShootSecondary { get; set; }
        bool ChangeView { get; set; }
        bool ZoomOutFull { get; set; }
        Vector2 FreeLookDirection { get; set; }
        float Throttle { get; set; }
        #endregion

        void Update(TimeSpan time, TimeSpan elapsedTime, AircraftInGame aircraft);
    }
}
