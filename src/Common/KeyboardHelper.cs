/*
 * Reads the keyboard through one shared instance, created the first time it is asked for, that
 * holds two snapshots: the state read on the latest Update and the one before it. Plain key
 * properties read only the latest snapshot and report keys held down. The properties ending in
 * Pressed compare both snapshots and report a key that went down between the last two Update
 * calls. Update must run once per frame before any of them are read: calling it more often in a
 * frame loses presses, and skipping it leaves every property reporting old input.
 * GetDirectionKeysState folds the arrow, WSAD and numeric keypad keys into one set of direction
 * flags.
 */
namespace Legends.Common
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public class KeyboardHelper
    {
        /// <summary>
        /// Created on first access to Instance and shared after that. The class keeps its default
        /// public constructor, so any other instance made with new keeps its own separate
        /// snapshots.
        /// </summary>
        private static KeyboardHelper _instance;
        /// <summary>
        /// Snapshot from the previous Update; only IsNewKeyPress reads it.
        /// </summary>
        private KeyboardState _stateBefore;
        /// <summary>
        /// Snapshot from the latest Update; State and every held-key property read this one.
        /// </summary>
        private KeyboardState _stateNow;

        public static KeyboardHelper Instance
        {
            get
            {
                // Created on first read. Both snapshots hold default KeyboardState values until
                // the first Update runs.
                if (_instance == null)
                {
                    _instance = new KeyboardHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Gives the raw latest snapshot for keys that have no property of their own.
        /// </summary>
        public KeyboardState State
        {
            get
            {
                return this._stateNow;
            }
        }

        public bool AnyKey
        {
            get
            {
                // True when at least one key of any kind, modifier keys included, is down in the
                // latest snapshot.
                return (this._stateNow.GetPressedKeys().Length > 0);
            }
        }

        /// <summary>
        /// Held-key properties like this one stay true on every frame the key stays down, so they
        /// suit continuous actions such as steering.
        /// </summary>
        public bool LeftAlt
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.LeftAlt);
            }
        }

        public bool RightAlt
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.RightAlt);
            }
        }

        public bool LeftControl
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.LeftControl);
            }
        }

        /// <summary>
        /// Pressed properties are true only on the one Update where the key changed from up to
        /// down; holding the key does not repeat it.
        /// </summary>
        public bool LeftControlPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.LeftControl);
            }
        }

        public bool LeftShift
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.LeftShift);
            }
        }

        public bool CapsLock
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.CapsLock);
            }
        }

        public bool RightControl
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.RightControl);
            }
        }

        public bool Space
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Space);
            }
        }

        public bool SpacePressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Space);
            }
        }

        /// <summary>
        /// Keys.OemTilde names a key position that XNA reports, so the character printed on it
        /// depends on the keyboard layout.
        /// </summary>
        public bool Tilde
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.OemTilde);
            }
        }

        public bool TildePressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.OemTilde);
            }
        }

        /// <summary>
        /// Top-row digit keys, separate from the numeric keypad keys further down.
        /// </summary>
        public bool D1
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.D1);
            }
        }

        public bool D1Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.D1);
            }
        }

        public bool D2
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.D2);
            }
        }

        public bool D2Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.D2);
            }
        }

        public bool B
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.B);
            }
        }

        public bool BPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.B);
            }
        }


        public bool N
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.N);
            }
        }

        public bool M
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.M);
            }
        }

        public bool E
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.E);
            }
        }

        public bool EPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.E);
            }
        }

        public bool P
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.P);
            }
        }

        public bool O
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.O);
            }
        }

        /// <summary>
        /// Like Tilde, the Oem keys below name key positions, not fixed characters.
        /// </summary>
        public bool Comma
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.OemComma);
            }
        }

        public bool OpenBrackets
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.OemOpenBrackets);
            }
        }

        public bool CloseBrackets
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.OemCloseBrackets);
            }
        }

        public bool CloseBracketsPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.OemCloseBrackets);
            }
        }

        public bool SemiColon
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.OemSemicolon);
            }
        }

        public bool Enter
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Enter);
            }
        }

        public bool EnterPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Enter);
            }
        }

        public bool Escape
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Escape);
            }
        }

        public bool EscapePressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Escape);
            }
        }


        public bool F1
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.F1);
            }
        }

        public bool F12
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.F12);
            }
        }

        public bool F1Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.F1);
            }
        }

        public bool F12Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.F12);
            }
        }

        public bool F2
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.F2);
            }
        }

        public bool F2Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.F2);
            }
        }

        public bool PrintScreen
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.PrintScreen);
            }
        }


        /// <summary>
        /// Arrow keys; these four make up the CursorKeys group in GetDirectionKeysState.
        /// </summary>
        public bool CursorLeft
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Left);
            }
        }

        public bool CursorRight
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Right);
            }
        }

        public bool CursorUp
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Up);
            }
        }

        public bool CursorUpPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Up);
            }
        }

        public bool CursorLeftPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Left);
            }
        }

        public bool CursorRightPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Right);
            }
        }

        public bool CursorDown
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.Down);
            }
        }

        public bool CursorDownPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.Down);
            }
        }


        /// <summary>
        /// The letters W, D, S and A make up the WSADKeys group in GetDirectionKeysState, as up,
        /// right, down and left.
        /// </summary>
        public bool A
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.A);
            }
        }

        public bool D
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.D);
            }
        }

        public bool W
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.W);
            }
        }

        public bool WPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.W);
            }
        }


        public bool APressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.A);
            }
        }

        public bool DPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.D);
            }
        }

        public bool S
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.S);
            }
        }

        public bool SPressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.S);
            }
        }

        /// <summary>
        /// Keypad 8, 6, 5 and 4 act as up, right, down and left in the NumPad group, so 5 stands
        /// for down here, not 2.
        /// </summary>
        public bool NumPad4
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.NumPad4);
            }
        }

        public bool NumPad6
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.NumPad6);
            }
        }

        public bool NumPad7
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.NumPad7);
            }
        }

        public bool NumPad7Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.NumPad7);
            }
        }

        public bool NumPad8
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.NumPad8);
            }
        }

        public bool NumPad8Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.NumPad8);
            }
        }

        public bool NumPad4Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.NumPad4);
            }
        }

        public bool NumPad6Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.NumPad6);
            }
        }

        public bool NumPad5
        {
            get
            {
                return this._stateNow.IsKeyDown(Keys.NumPad5);
            }
        }

        public bool NumPad5Pressed
        {
            get
            {
                return this.IsNewKeyPress(Keys.NumPad5);
            }
        }

        public void Update()
        {
            // Moves the latest snapshot into the previous slot before polling. The order matters:
            // swapping these two lines would make both snapshots equal and every Pressed property
            // false.
            this._stateBefore = this._stateNow;
            this._stateNow = Keyboard.GetState();
        }

        private bool IsNewKeyPress(Keys key)
        {
            // Rising edge only: the key is down now and was up at the previous Update. A key held
            // across frames, or one pressed and released between two Updates, returns false.
            return (this._stateNow.IsKeyDown(key) && this._stateBefore.IsKeyUp(key));
        }

        /// <summary>
        /// Builds direction flags from held keys, not new presses, so the flags stay set as long as
        /// the keys are held. Each enabled group is tested on its own and ORed in, so opposite
        /// directions can both be set: with CursorKeys and WSADKeys enabled, holding Up and S gives
        /// Up | Down.
        /// </summary>
        public DirectionKeysState GetDirectionKeysState(DirectionKeysMapping mapping)
        {
            DirectionKeysState state = DirectionKeysState.None;

            // A group counts only when all of its bits are present in mapping, so a mapping that
            // combines groups enables each of them.
            if ((mapping & DirectionKeysMapping.CursorKeys) == DirectionKeysMapping.CursorKeys)
            {
                if (this.CursorUp)
                {
                    state |= DirectionKeysState.Up;
                }

                if (this.CursorRight)
                {
                    state |= DirectionKeysState.Right;
                }

                if (this.CursorDown)
                {
                    state |= DirectionKeysState.Down;
                }

                if (this.CursorLeft)
                {
                    state |= DirectionKeysState.Left;
                }
            }

            if ((mapping & DirectionKeysMapping.WSADKeys) == DirectionKeysMapping.WSADKeys)
            {
                if (this.W)
                {
                    state |= DirectionKeysState.Up;
                }

                if (this.D)
                {
                    state |= DirectionKeysState.Right;
                }

                if (this.S)
                {
                    state |= DirectionKeysState.Down;
                }

                if (this.A)
                {
                    state |= DirectionKeysState.Left;
                }
            }

            if ((mapping & DirectionKeysMapping.NumPad) == DirectionKeysMapping.NumPad)
            {
                if (this.NumPad8)
                {
                    state |= DirectionKeysState.Up;
                }

                if (this.NumPad6)
                {
                    state |= DirectionKeysState.Right;
                }

                if (this.NumPad5)
                {
                    state |= DirectionKeysState.Down;
                }

                if (this.NumPad4)
                {
                    state |= DirectionKeysState.Left;
                }
            }

            // Returns None when mapping enables no group or no mapped key is down.
            return state;
        }
    }
}
