/*
 * Tracks one controller across frames by keeping the previous and current state. Update moves the
 * current reading into the previous slot and reads a fresh one with a circular dead zone. The Down
 * properties look only at the current state, while the Pressed properties report a change from
 * released to pressed between the two readings. Update should run once per frame before any
 * property is read, since every property reads the stored states, and repeated reads between
 * updates return the same result.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Legends
{
    public class GamePadHelper
    {
        private GamePadState _stateBefore;
        private GamePadState _stateNow;
        private PlayerIndex player;

        public GamePadHelper(PlayerIndex player){
            this.player = player;
        }

        #region Properties
        public GamePadState StateBefore { get { return _stateBefore; } }
        public GamePadState StateNow { get { return _stateNow; } }


        public bool IsConnected { get { return _stateNow.IsConnected; } }
        /// <summary>
        /// Any nonzero axis counts; the circular dead zone applied in Update already zeroes small
        /// drift.
        /// </summary>
        public bool ThumbStickLeftMovementDetected { get { return Math.Abs(ThumbStickLeft.X) > 0 || Math.Abs(ThumbStickLeft.Y) > 0; } }

        /// <summary>
        /// returns the thumbstick angle
        /// </summary>
        public float ThumbStickLeftDegrees
        {
            get
            {
                float returnable = 0;

                double AtanYX = Math.Atan2(ThumbStickLeft.Y, ThumbStickLeft.X);
                // Atan2 returns -180 to 180 degrees, and adding 180 shifts this to 0 to 360.
                // Pushed right (1, 0) gives 180, up (0, 1) gives 270, and left (-1, 0) gives 360.
                // A centred stick also gives 180, so check for movement first.
                returnable = (float)(AtanYX * 180 / Math.PI);
                
                returnable += 180;

                return returnable;
            }
        }

        /// <summary>
        /// Returns zero when disconnected, so the movement and angle properties built on it see a
        /// centred stick.
        /// </summary>
        public Vector2 ThumbStickLeft 
        { 
            get 
            {
                Vector2 returnable = Vector2.Zero;
                if (_stateNow.IsConnected)
                {
                    returnable = _stateNow.ThumbSticks.Left;
                }
                return returnable; 
            }
        }

        public float ThumbStickLeftX
        {
            get
            {
                float returnable = 0;
                if (_stateNow.IsConnected)
                {
                    returnable = _stateNow.ThumbSticks.Left.X;
                }
                return returnable;
            }
        }

        public float ThumbStickLeftY
        {
            get
            {
                float returnable = 0;
                if (_stateNow.IsConnected)
                {
                    returnable = _stateNow.ThumbSticks.Left.Y;
                }
                return returnable;
            }
        }

        public bool ThumbStickRightMovementDetected { get { return Math.Abs(ThumbStickRight.X) > 0 || Math.Abs(ThumbStickRight.Y) > 0; } }

        /// <summary>
        /// returns the right thumbstick angle, on the same 0..360 scale as ThumbStickLeftDegrees
        /// </summary>
        public float ThumbStickRightDegrees
        {
            // This uses the same shift as the left stick: pushed down (0, -1) gives -90 plus 180,
            // which is 90.
            get { return (float)(Math.Atan2(ThumbStickRight.Y, ThumbStickRight.X) * 180 / Math.PI) + 180; }
        }

        public Vector2 ThumbStickRight
        {
            get
            {
                Vector2 returnable = Vector2.Zero;
                if (_stateNow.IsConnected)
                {
                    returnable = _stateNow.ThumbSticks.Right;
                }
                return returnable;
            }
        }

        public float ThumbStickRightX
        {
            get
            {
                float returnable = 0;
                if (_stateNow.IsConnected)
                {
                    returnable = _stateNow.ThumbSticks.Right.X;
                }
                return returnable;
            }
        }

        public float ThumbStickRightY
        {
            get
            {
                float returnable = 0;
                if (_stateNow.IsConnected)
                {
                    returnable = _stateNow.ThumbSticks.Right.Y;
                }
                return returnable;
            }
        }


        /// <summary>
        /// This is the raw trigger depth; unlike the sticks, it does not check for a connected
        /// controller.
        /// </summary>
        public float LeftTrigger { get { return _stateNow.Triggers.Left; } }
        public bool LeftTriggerPressed { get { return IsNewPress(_stateNow.Triggers.Left, _stateBefore.Triggers.Left); } }

        public float RightTrigger { get { return _stateNow.Triggers.Right; } }
        public bool RightTriggerPressed { get { return IsNewPress(_stateNow.Triggers.Right, _stateBefore.Triggers.Right); } }        
        
        /// <summary>
        /// Only A, B, X and Y count; shoulders, sticks, Start, Back and the pad are ignored.
        /// </summary>
        public bool AnyButton { get { return ADown || BDown || YDown || XDown; } }

        public bool ADown { get { return _stateNow.Buttons.A == ButtonState.Pressed; } }
        public bool RightShoulderDown { get { return _stateNow.Buttons.RightShoulder == ButtonState.Pressed; } }
        public bool LeftShoulderDown { get { return _stateNow.Buttons.LeftShoulder == ButtonState.Pressed; } }
        public bool LeftShoulderPressed { get { return IsNewPress(_stateNow.Buttons.LeftShoulder, _stateBefore.Buttons.LeftShoulder); } }

        public bool APressed { get { return IsNewPress(_stateNow.Buttons.A, _stateBefore.Buttons.A); } }
        public bool BDown { get { return _stateNow.Buttons.B == ButtonState.Pressed; } }
        public bool BPressed { get { return IsNewPress(_stateNow.Buttons.B, _stateBefore.Buttons.B); } }
        public bool YDown { get { return _stateNow.Buttons.Y == ButtonState.Pressed; } }
        public bool YPressed { get { return IsNewPress(_stateNow.Buttons.Y, _stateBefore.Buttons.Y); } }
        public bool XDown { get { return _stateNow.Buttons.X == ButtonState.Pressed; } }
        public bool XPressed { get { return IsNewPress(_stateNow.Buttons.X, _stateBefore.Buttons.X); } }

        public bool LeftStickDown { get { return _stateNow.Buttons.LeftStick == ButtonState.Pressed; } }
        public bool LeftStickPressed { get { return IsNewPress(_stateNow.Buttons.LeftStick, _stateBefore.Buttons.LeftStick); } }

        public bool StartPressed { get { return IsNewPress(_stateNow.Buttons.Start, _stateBefore.Buttons.Start); } }
        public bool BackPressed { get { return IsNewPress(_stateNow.Buttons.Back, _stateBefore.Buttons.Back); } }

        public bool UpPressed { get { return IsNewPress(_stateNow.DPad.Up, _stateBefore.DPad.Up); } }
        public bool DownPressed { get { return IsNewPress(_stateNow.DPad.Down, _stateBefore.DPad.Down); } }
        public bool LeftPressed { get { return IsNewPress(_stateNow.DPad.Left, _stateBefore.DPad.Left); } }
        public bool RightPressed { get { return IsNewPress(_stateNow.DPad.Right, _stateBefore.DPad.Right); } }
        #endregion

        /// <summary>
        /// A press is new when the controller is connected now, the button is pressed now, and it
        /// was released before or the controller was not connected before. So a button held while
        /// plugging in counts as one new press, and holding it afterward does not repeat.
        /// </summary>
        private bool IsNewPress(ButtonState now, ButtonState before)
        {
            return
                _stateNow.IsConnected && 
                now == ButtonState.Pressed 
                && (!_stateBefore.IsConnected || before == ButtonState.Released);
        }
        
        /// <summary>
        /// This is the trigger version: any nonzero depth counts as pressed, so even a slight
        /// squeeze after full release reports a new press, and easing off without reaching zero
        /// does not rearm it.
        /// </summary>
        private bool IsNewPress(float now, float before)
        {
            return _stateNow.IsConnected && (now !=0) && (!_stateBefore.IsConnected || before == 0);
        }

        public void Update()
        {
            // Order matters: the old reading must be saved before it is overwritten, or every
            // Pressed check would compare a state with itself and never fire.
            _stateBefore = _stateNow;
            _stateNow = GamePad.GetState(player, GamePadDeadZone.Circular);
            
        }
    }
}
