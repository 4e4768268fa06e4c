/*
 * Declares steering and thrust calculations: turning a current angle toward a desired one over
 * elapsed time, adjusting extra revs from throttle, and deriving direction vector, speed and turn
 * rate.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Legends.Common;
#endregion

namespace Legends.ControlModels
{
    public interface IControlModel : IDisposable
    {
        float TryDirectionAngle(float modifier, TimeSpan time, TimeSpan elapsedTime, float currentAngle, float desiredAngle);
        float GetExtraRevs(float modifier, float currentExtraRevs, float attemptedThrottle);
        Vector3 GetVectorForDirectionAngle(float angle);
        float GetSpeed(float modifier, float extraRevs);
        float GetRotationDegreesPerSecond(float modifier);
    }
}
