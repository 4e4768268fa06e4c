/*
 * Shows an aircraft model in the menu that sits still and only turns. On each Update its heading
 * either spins at a steady rate or turns the shorter way toward TurnToAngle. The heading is then
 * turned into an orientation with a fixed pitch and no roll, and velocity is cleared before the
 * base aircraft update runs. The heading is stored in Angle, in degrees, and Update wraps it
 * around 360. Callers steer it through LockOnTurnToAngle and TurnToAngle. Render switches depth
 * testing on and blending off before it draws.
 */
namespace Legends
{
    using Microsoft.Xna.Framework;
    using System;

    public class AircraftInMenu : Aircraft
    {
        private const float MENU_ITEM_LEFT = 422f;
        private const float MENU_ITEM_SPACING = 128f;
        private const float MENU_ITEM_TOP_PERCENT = 0.5f;
        /// <summary>
        /// When true, Update turns the heading toward _turnToAngle instead of spinning it freely.
        /// </summary>
        private bool _lockOnTurnToAngle;
        /// <summary>
        /// Current heading in degrees, used as the yaw on every Update. It starts at 180, the same
        /// as _turnToAngle, so locking on straight away causes no turn.
        /// </summary>
        private float _angle = 180f;
        private MenuEnvironment _selectedEnvironment = MenuEnvironment.Sunny;
        private float _turnToAngle = 180f;

        public AircraftInMenu(Game game, PlayerVehicle playerVehicle, Vector3 initialPosition)
            : base(game, null, playerVehicle, initialPosition, true)
        {
            base.Stopped = true;
        }

        public bool LockOnTurnToAngle
        {
            get
            {
                return this._lockOnTurnToAngle;
            }
            set
            {
                this._lockOnTurnToAngle = value;
            }
        }

        public float TurnToAngle
        {
            get
            {
                return this._turnToAngle;
            }
            set
            {
                this._turnToAngle = value;
            }
        }

        public float Angle
        {
            get
            {
                return this._angle;
            }
            set
            {
                this._angle = value;
            }
        }

        public MenuEnvironment SelectedEnvironment
        {
            get
            {
                return this._selectedEnvironment;
            }
            set
            {
                this._selectedEnvironment = value;
            }
        }

        /// <summary>
        /// Moves currentAngle toward desiredAngle and returns the new heading in degrees. It takes
        /// the shorter way round the circle and moves no faster than a cap set by elapsedTime.
        /// </summary>
        private float TryDirectionAngle(TimeSpan time, TimeSpan elapsedTime, float currentAngle, float desiredAngle)
        {
            float angleTo = currentAngle;
            // Turn cap for this frame is 180 degrees per second, so a frame of 1/60 s allows 3
            // degrees.
            float maxStep = 180f * ((float)elapsedTime.TotalSeconds);
            int comparison = currentAngle.CompareTo(desiredAngle);
            if (comparison != 0)
            {
                float difference = 0f;
                if (comparison < 0)
                {
                    // Desired is larger, so the forward distance is a plain subtraction: current
                    // 10 and desired 350 give 340.
                    difference = desiredAngle - angleTo;
                }
                else
                {
                    // Desired is smaller, so the forward distance goes up through 360: current 350
                    // and desired 10 give 10 + 10 = 20.
                    difference = (360f - angleTo) + desiredAngle;
                }
                difference %= 360f;
                // The target is within reach this frame, so the heading snaps exactly onto it
                // instead of overshooting.
                if (difference < maxStep)
                {
                    angleTo = desiredAngle;
                }
                else if (difference > 180f)
                {
                    // A forward distance over 180 means going backward is shorter. Current 90 and
                    // desired 10 give a forward distance of 280, so the heading turns back by 80,
                    // or by the cap if that is smaller.
                    float reverseDifference = 360f - difference;
                    angleTo -= Math.Min(reverseDifference, maxStep);
                    if (angleTo < 0f)
                    {
                        // Wraps below zero back into range, so -3 becomes 357.
                        angleTo = 360f + angleTo;
                    }
                }
                else
                {
                    // A forward distance of 180 or less turns forward by that distance or by the
                    // cap, wrapping past 360.
                    angleTo += Math.Min(difference, maxStep);
                    if (angleTo > 360f)
                    {
                        angleTo -= 360f;
                    }
                }
            }
            return angleTo;
        }

        public override void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            float roll = MathHelper.ToRadians(0f);
            // Fixed attitude: no roll, and a pitch of 315 degrees, which is the same as -45.
            float pitch = MathHelper.ToRadians(315f);
            if (this._lockOnTurnToAngle)
            {
                this._angle = this.TryDirectionAngle(time, elapsedTime, this._angle, this._turnToAngle);
            }
            else
            {
                // Unlocked idle spin of 45 degrees per second, one full turn every 8 seconds,
                // wrapped by the modulo below.
                this._angle += 45f * ((float)elapsedTime.TotalSeconds);
                this._angle %= 360f;
            }
            float yaw = MathHelper.ToRadians(this._angle);
            // All three rotation parts are rewritten every frame, so rotation values set elsewhere
            // do not last past this call.
            base.Rotation.Y = yaw;
            base.Rotation.X = pitch;
            base.Rotation.Z = roll;
            // The orientation matrix is rebuilt after rotation is set, and velocity is zeroed,
            // before base.Update, so the base update sees this frame's heading and no motion.
            base.OrientationMatrix = base.CalcOrientationMatrix();
            base.Velocity = Vector3.Zero;
            base.Update(time, elapsedTime);
        }

        public override void Render()
        {
            // Render states stay set between draws, so depth testing and depth writing are
            // switched on and alpha blending off here, whatever earlier drawing left behind.
            base.GameInstance.GraphicsDevice.RenderState.DepthBufferEnable = true;
            base.GameInstance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            base.GameInstance.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            base.Render();
        }

        /// <summary>
        /// Unscaled vertical offset of a menu item: the index times 128, so index 2 gives 256.
        /// </summary>
        private float CalcMenuItemTopOffsetUnscaled(int itemIndex)
        {
            return (itemIndex * MENU_ITEM_SPACING);
        }

        public override void OnCreateDevice()
        {
            base.OnCreateDevice();
        }
    }
}
