/*
 * Turns one controller's gamepad state, plus the keyboard keys assigned to that slot, into
 * per-frame action flags, analog values and movement angles. Update is the only method that
 * computes anything. It clears every output, fills them from the pad, turns left-stick flicks into
 * one-shot menu steps, and adds keyboard bindings for PlayerIndex.One (cursor/WSAD layout) and Two
 * (numpad/bracket layout). Last, it derives movement and look direction. Each output can be set
 * from outside, but the next Update overwrites it. It also holds a display name that the SetGamer
 * overloads replace.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using Legends.GameStateManagement;

namespace Legends.Common {
    public class PlayerControls : IMenuControls {

        /// <summary>
        /// A left trigger reading at or above this value (0.1) counts as Maneuver, so a slightly
        /// resting trigger does not trigger it.
        /// </summary>
        public const Single ANALOG_DEADZONE = 0.1F;

        private Boolean _isGamePadConnected;
        private Boolean _anyButton;
        private Boolean _backPressed;
        private Boolean _changeView;
        private Boolean _zoomOutFull;
        /// <summary>
        /// The left-stick angle is filled only when XInputHelper reports left-stick movement;
        /// otherwise it is 0.
        /// </summary>
        private Single _directionAngle;
        private Single _lookDirectionAngle;
        private Boolean _directionClockWise;
        private Boolean _directionCounterClockWise;
        /// <summary>
        /// Only players One and Two get a keyboard reading here; players Three and Four always keep
        /// None.
        /// </summary>
        private DirectionKeysState _directionKeysState;
        /// <summary>
        /// Set to +45 or -45 when movement comes from the direction keys and stays 0 when it comes
        /// from the stick, so readers can tell the two apart.
        /// </summary>
        private Single _directionOffset;
        private Vector2 _directionVector;
        private Vector2 _freeLookVector;
        private Boolean _escapePressed;
        private Boolean _helpPressed;
        private Boolean _maneuver;
        private Boolean _menuCancel;
        private Boolean _menuAltSelect;
        private Boolean _menuMarketplaceSelect;
        private Boolean _menuDown;
        private Boolean _menuSelect;
        private Boolean _menuUp;
        private Boolean _menuLeft;
        private Boolean _menuRight;
        private Boolean _movementDetected;
        private Boolean _pauseGame;
        private PlayerIndex _controllerIndex;
        private Boolean _screenShotPressed;
        private Boolean _shoot;
        private Boolean _shootSecondary;
        private Boolean _startPressed;
        /// <summary>
        /// Holds the pad's right-trigger value when above 0, or exactly 1.0 when a throttle key is
        /// held. It is 0 otherwise.
        /// </summary>
        private Single _throttle;

        public String Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// The initializer is always replaced in the constructor, so this string is never visible
        /// after construction.
        /// </summary>
        private String _name = "Player";

        public PlayerControls(PlayerIndex controllerIndex)
        {
            _controllerIndex = controllerIndex;
            _name = Player.FormatUnknownPlayerName(controllerIndex);
        }

        /// <summary>
        /// Returns the key name for the player's start key.
        /// </summary>
        public String PlayerStartKeyName {
            // PlayerIndex.One shows F1 and every other index shows F2. Update binds F2 only for
            // PlayerIndex.Two.
            get {
                switch (_controllerIndex)
                {
                    case PlayerIndex.One: return "F1";
                    default:              return "F2";
                }
            }
        }

        /// <summary>
        /// Returns the key name for the player's alt-select key.
        /// </summary>
        public String PlayerAltSelectKeyName {
            // The names match the keys Update binds for alt-select: E for player One, NumPad7 for
            // player Two.
            get {
                switch (_controllerIndex)
                {
                    case PlayerIndex.One: return "E";
                    default: return "NumPad 7";
                }
            }
        }

        /// <summary>
        /// Like the other settable outputs below, these are reset and recomputed in every Update,
        /// so a value written from outside lasts only until the next Update.
        /// </summary>
        public Single DirectionAngle { get { return _directionAngle; } set { _directionAngle = value; } }
        public Single LookDirectionAngle { get { return _lookDirectionAngle; } set { _lookDirectionAngle = value; } }
        public Single DirectionOffset { get { return _directionOffset; } set { _directionOffset = value; } }

        public Boolean IsGamePadConnected {
            get { return _isGamePadConnected; }
        }

        public Boolean AnyButton {
            get { return _anyButton; }
            set { _anyButton = value; }
        }

        public Single Throttle {
            get { return _throttle; }
            set { _throttle = value; }
        }

        public Boolean DirectionClockWise {
            get { return _directionClockWise; }
            set { _directionClockWise = value; }
        }

        public Boolean DirectionCounterClockWise {
            get { return _directionCounterClockWise; }
            set { _directionCounterClockWise = value; }
        }

        public Vector2 DirectionVector {
            get { return _directionVector; }
            set { _directionVector = value; }
        }

        public Vector2 FreeLookVector {
            get { return _freeLookVector; }
            set { _freeLookVector = value; }
        }

        public Boolean MovementDetected
        {
            get { return _movementDetected; }
            set { _movementDetected = value; }
        }
        
        public Boolean Shoot
        {
            get { return _shoot; }
            set { _shoot = value; }
        }

        public Boolean ShootSecondary
        {
            get { return _shootSecondary; }
            set { _shootSecondary = value; }
        }

        public Boolean Maneuver 
        {
            get { return _maneuver; }
            set { _maneuver = value; }
        }

        public Boolean ChangeView
        {
            get { return _changeView; }
            set { _changeView = value; }
        }

        public Boolean ZoomOutFull
        {
            get { return _zoomOutFull; }
            set { _zoomOutFull = value; }
        }

        public Boolean PauseGame {
            get { return _pauseGame; }
            set { _pauseGame = value; }
        }

        public Boolean StartPressed {
            get { return _startPressed; }
            set { _startPressed = value; }
        }

        public Boolean HelpPressed {
            get { return _helpPressed; }
            set { _helpPressed = value; }
        }

        public Boolean BackPressed {
            get { return _backPressed; }
            set { _backPressed = value; }
        }

        public Boolean EscapePressed {
            get { return _escapePressed; }
            set { _escapePressed = value; }
        }

        public Boolean ScreenShotPressed {
            get { return _screenShotPressed; }
            set { _screenShotPressed = value; }
        }

        public DirectionKeysState DirectionKeysState {
            get { return _directionKeysState; }
            set { _directionKeysState = value; }
        }

        /// <summary>
        /// Reads straight through to XInputHelper for this slot, so the value changes only when
        /// XInputHelper.Update runs.
        /// </summary>
        public GamePadState GamePadStateBefore {
            get { return XInputHelper.GamePads[_controllerIndex].StateBefore; }
        }

        public GamePadState GamePadStateNow {
            get { return XInputHelper.GamePads[_controllerIndex].StateNow; }
        }

        public void SetGamer(ParticipantIndex participantIndex) {
            // The enum is shifted by one before the cast, so a participant whose underlying value
            // is 0 becomes "Player 1".
            SetGamer("Player " + (Int32)(participantIndex + 1));
        }

        public void SetGamer(String name) {
            _name = name;
        }

        /// <summary>
        /// A null gamer is ignored. If reading Gamertag throws, the exception is swallowed before
        /// the name is set, so the previous name stays.
        /// </summary>
        public void SetGamer(SignedInGamer gamer) {
            try {
                if (gamer != null) {
                    SetGamer(gamer.Gamertag);
                }
            }
            catch (Exception) {
            }
        }

        #region Aliases

        public Boolean MenuSelect {
            get { return _menuSelect; }
            set { _menuSelect = value; }
        }

        public Boolean MenuDown {
            get { return _menuDown; }
            set { _menuDown = value; }
        }

        public Boolean MenuUp {
            get { return _menuUp; }
            set { _menuUp = value; }
        }

        public Boolean MenuLeft {
            get { return _menuLeft; }
            set { _menuLeft = value; }
        }

        public Boolean MenuRight {
            get { return _menuRight; }
            set { _menuRight = value; }
        }

        public Boolean MenuCancel {
            get { return _menuCancel; }
            set { _menuCancel = value; }
        }

        public Boolean MenuAltSelect {
            get { return _menuAltSelect; }
            set { _menuAltSelect = value; }
        }

        public Boolean MenuMarketplaceSelect {
            get { return _menuMarketplaceSelect; }
            set { _menuMarketplaceSelect = value; }
        }
        #endregion

        /// <summary>
        /// Every output is reset first, so a flag never carries over from the last frame unless the
        /// same input fires again. XInputHelper and KeyboardHelper must already be updated for this
        /// frame; GameControls.Update does that before calling here.
        /// </summary>
        public void Update() {
            _movementDetected = false;
            _isGamePadConnected = false;
            _anyButton = false;
            _shoot = false;
            _shootSecondary = false;
            _maneuver = false;
            _changeView = false;
            _zoomOutFull = false;
            _menuSelect = false;
            _menuUp = false;
            _menuDown = false;
            _menuLeft = false;
            _menuRight = false;
            _menuCancel = false;
            _menuAltSelect = false;
            _menuMarketplaceSelect = false;
            _pauseGame = false;
            _startPressed = false;
            _helpPressed = false;
            _backPressed = false;
            _escapePressed = false;
            _screenShotPressed = false;
            _directionAngle = 0;
            _lookDirectionAngle = 0;
            _directionVector = Vector2.Zero;
            _freeLookVector = Vector2.Zero;
            _directionOffset = 0;
            _throttle = 0;
            _directionCounterClockWise = false;
            _directionClockWise = false;
            _directionKeysState = DirectionKeysState.None;

            // --------------------------------------------------------------------------
            _isGamePadConnected = XInputHelper.GamePads[_controllerIndex].IsConnected;

            if (XInputHelper.GamePads[_controllerIndex].AnyButton) {
                _anyButton = true;
            }

            if (KeyboardHelper.Instance.EscapePressed) {
                _escapePressed = true;
            }

            // Shoot and ShootSecondary follow the ADown and BDown readings, while the menu flags
            // below use the APressed-style readings of the same buttons.
            _shoot = XInputHelper.GamePads[_controllerIndex].ADown;

            _shootSecondary = XInputHelper.GamePads[_controllerIndex].BDown;

            // Enter and Space are added for every controller index, not just the keyboard-bound
            // ones, so all four players report MenuSelect when either key is pressed.
            _menuSelect = XInputHelper.GamePads[_controllerIndex].APressed ||
                          KeyboardHelper.Instance.EnterPressed ||
                          KeyboardHelper.Instance.SpacePressed;

            if (XInputHelper.GamePads[_controllerIndex].UpPressed ||
                KeyboardHelper.Instance.CursorUpPressed) {
                _menuUp = true;
            }

            if (XInputHelper.GamePads[_controllerIndex].DownPressed ||
                 KeyboardHelper.Instance.CursorDownPressed) {
                _menuDown = true;
            }

            if (XInputHelper.GamePads[_controllerIndex].LeftPressed ||
                 KeyboardHelper.Instance.CursorLeftPressed) {
                _menuLeft = true;
            }

            if (XInputHelper.GamePads[_controllerIndex].RightPressed ||
                 KeyboardHelper.Instance.CursorRightPressed) {
                _menuRight = true;
            }

            // Both thresholds are 0.5: a stick axis must pass half deflection to count, and the
            // other axis must stay under half, so diagonals do not step the menu.
            const Single HALF = 0.5F;
            const Single STICK_DETECTED = 0.5F;

            // A menu step fires only in the frame the stick crosses out of the centre band, not
            // while it is held. Example: X 0.1, Y 0.8 now and Y 0.2 before gives MenuUp; the next
            // frame, with Y 0.9 now and 0.8 before, gives nothing.
            if (Math.Abs(XInputHelper.GamePads[_controllerIndex].StateNow.ThumbSticks.Left.X) < STICK_DETECTED) {
                if (XInputHelper.GamePads[_controllerIndex].StateNow.ThumbSticks.Left.Y > HALF) {
                    if (Math.Abs(XInputHelper.GamePads[_controllerIndex].StateBefore.ThumbSticks.Left.Y) <= STICK_DETECTED) {
                        _menuUp = true;
                    }
                }
                // The previous-value test uses < here but <= for up, so a previous Y of exactly
                // 0.5 still allows up but blocks down. The horizontal branch below follows the
                // same pattern for right and left.
                if (XInputHelper.GamePads[_controllerIndex].StateNow.ThumbSticks.Left.Y < -HALF) {
                    if (Math.Abs(XInputHelper.GamePads[_controllerIndex].StateBefore.ThumbSticks.Left.Y) < STICK_DETECTED) {
                        _menuDown = true;
                    }
                }
            }
            else {
                // This branch runs only when |X| is at least 0.5. It also needs |Y| under 0.5, so
                // a stick at X 0.7, Y 0.7 produces no menu step.
                if (Math.Abs(XInputHelper.GamePads[_controllerIndex].StateNow.ThumbSticks.Left.Y) < STICK_DETECTED) {
                    if (XInputHelper.GamePads[_controllerIndex].StateNow.ThumbSticks.Left.X > HALF) {
                        if (Math.Abs(XInputHelper.GamePads[_controllerIndex].StateBefore.ThumbSticks.Left.X) <= STICK_DETECTED) {
                            _menuRight = true;
                        }
                    }
                    if (XInputHelper.GamePads[_controllerIndex].StateNow.ThumbSticks.Left.X < -HALF) {
                        if (Math.Abs(XInputHelper.GamePads[_controllerIndex].StateBefore.ThumbSticks.Left.X) < STICK_DETECTED) {
                            _menuLeft = true;
                        }
                    }
                }
            }

            // B, Back and keyboard Escape all cancel, so Back sets both MenuCancel and PauseGame
            // in the same frame.
            _menuCancel = XInputHelper.GamePads[_controllerIndex].BPressed ||
                          XInputHelper.GamePads[_controllerIndex].BackPressed ||
                          KeyboardHelper.Instance.EscapePressed;

            _menuAltSelect = XInputHelper.GamePads[_controllerIndex].XPressed;

            _menuMarketplaceSelect = XInputHelper.GamePads[_controllerIndex].YPressed ||
                                     KeyboardHelper.Instance.F12Pressed;

            _pauseGame = XInputHelper.GamePads[_controllerIndex].BackPressed ||
                         XInputHelper.GamePads[_controllerIndex].StartPressed;

            _zoomOutFull = XInputHelper.GamePads[_controllerIndex].XDown;

            // Maneuver fires from either the left shoulder or a left trigger at or above
            // ANALOG_DEADZONE. The keyboard can add to it below for players One and Two.
            _maneuver = XInputHelper.GamePads[_controllerIndex].LeftShoulderDown ||
                        XInputHelper.GamePads[_controllerIndex].LeftTrigger >= ANALOG_DEADZONE;

            // A trigger at 0 leaves throttle at its reset value of 0. The keyboard section below
            // may later force it to 1.0, which overrides any partial trigger value.
            if (XInputHelper.GamePads[_controllerIndex].RightTrigger > 0) {
                _throttle = XInputHelper.GamePads[_controllerIndex].RightTrigger;
            }

            if (KeyboardHelper.Instance.PrintScreen) {
                _screenShotPressed = true;
            }

            // HelpPressed copies the pad's UpPressed reading, so it fires together with MenuUp
            // from the pad.
            _startPressed = XInputHelper.GamePads[_controllerIndex].StartPressed;
            _helpPressed = XInputHelper.GamePads[_controllerIndex].UpPressed;
            _backPressed = XInputHelper.GamePads[_controllerIndex].BackPressed;

            // --------------------------------------------------------------------------
            switch (_controllerIndex) {
                case PlayerIndex.One: {
                    // Arrow keys and WSAD both feed DirectionKeysState here and both step the menu
                    // below.
                    _directionKeysState = KeyboardHelper.Instance.GetDirectionKeysState(DirectionKeysMapping.CursorAndWSADKeys);

                    if (KeyboardHelper.Instance.B ||
                        KeyboardHelper.Instance.Space ||
                        KeyboardHelper.Instance.LeftControl) {
                        _shoot = true;
                    }

                    if (KeyboardHelper.Instance.M ||
                        KeyboardHelper.Instance.CapsLock) {
                        _shootSecondary = true;
                    }

                    if (KeyboardHelper.Instance.BPressed ||
                        KeyboardHelper.Instance.LeftControlPressed) {
                        _menuSelect = true;
                    }

                    if (KeyboardHelper.Instance.EPressed) {
                        _menuAltSelect = true;
                    }

                    if (KeyboardHelper.Instance.CursorUpPressed ||
                         KeyboardHelper.Instance.WPressed) {
                        _menuUp = true;
                    }

                    if (KeyboardHelper.Instance.CursorDownPressed ||
                         KeyboardHelper.Instance.SPressed) {
                        _menuDown = true;
                    }

                    if (KeyboardHelper.Instance.CursorLeftPressed ||
                         KeyboardHelper.Instance.APressed) {
                        _menuLeft = true;
                    }

                    if (KeyboardHelper.Instance.CursorRightPressed ||
                         KeyboardHelper.Instance.DPressed) {
                        _menuRight = true;
                    }

                    // E is checked twice: the press edge above sets MenuAltSelect, and holding it
                    // here keeps ZoomOutFull on, matching how the pad's X button drives both.
                    if (KeyboardHelper.Instance.E) {
                        _zoomOutFull = true;
                    }

                    if (KeyboardHelper.Instance.Comma) {
                        _maneuver = true;
                    }

                    // Any of these four held keys gives full throttle, 1.0; the keyboard has no
                    // partial throttle.
                    if (KeyboardHelper.Instance.N ||
                        KeyboardHelper.Instance.LeftShift ||
                        KeyboardHelper.Instance.LeftAlt ||
                        KeyboardHelper.Instance.RightAlt) {
                        _throttle = 1.0F;
                    }

                    // F1 sets both StartPressed and PauseGame, so in gameplay it pauses and in
                    // menus it counts as player One's start.
                    if (KeyboardHelper.Instance.F1Pressed) {
                        _startPressed = true;
                        _pauseGame = true;
                    }
                    break;
                }

                case PlayerIndex.Two: {
                    // Player Two uses the numpad for direction and menu steps and the bracket keys
                    // for shoot, select and throttle.
                    _directionKeysState = KeyboardHelper.Instance.GetDirectionKeysState(DirectionKeysMapping.NumPad);

                    if (KeyboardHelper.Instance.CloseBrackets) {
                        _shoot = true;
                    }

                    if (KeyboardHelper.Instance.P) {
                        _shootSecondary = true;
                    }

                    if (KeyboardHelper.Instance.CloseBracketsPressed) {
                        _menuSelect = true;
                    }

                    if (KeyboardHelper.Instance.NumPad7Pressed) {
                        _menuAltSelect = true;
                    }

                    if (KeyboardHelper.Instance.NumPad8Pressed) {
                        _menuUp = true;
                    }

                    if (KeyboardHelper.Instance.NumPad5Pressed) {
                        _menuDown = true;
                    }

                    if (KeyboardHelper.Instance.NumPad4Pressed) {
                        _menuLeft = true;
                    }

                    if (KeyboardHelper.Instance.NumPad6Pressed) {
                        _menuRight = true;
                    }

                    // NumPad7 mirrors E for player One: its press edge sets alt-select above and
                    // holding it keeps ZoomOutFull on.
                    if (KeyboardHelper.Instance.NumPad7) {
                        _zoomOutFull = true;
                    }

                    if (KeyboardHelper.Instance.O) {
                        _maneuver = true;
                    }

                    if (KeyboardHelper.Instance.OpenBrackets) {
                        _throttle = 1.0F;
                    }

                    if (KeyboardHelper.Instance.F2Pressed) {
                        _startPressed = true;
                        _pauseGame = true;
                    }
                    break;
                }
            }

            // The stick takes priority: when it moves, the direction keys are ignored for movement
            // and DirectionOffset stays 0.
            if (XInputHelper.GamePads[_controllerIndex].ThumbStickLeftMovementDetected) {
                _movementDetected = true;
                _directionAngle = XInputHelper.GamePads[_controllerIndex].ThumbStickLeftDegrees;
                _directionVector = XInputHelper.GamePads[_controllerIndex].ThumbStickLeft;
            }
            else {
                // Key movement supplies only an offset and leaves DirectionAngle and
                // DirectionVector at zero. Left, Up or UpLeft give +45; Down, Right or DownRight
                // give -45. Any other state, including None, leaves MovementDetected false.
                switch (_directionKeysState) {
                    case DirectionKeysState.Left:
                    case DirectionKeysState.Up:
                    case DirectionKeysState.UpLeft: {
                            _movementDetected = true;
                            _directionOffset = 45.0F;
                            break;
                        }

                    case DirectionKeysState.Down:
                    case DirectionKeysState.Right:
                    case DirectionKeysState.DownRight: {
                            _movementDetected = true;
                            _directionOffset = -45.0F;
                            break;
                        }
                }
            }

            // Without right-stick movement, LookDirectionAngle and FreeLookVector stay at the zero
            // values set at the top of Update.
            if (XInputHelper.GamePads[_controllerIndex].ThumbStickRightMovementDetected) {
                _lookDirectionAngle = XInputHelper.GamePads[_controllerIndex].ThumbStickRightDegrees;
                _freeLookVector = XInputHelper.GamePads[_controllerIndex].ThumbStickRight;
            }
        }
    }
}
