/*
 * Merges keyboard and gamepad input into game-wide and menu-wide answers, such as whether anyone
 * pressed start and which controller did it. A single shared instance owns one PlayerControls per
 * PlayerIndex. Update must run once per frame: it steps KeyboardHelper and XInputHelper, then has
 * each PlayerControls rebuild its flags from that fresh state. The aggregate properties then loop
 * over the players in index order, and most of them also read keyboard keys directly from
 * KeyboardHelper. When a "Who" property is asked about a keyboard key, it reports PlayerIndex.One.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Legends.GameStateManagement;

namespace Legends.Common
{
    public class GameControls : IMenuControls {
        /// <summary>
        /// Created eagerly, and the constructor is private, so Instance is the only way to reach
        /// the controls and every caller shares the same per-player state.
        /// </summary>
        private static GameControls _instance = new GameControls();
        
        /// <summary>
        /// These two flags change only in Update, so they read false before the first Update and
        /// keep their last value between calls.
        /// </summary>
        private Boolean _anyKey;
        private Boolean _escapePressed;
        private PlayerControls[] _playerControls;

        private GameControls() {
            // The array is sized by the number of PlayerIndex members, four in XNA, and indexed by
            // casting PlayerIndex to int. All four slots are filled below, so the loops in this
            // class never meet a null entry.
            _playerControls = new PlayerControls[Enum.GetValues(typeof(PlayerIndex)).Length];
            _playerControls[(int)PlayerIndex.One] = new PlayerControls(PlayerIndex.One);
            _playerControls[(int)PlayerIndex.Two] = new PlayerControls(PlayerIndex.Two);
            _playerControls[(int)PlayerIndex.Three] = new PlayerControls(PlayerIndex.Three);
            _playerControls[(int)PlayerIndex.Four] = new PlayerControls(PlayerIndex.Four);
        }

        public Boolean AnyKey {
            get { return _anyKey; }
        }

        public Boolean EscapePressed {
            get { return _escapePressed; }
        }

        public static GameControls Instance {
            get { return _instance; }
        }

        /// <summary>
        /// The enum value is cast straight to an array index, so a value outside PlayerIndex throws
        /// IndexOutOfRangeException instead of returning null.
        /// </summary>
        public PlayerControls this[PlayerIndex controllerIndex] {
            get { return _playerControls[(int)controllerIndex]; }
        }

        public PlayerControls ControllerOne {
            get { return this[PlayerIndex.One]; }
        }

        public PlayerControls ControllerTwo {
            get { return this[PlayerIndex.Two]; }
        }

        public PlayerControls ControllerThree {
            get { return this[PlayerIndex.Three]; }
        }

        public PlayerControls ControllerFour {
            get { return this[PlayerIndex.Four]; }
        }

        /// <summary>
        /// This includes F1 and F2, because PlayerControls.Update folds those keys into
        /// StartPressed for players One and Two.
        /// </summary>
        public Boolean StartPressed {
            get {
                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].StartPressed == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// F1 is read live from KeyboardHelper, and the controls come from whichever PlayerControls
        /// the player manager has assigned to the participant.
        /// </summary>
        public Boolean ParticipantOneStartPressed {
            get { return KeyboardHelper.Instance.F1Pressed || LegendsGame.PlayerManager[ParticipantIndex.One].Controls.StartPressed; }
        }

        public Boolean ParticipantTwoStartPressed {
            get { return KeyboardHelper.Instance.F2Pressed || LegendsGame.PlayerManager[ParticipantIndex.Two].Controls.StartPressed; }
        }

        /// <summary>
        /// Players are scanned from PlayerIndex.One upward and the first match is returned, so when
        /// several players press start in the same frame the lowest index wins. Returns null when
        /// nobody pressed it.
        /// </summary>
        public PlayerIndex? StartPressedWho {
            get {
                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].StartPressed == true) {
                        return (PlayerIndex)i;
                    }
                }

                return null;
            }
        }

        public Boolean BackPressed {
            get {
                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].BackPressed == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the same first-match scan as StartPressedWho. BackPressed on each player reflects
        /// only the pad's Back button.
        /// </summary>
        public PlayerIndex? BackPressedWho {
            get {
                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].BackPressed == true) {
                        return (PlayerIndex)i;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Only the keyboard tilde toggles the console; no gamepad button feeds this.
        /// </summary>
        public Boolean ToggleConsolePressed {
            get {
                if (KeyboardHelper.Instance.TildePressed) {
                    return true;
                }

                return false;
            }
        }

        public Boolean ScreenShotPressed {
            get {
                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].ScreenShotPressed == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Keyboard Escape is checked first. Each player's PauseGame then adds the pad's Back or
        /// Start buttons, and F1 or F2 for players One and Two.
        /// </summary>
        public Boolean PauseGame {
            get {
                if (KeyboardHelper.Instance.EscapePressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].PauseGame == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Enter or Space is credited to PlayerIndex.One before any pad is scanned. Each
        /// PlayerControls also sets MenuSelect from Enter and Space, so without this early return
        /// the result would still be One, the first index.
        /// </summary>
        public PlayerIndex? MenuSelectWho {
            get {
                if (KeyboardHelper.Instance.EnterPressed || KeyboardHelper.Instance.SpacePressed) {
                    return PlayerIndex.One;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuSelect == true) {
                        return (PlayerIndex)i;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Escape is credited to PlayerIndex.One. After that, the first player whose MenuCancel is
        /// set (pad B or Back) is returned.
        /// </summary>
        public PlayerIndex? MenuCancelWho {
            get {
                if (KeyboardHelper.Instance.EscapePressed) {
                    return PlayerIndex.One;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuCancel == true) {
                        return (PlayerIndex)i;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// F12 is credited to PlayerIndex.One. After that, the first player with
        /// MenuMarketplaceSelect set (pad Y) is returned.
        /// </summary>
        public PlayerIndex? MenuMarketplaceSelectWho {
            get {
                if (KeyboardHelper.Instance.F12Pressed) {
                    return PlayerIndex.One;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuMarketplaceSelect == true) {
                        return (PlayerIndex)i;
                    }
                }

                return null;
            }
        }

        #region Aliases

        /// <summary>
        /// This matches MenuSelectWho, but it only reports whether anyone selected, not who.
        /// </summary>
        public Boolean MenuSelect {
            get {
                if (KeyboardHelper.Instance.EnterPressed || KeyboardHelper.Instance.SpacePressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuSelect == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        public Boolean MenuUp {
            get {
                if (KeyboardHelper.Instance.CursorUpPressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuUp == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        public Boolean MenuDown {
            get {
                if (KeyboardHelper.Instance.CursorDownPressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuDown == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        public Boolean MenuLeft {
            get {
                if (KeyboardHelper.Instance.CursorLeftPressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuLeft == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        public Boolean MenuRight {
            get {
                if (KeyboardHelper.Instance.CursorRightPressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuRight == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        public Boolean MenuCancel {
            get {
                if (KeyboardHelper.Instance.EscapePressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuCancel == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// F1 counts as alt-select here, so in menus the same F1 press also shows up in
        /// StartPressed through player One.
        /// </summary>
        public Boolean MenuAltSelect {
            get {
                if (KeyboardHelper.Instance.F1Pressed) {
                    return true;
                }

                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuAltSelect == true) {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// No keyboard key is checked here directly. F12 still reaches this property because each
        /// PlayerControls includes F12 in its own MenuMarketplaceSelect.
        /// </summary>
        public Boolean MenuMarketplaceSelect {
            get {
                for (Int32 i = 0; i < _playerControls.Length; i++) {
                    if (_playerControls[i].MenuMarketplaceSelect == true) {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Both flags are cleared first so they describe only this frame. The helpers are stepped
        /// before the player loop because PlayerControls.Update reads their current and previous
        /// states.
        /// </summary>
        public void Update() {
            _escapePressed = false;
            _anyKey = false;

            KeyboardHelper.Instance.Update();
            XInputHelper.Update();

            if (KeyboardHelper.Instance.EscapePressed) {
                _escapePressed = true;
            }

            if (KeyboardHelper.Instance.AnyKey) {
                _anyKey = true;
            }

            // Each player is updated and then checked, so AnyKey becomes true if any keyboard key
            // or any pad's AnyButton fired in this frame.
            for (Int32 i = 0; i < _playerControls.Length; i++) {
                _playerControls[i].Update();

                if (_playerControls[i].AnyButton == true) {
                    _anyKey = true;
                }
            }
        }
    }
}
