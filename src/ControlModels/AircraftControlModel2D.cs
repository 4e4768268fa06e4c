/*
 * Steers and paces a 2D aircraft from a few tuning rates. TryDirectionAngle moves a heading in
 * degrees toward a target by at most the turn rate times elapsed seconds, going the shorter way
 * round. GetExtraRevs steps a throttle value toward a requested one, and GetSpeed turns that value
 * into a speed between base and top. GetVectorForDirectionAngle turns a heading into a unit
 * direction, and no method changes the stored rates.
 */
using System;
using Microsoft.Xna.Framework;

namespace Legends.ControlModels
{
    public class AircraftControlModel2D : IControlModel, IDisposable
    {
        private float _rotationDegreesPerSecond = 90;
        private float _moveSpeedPerSecond = 13;
        private float _maxMoveSpeedPerSecond = 22.75f;
        private float _extraRevsAdjustmentPerSecond = 0.01f;

        public AircraftControlModel2D() { }

        public AircraftControlModel2D(
            float rotationDegreesPerSecond,
            float moveSpeedPerSecond,
            float maxMoveSpeedPerSecond,
            float extraRevsAdjustmentPerSecond
            )
        {
            _rotationDegreesPerSecond = rotationDegreesPerSecond;
            _moveSpeedPerSecond = moveSpeedPerSecond;
            _maxMoveSpeedPerSecond = maxMoveSpeedPerSecond;
            _extraRevsAdjustmentPerSecond = extraRevsAdjustmentPerSecond;
        }

        public float RotationDegreesPerSecond { get { return _rotationDegreesPerSecond; } set { _rotationDegreesPerSecond = value; } }
        public float MoveSpeedPerSecond { get { return _moveSpeedPerSecond; } set { _moveSpeedPerSecond = value; } }
        public float MaxMoveSpeedPerSecond { get { return _maxMoveSpeedPerSecond; } set { _maxMoveSpeedPerSecond = value; } }
        public float ExtraRevsAdjustmentPerSecond { get { return _extraRevsAdjustmentPerSecond; } set { _extraRevsAdjustmentPerSecond = value; } }

        public float TryDirectionAngle(float modifier, TimeSpan time, TimeSpan elapsedTime, float currentAngle, float desiredAngle)
        {
            float returnable = currentAngle;

            // This is the largest turn allowed this frame: with 90 degrees per second, modifier 1
            // and 0.1 seconds elapsed, it is 9 degrees.
            float mustBeTurnedDegrees = modifier * _rotationDegreesPerSecond * (float)elapsedTime.TotalSeconds;

            int comparison = currentAngle.CompareTo(desiredAngle);


            //the two 'angles' are different
            if (comparison != 0)
            {
                float differenceInAngle = 0;

                //desired is is larger, simply get the delta.
                if (comparison < 0)
                {
                    differenceInAngle = desiredAngle - returnable;
                }
                else
                {
                    // The difference is always the upward distance from current to desired,
                    // wrapping past 360: current 100 and desired 50 give 310.
                    differenceInAngle = (360 - returnable) + desiredAngle;
                }
                //for example 361, so we need 1
                differenceInAngle %= 360;

                //we can get to the destination this frame
                if (differenceInAngle < mustBeTurnedDegrees)
                {
                    returnable = desiredAngle;
                }
                //turn to the right
                else if (differenceInAngle > 180)
                {
                    // An upward distance over 180 means turning down is shorter: current 100 and
                    // desired 50 give a turn of 50, so with 9 degrees allowed the heading becomes
                    // 91.
                    float turn = 360 - differenceInAngle;
                    returnable -= Math.Min(turn, mustBeTurnedDegrees);

                    //oh-oh, underflow!
                    if (returnable < 0)
                    {
                        returnable += 360;
                    }
                }
                //turn to the left (whatever is closest)
                else
                {
                    // Turning upward is shorter or equal here: current 350 and desired 10 give a
                    // difference of 20, so 9 degrees lands at 359; a result above 360 wraps back,
                    // keeping headings within 0 to 360.
                    returnable += Math.Min(differenceInAngle, mustBeTurnedDegrees);
                    if (returnable > 360)
                    {
                        returnable -= 360;
                    }
                }
            }

            return returnable;
        }

        public float GetExtraRevs(float modifier, float currentExtraRevs, float attemptedThrottle)
        {
            float returnable = currentExtraRevs;
            if (attemptedThrottle > currentExtraRevs)
            {
                // Each call moves by one step of modifier times the adjustment: current 0.5,
                // requested 1, modifier 1 and step 0.02 give 0.52; equal values leave it
                // unchanged.
                returnable += modifier * _extraRevsAdjustmentPerSecond;
            }
            else if (attemptedThrottle < currentExtraRevs)
            {
                //note the subtraction
                returnable -= modifier * _extraRevsAdjustmentPerSecond;
            }
            return returnable;
        }

        public Vector3 GetVectorForDirectionAngle(float angle)
        {
            Vector3 returnable;

            float angleInRadians = MathHelper.ToRadians(angle);
            float x = (float)Math.Cos(angleInRadians);
            float y = (float)Math.Sin(angleInRadians);

            // Y is negated, so 90 degrees gives (0, -1, 0) and 0 degrees gives (1, 0, 0).
            returnable = new Vector3(x, -y, 0);
            returnable = Vector3.Normalize(returnable);

            return returnable;
        }
        


        public float GetSpeed(float modifier, float extraRevs)
        {
            // MathHelper.Lerp does not clamp: extra revs of 0 give base speed and 1 gives top
            // speed, 0.5 with 15 and 27.5 gives 21.25, and values past 1 exceed the top speed.
            return modifier * MathHelper.Lerp(_moveSpeedPerSecond, _maxMoveSpeedPerSecond, extraRevs);
        }

        public float GetRotationDegreesPerSecond(float modifier)
        {
            return modifier * _rotationDegreesPerSecond;
        }



        #region Disposable Members

        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// There is nothing to release here; this is an override point for subclasses.
        /// </summary>
        protected virtual void Dispose(bool all)
        {
        }

        ~AircraftControlModel2D()
        {
            Dispose(false);
        }
        #endregion
    }
}
